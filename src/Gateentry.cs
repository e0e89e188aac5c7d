/*
 * Plays an open or closed clip on this gate's Animator at start according to atStartOpen, with
 * separate clips for right and left gates. toggleGate plays the opposite clip and flips
 * atStartOpen, which after Start tracks the current state.
 */
using UnityEngine;

public class Gateentry : MonoBehaviour {

	
	private Animator gateanim;
	public  bool atStartOpen , isRight;
	
	// Use this for initialization
	void Start () 
	{
		
		gateanim = gameObject.GetComponent<Animator>();
		
		if(atStartOpen){
			if(isRight){
				gateanim.Play("openright");
			}else{
				gateanim.Play("openleft");
			}
			
		}else{
			if(isRight){
				gateanim.Play("close");
			}else{
				gateanim.Play ("closeleft");
			}
		}
	}
	
	public void toggleGate(){
		if(atStartOpen){
			if(isRight){
				gateanim.Play("close");
			}else{
				gateanim.Play("closeleft");
			}		
		}else{
			if(isRight){
				gateanim.Play("openright");
			}else{
				gateanim.Play("openleft");
			}
		}
		atStartOpen = !atStartOpen;
	}
}
