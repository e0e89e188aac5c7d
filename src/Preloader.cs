using UnityEngine;

public class Preloader : MonoBehaviour {
	private AsyncOperation loadpre;
	// Use this for initialization
	void Start () {
	    // The async scene load starts as soon as this object starts, and its handle is kept in
	    // loadpre.
	    loadpre = Application.LoadLevelAsync("");
	}
	
	// Update is called once per frame
	void Update () {
	    
	}
}
