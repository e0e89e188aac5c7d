/*
 * Shows the pointing arrows and turns this object to face a given target for five seconds after
 * each EnablePointer call.
 */
using UnityEngine;
using System.Collections;

public class DisplayPointer : MonoBehaviour
{

    public GameObject pointingArrows;
    Transform target;
    bool lookat;
	
	void Start ()
    {
        pointingArrows.SetActive(false);
	}

    private void Update()
    {
        if (target != null)
        {
            if (lookat)
            {
                transform.LookAt(target.position);
            }
        }
    }

    public void EnablePointer(Transform obj)
    {

        pointingArrows.SetActive(true);
        target = obj;
        // Stopping by name first restarts the five-second window when called again before it ends;
        // this works because the coroutine is started by name.
        StopCoroutine("directToward");
        StartCoroutine("directToward");
    }

    IEnumerator directToward()
    {
        lookat = true;
        yield return new WaitForSeconds(5.0f);
        lookat = false;
        pointingArrows.SetActive(false);
    }

}
