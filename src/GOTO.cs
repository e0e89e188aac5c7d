using UnityEngine;

public class GOTO : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    /// <summary>
    /// Build index 0 replaces every currently loaded scene.
    /// </summary>
    public void home()
    {
        Application.LoadLevel(0);
    }
}
