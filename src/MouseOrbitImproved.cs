/*
 * Orbits the camera around target at a fixed distance: dragging with the primary mouse button
 * turns yaw x freely and pitch y within yMinLimit to yMaxLimit, and LateUpdate places the camera
 * after the target has moved this frame. Start takes the angles from the camera's own rotation,
 * which ResetPos restores.
 */
using UnityEngine;

public class MouseOrbitImproved : MonoBehaviour
{
    public Transform target;
    public float distance = 5.0f;
    // Degrees turned per pixel dragged.
    public float xSpeed = 0.3f;
    public float ySpeed = 0.3f;
    public float yMinLimit = -20f;
    public float yMaxLimit = 80f;

    float x;
    float y;
    float startX;
    float startY;
    Vector3 lastMousePosition;

    void Start ()
    {
        Vector3 angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;
        startX = x;
        startY = y;
    }

    void LateUpdate ()
    {
        if (target == null)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            lastMousePosition = Input.mousePosition;
        }
        else if (Input.GetMouseButton(0))
        {
            // The delta is taken from last frame's position, so each frame adds only new movement;
            // 100 px right at 0.3 adds 30 degrees of yaw.
            Vector3 delta = Input.mousePosition - lastMousePosition;
            lastMousePosition = Input.mousePosition;
            x += delta.x * xSpeed;
            // Dragging up lowers the pitch, clamped to the limits.
            y = Mathf.Clamp(y - delta.y * ySpeed, yMinLimit, yMaxLimit);
        }
        PlaceCamera();
    }

    public void ResetPos ()
    {
        x = startX;
        y = startY;
        if (target != null)
        {
            PlaceCamera();
        }
    }

    void PlaceCamera ()
    {
        Quaternion rotation = Quaternion.Euler(y, x, 0);
        transform.rotation = rotation;
        // Places the camera distance units back along the rotated view axis, so it faces the
        // target.
        transform.position = rotation * new Vector3(0, 0, -distance) + target.position;
    }
}
