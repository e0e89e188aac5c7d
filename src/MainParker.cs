using UnityEngine;

public class MainParker : MonoBehaviour
{
    public GameObject refrence_for_compass;
    public bool showReversePointer;
    // This spot's index in GameManager.allParkings.
    public int parkingNumber;
    public string message;
    public bool isCheckpoint;

    void OnTriggerStay (Collider col)
    {
        // Trigger messages also reach a disabled component: a spot already reached is disabled.
        if (col.gameObject.tag == "Car" && enabled && GameManager.gameManager != null)
        {
            GameManager.gameManager.Parked(parkingNumber, message, isCheckpoint);
        }
    }
}
