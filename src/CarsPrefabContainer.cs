/*
 * Exposes the car prefab list through a static instance that each Awake overwrites.
 */
using UnityEngine;

public class CarsPrefabContainer : MonoBehaviour
{
    public static CarsPrefabContainer instance;
    public GameObject[] allCars;

    void Awake ()
    {
        instance = this;
    }
}
