using UnityEngine;

public class AllCarsContainer : MonoBehaviour
{
    // The level's car start points.
    public GameObject[] allCars;
}
