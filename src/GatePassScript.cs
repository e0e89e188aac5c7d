/*
 * Drives a barrier's Animator from a trigger zone, choosing entry or exit clips by isEntryStopper.
 * With autoOpen the barrier opens when a Car enters and returns to idle when it leaves; otherwise
 * the first Car entry opens it and destroys this trigger's GameObject, so the opening happens
 * once.
 */
using UnityEngine;

public class GatePassScript : MonoBehaviour {
	public GameObject exitpass;
	public bool autoOpen;
    public bool isEntryStopper;
	// Use this for initialization


	void Start () {
        if (!isEntryStopper)
        {
            exitpass.GetComponent<Animator>().Play("idel");
        }
        else
        {
            exitpass.GetComponent<Animator>().Play("idel2");
        }
	}
	

	void OnTriggerEnter (Collider  obj) {
		if(autoOpen){
			if(obj.gameObject.tag == "Car"){
                if(!isEntryStopper)
                {
                    exitpass.GetComponent<Animator>().Play("Exit_Stoper_Animation");
                }
                else
                {
                    exitpass.GetComponent<Animator>().Play("Entry_Stoper_Animation");
                }
		    }
		}else{
            if (obj.gameObject.tag == "Car")
            {
                exitpass.GetComponent<Animator>().Play(isEntryStopper ? "Entry_Stoper_Animation" : "Exit_Stoper_Animation");
                Destroy(this.gameObject);
            }
		}
	}

	/// <summary>
	/// Only autoOpen barriers are reset to idle here; one-time barriers ignore exits.
	/// </summary>
	void OnTriggerExit (Collider  obj){
		if(autoOpen){
			if(obj.gameObject.tag == "Car"){
                if(!isEntryStopper)
                {
                    exitpass.GetComponent<Animator>().Play("idel");
                }
                else
                {
                    exitpass.GetComponent<Animator>().Play("idel2");
                }
            }
		}
	}
}
