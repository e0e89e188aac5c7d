/*
 * Runs a car-switching time trial only when the loaded scene index is 60, and disables itself
 * elsewhere. carchanging(i) makes car i the only driveable car and passes it to GameManager. It
 * also resets the timer, extends the time limit by timers[i] and glides the Tag marker to the car.
 * Every other car is frozen, and car i - 1 is hidden two seconds later through the shared carobj
 * field.
 */
using UnityEngine;
using System.Collections;

public class TimeTrail : MonoBehaviour {

    public GameObject[] cars;
    public CarCameras cam;
    public int[] timers;
    public Tag tag;
    public float time = 5;
    int timetoadd;
    private GameObject carobj;

    // Use this for initialization
    void Start ()
    {
        if (Application.loadedLevel == 60)
        {
            carchanging(0);
        }
        else
        {
            this.gameObject.GetComponent<TimeTrail>().enabled = false;
        }
	}

    public void carchanging(int i)
    {
            for(int j= 0; j<cars.Length; j++)
            {
                if (j == i)
                {
                    timetoadd = 0;
                    cars[j].SetActive(true);
                    cars[j].GetComponent<Rigidbody>().isKinematic = false;
                    cars[j].GetComponent<VehicleControl>().enabled = true;
                    GameManager.gameManager.chagecarfortimetrial(cars[j]);
                    GameManager.gameManager.timer = 0;
                    // The limit adds timers[i] to the time still remaining; for example, 20 s left
                    // and timers[i] = 30 give 50.
                    GameManager.gameManager.maxTimeInSeconds = GameManager.gameManager.timeRemaining + timers[j];
                    cam.startUpdatingCamera = true;
                    StartCoroutine(tag.LerpToVehicle(cars[i].transform));
                }
                else
                {
                    cars[j].GetComponent<Rigidbody>().isKinematic = true;
                    cars[j].GetComponent<VehicleControl>().enabled = false;
                    // Only the previous car is scheduled to disappear, so car 0 hides none; carobj
                    // keeps only the latest car, so a second switch within 2 s hides that one.
                    if (j == (i - 1))
                    {
                        carobj = cars[j];
                        StartCoroutine("carDisapear");
                    }
                }
            }
    }

    IEnumerator carDisapear()
    {
        yield return new WaitForSeconds(2.0f);
        carobj.SetActive(false);
        StopCoroutine("carDisapear");
    }

    IEnumerator startupdatingin()
    {
        Debug.Log("in the coroutine");
        yield return new WaitForSeconds(time);
        cam.startUpdatingCamera = true;
         StopCoroutine("startupdatingin");
    }
}
