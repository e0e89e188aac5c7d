/*
 * Each frame turns this compass toward the current parking spot, easing the rotation with Slerp
 * and keeping only the yaw, and measures the car's distance to the spot when a distance Text is
 * assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class Compass : MonoBehaviour
{

    public Transform target;
    private Vector3 t;
    public CarCameras cam;
    public Text distance;
    float _distance;

	// Use this for initialization
	void Start ()
    {
        transform.localPosition = new Vector3(0, 0.47f, 1.885f);
        transform.localScale = Vector3.one * 1.5f;
    }

    private void Update()
    {
        Transform trans = GameManager.gameManager.currentParkingspot.transform;
        // _distance is from the previous frame, so the LookAt point sits a tenth of that distance
        // above the spot; e.g. 30 units away raises it by 3.
        Vector3 tfPosition = new Vector3(trans.position.x, trans.position.y + (_distance / 10), trans.position.z);
        transform.LookAt(tfPosition);
		Vector3 targetAtOwnHeight = trans.position;
		targetAtOwnHeight.y = transform.position.y;
		Quaternion targetRotation = Quaternion.LookRotation(targetAtOwnHeight - transform.position);
		transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, 5f * Time.deltaTime);

		// Zeroing local pitch and roll leaves only the yaw, so the needle stays flat in its
		// parent's plane.
		transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);

        if (distance != null)
        {
            
            // Only computed when a distance Text is assigned; it is read at the start of the next
            // Update.
            _distance = Vector3.Distance(GameManager.gameManager.myCar.transform.position, GameManager.gameManager.currentParkingspot.transform.position);
            #region updateParkUI

            if (UIManager.ui != null)
            {
                if (UIManager.ui.distanceText != null)
                {
                    UIManager.ui.distanceText.text = string.Empty;
                }
            }

            #endregion
        }
    }
}
