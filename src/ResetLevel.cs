using UnityEngine;

public class ResetLevel : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	public void Reset()
	{
		Application.LoadLevel(Application.loadedLevel);
	}
}
