using UnityEngine;

public class Steering : MonoBehaviour
{
    // How far from the wheel's centre (screen pixels) a press takes hold of it,
    // and how far it is dragged sideways for a full turn.
    public float radius = 150f;
    // Turn (full = 1) the wheel regains per second when let go.
    public float returnSpeed = 3f;
    // Degrees the wheel image turns at full lock.
    public float maxAngle = 90f;

    float angle;
    float pressAngle;
    bool dragging;
    Vector3 pressStart;

    void Update ()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 centre = transform.position;
            Vector3 mouse = Input.mousePosition;
            dragging = Vector2.Distance(new Vector2(mouse.x, mouse.y), new Vector2(centre.x, centre.y)) <= radius;
            pressStart = mouse;
            pressAngle = angle;
        }
        if (dragging && Input.GetMouseButton(0))
        {
            angle = Mathf.Clamp(pressAngle + (Input.mousePosition.x - pressStart.x) / radius, -1f, 1f);
        }
        else
        {
            dragging = false;
            angle = Mathf.MoveTowards(angle, 0, returnSpeed * Time.deltaTime);
        }
        transform.localEulerAngles = new Vector3(0, 0, -angle * maxAngle);
    }

    public float GetAngle ()
    {
        return angle;
    }
}
