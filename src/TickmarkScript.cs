/*
 * showTickMark shows the object and starts "show" by name, which hides it after 2 s; each call
 * starts its own timer.
 */
using UnityEngine;
using System.Collections;

public class TickmarkScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    public void showTickMark()
    {
        gameObject.SetActive(true);
        StartCoroutine("show");
    }

    IEnumerator show()
    {
        gameObject.SetActive(true);
        yield return new WaitForSeconds(2.0f);
        gameObject.SetActive(false);
    }
}
