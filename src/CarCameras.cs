using UnityEngine;

public class CarCameras : MonoBehaviour
{
    public Transform target;
    public float height = 3.0f;
    public float distance = 6.0f;
    public bool stopCameraUpdate;
    public bool startUpdatingCamera = true;
    // true: behind the target; false: in front of it, looking back at it.
    public bool isBackCam = true;

    void LateUpdate ()
    {
        // The player's car is placed by GameManager at run time: follow it unless told otherwise.
        if (target == null && GameManager.gameManager != null && GameManager.gameManager.myCar != null)
        {
            target = GameManager.gameManager.myCar.transform;
        }
        if (!startUpdatingCamera || stopCameraUpdate || target == null)
        {
            return;
        }
        Vector3 side = isBackCam ? -target.forward : target.forward;
        transform.position = target.position + side * distance + Vector3.up * height;
        transform.LookAt(target);
    }
}
