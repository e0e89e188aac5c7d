using UnityEngine;

public class VehicleControl : MonoBehaviour
{
    // Top speeds in km/h.
    public float maxSpeed = 60f;
    public float maxReverseSpeed = 15f;
    // m/s gained (or lost) per second at full pedal.
    public float acceleration = 5f;
    public float reverseAcceleration = 3f;
    public float brakePower = 12f;
    // m/s lost per second with no pedal pressed.
    public float rollingResistance = 1f;
    // Degrees per second the car turns at full steer, from turnFullSpeed km/h on.
    public float turnRate = 60f;
    public float turnFullSpeed = 10f;
    public GameObject[] rightBlinkerLights;
    public GameObject[] leftBlinkerLights;

    [HideInInspector]
    public float speed;

    float accelInput;
    float brakeInput;
    float steerInput;
    bool reversing;
    Rigidbody myRigidbody;

    void Awake ()
    {
        myRigidbody = GetComponent<Rigidbody>();
    }

    public void CarAccelForward (float value)
    {
        accelInput = Mathf.Max(0, value);
    }

    // The brake pedal: it brakes while the car is moving forward when pressed,
    // and drives backwards when pressed with the car stopped.
    public void CarAccelBack (float value)
    {
        brakeInput = Mathf.Max(0, value);
        reversing = brakeInput > 0 && Vector3.Dot(myRigidbody.velocity, transform.forward) < 0.5f;
    }

    public void CarSteer (float value)
    {
        steerInput = Mathf.Clamp(value, -1f, 1f);
    }

    void FixedUpdate ()
    {
        float dt = Time.fixedDeltaTime;
        float forwardSpeed = Vector3.Dot(myRigidbody.velocity, transform.forward);

        if (accelInput > 0)
        {
            forwardSpeed += acceleration * accelInput * dt;
        }
        if (brakeInput > 0)
        {
            if (reversing)
            {
                forwardSpeed -= reverseAcceleration * brakeInput * dt;
            }
            else
            {
                forwardSpeed = Mathf.MoveTowards(forwardSpeed, 0, brakePower * brakeInput * dt);
            }
        }
        if (accelInput <= 0 && brakeInput <= 0)
        {
            forwardSpeed = Mathf.MoveTowards(forwardSpeed, 0, rollingResistance * dt);
        }
        forwardSpeed = Mathf.Clamp(forwardSpeed, -maxReverseSpeed / 3.6f, maxSpeed / 3.6f);

        float turnFactor = Mathf.Clamp(forwardSpeed * 3.6f / turnFullSpeed, -1f, 1f);
        transform.Rotate(Vector3.up, steerInput * turnRate * turnFactor * dt);

        myRigidbody.velocity = transform.forward * forwardSpeed;
        speed = myRigidbody.velocity.magnitude * 3.6f;
    }

    public void StartRightBlinker (bool on)
    {
        SetLights(rightBlinkerLights, on);
    }

    public void StartLeftBlinker (bool on)
    {
        SetLights(leftBlinkerLights, on);
    }

    void SetLights (GameObject[] lights, bool on)
    {
        for (int i = 0; i < lights.Length; i++)
        {
            if (lights[i] != null)
            {
                lights[i].SetActive(on);
            }
        }
    }
}
