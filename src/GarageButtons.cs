/*
 * Every frame mirrors GameConstants.ShowNewxCarBlip onto the blip, if one is assigned.
 */
using UnityEngine;

public class GarageButtons : MonoBehaviour
{
    public GameObject SpawnerBlip;

    void Update ()
    {
        if (SpawnerBlip != null)
        {
            SpawnerBlip.SetActive(GameConstants.ShowNewxCarBlip);
        }
    }
}
