/*
 * Runs the additively loaded Pause scene: Start freezes time and disables the game's AudioSource,
 * Resume restores both, shows the driving controls and unloads the scene. OnDestroy clears the
 * static reference only if it still points at this object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Pause : MonoBehaviour
{
    public static Pause pause;
    public static bool inPause;

    void Awake ()
    {
        pause = this;
    }

    void Start ()
    {
        inPause = true;
        // At timeScale 0 Time.deltaTime is 0, so frame-timed movement and physics stop.
        Time.timeScale = 0;
        if (GameManager.gameManager != null)
        {
            GameManager.gameManager.GetComponent<AudioSource>().enabled = false;
        }
    }

    public void Resume ()
    {
        inPause = false;
        Time.timeScale = 1;
        if (GameManager.gameManager != null)
        {
            GameManager.gameManager.GetComponent<AudioSource>().enabled = true;
            UIManager.ui.controls.SetActive(true);
        }
        SceneManager.UnloadScene("Pause");
    }

    // The pause screen's settings button.
    public void OpenSettings ()
    {
        Application.LoadLevelAdditive("Settings");
    }

    void OnDestroy ()
    {
        if (pause == this)
        {
            pause = null;
        }
    }
}
