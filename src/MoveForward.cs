/*
 * Moves the object along its local forward axis at speed units per second.
 */
using UnityEngine;

public class MoveForward : MonoBehaviour
{
    public float speed = 1.5f;

    void Update ()
    {
        transform.Translate(Vector3.forward * speed * Time.deltaTime);
    }
}
