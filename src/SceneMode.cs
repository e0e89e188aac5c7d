using UnityEngine;

/// <summary>
/// Holds no logic; the only Update body is empty.
/// </summary>
public class SceneMode : MonoBehaviour {
	
	// Update is called once per frame
	void Update () {
	
	}
}
