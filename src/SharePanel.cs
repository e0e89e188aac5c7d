using UnityEngine;
using Prime31;

/// <summary>
/// Component with no fields and empty Start and Update callbacks.
/// </summary>
public class SharePanel : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}   
}
