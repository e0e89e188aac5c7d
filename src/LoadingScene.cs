/*
 * Keeps this object alive into the next scene, then destroys it. That happens at once if "First
 * Time" is not 1, or on app pause; otherwise two seconds after the level loads, when it also
 * re-enables the GameManager's audio and records its start time.
 */
using UnityEngine;

public class LoadingScene : MonoBehaviour {
	
    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
    void Update()
    {

    }
    void OnLevelWasLoaded(int level)
    {
        if (PlayerPrefs.GetInt("First Time") != 1)
        {
            Destroy(gameObject);
        }
        Invoke("Destruct", 2.0f);

    }
    void Destruct()
    {
        if (GameManager.gameManager != null)
        {
            GameManager.gameManager.GetComponent<AudioSource>().enabled = true; GameManager.gameManager.timeToStartGame = (int)Time.timeSinceLevelLoad;
        }

        Destroy(gameObject);
    }
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
            Destroy(gameObject);
    }
}
