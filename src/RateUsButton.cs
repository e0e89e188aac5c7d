using UnityEngine;

public class RateUsButton : MonoBehaviour {

	// Use this for initialization
	public void Start () {
	   // When dynamic rate-us is off, this hides both the button and any StarsRequired object.
	   if(!GameConstants.dynamic_rateus){
	       if(FindObjectOfType<StarsRequired>() != null){ 
		      FindObjectOfType<StarsRequired>().gameObject.SetActive(false);
              }
              print("here");
	       this.gameObject.SetActive(false);
	   }    
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
