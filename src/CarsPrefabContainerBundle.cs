using UnityEngine;

public class CarsPrefabContainerBundle : MonoBehaviour
{
    public static CarsPrefabContainerBundle instance;
    // The cars of the downloaded cars pack.
    public GameObject[] allCars;

    void Awake ()
    {
        instance = this;
    }
}
