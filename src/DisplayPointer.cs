using UnityEngine;
using System.Collections;

public class DisplayPointer : MonoBehaviour
{

    public GameObject pointingArrows;
    Transform _object;
    bool lookat;
	
	void Start ()
    {
        pointingArrows.SetActive(false);
	}

    private void Update()
    {
        if (_object != null)
        {
            if (lookat == true)
            {
                transform.LookAt(_object.transform.position);
            }
        }
    }

    public void EnablePointer(Transform obj)
    {

        pointingArrows.SetActive(true);
        _object = obj;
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
