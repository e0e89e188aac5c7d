/*
 * Plays one animation state on start: "CheckPoint_Rotation" when isCheckpoint is set, otherwise
 * "GatePass_Rotation" when isParkticket is set; with neither set, none plays.
 */
using UnityEngine;

public class PlayAnim : MonoBehaviour {

    public bool isCheckpoint, isParkticket;

	// Use this for initialization
	void Start () {
        if (isCheckpoint)
        {
            gameObject.GetComponent<Animator>().Play("CheckPoint_Rotation");
        }
        else if (isParkticket)
        {
            gameObject.GetComponent<Animator>().Play("GatePass_Rotation");
        }
	}
}
