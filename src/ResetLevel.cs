/*
 * Restarts the current level: it counts the restart, reloads the active scene, and then re-adds
 * the scene at index 1 if one was loaded additively.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ResetLevel : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	public void Reset()
	{
		GameConstants.restartCount++;
		string levelScene = SceneManager.sceneCount > 1 ? SceneManager.GetSceneAt(1).name : null;
		Application.LoadLevel(Application.loadedLevel);
		if (levelScene != null)
			Application.LoadLevelAdditive(levelScene);
	}
}
