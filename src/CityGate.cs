/*
 * Swaps additively loaded scenes when the car drives through a trigger. One second after entry it
 * unloads levelToUnload and loads levelToLoad, and each step runs only if that scene is named and
 * not already in the wanted state. If the target scene is not loaded yet, a Loader scene is also
 * shown for about 1.5 seconds while asset bundles are reloaded, and the bundles are unloaded
 * afterwards. Start picks warning messages by companion, and Update offers a key shortcut and a
 * four-finger touch shortcut that force the swap.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CityGate : MonoBehaviour
{

    public bool isTriggered;
    public bool isTrigger;
    public bool instantGameOver;
    public string levelToLoad;
    public string levelToUnload;
    private bool tunnelLoaded;
    public string msg1;
    public string msg2;
    private Image loader;
    public bool used;
    public string commonSceneName;

    string[] texts = new string[] { "Careful! You’ll ruin the car.", "Ouch! We could’ve gotten hurt." };
    // Use this for initialization
    void Start()
    {
        if (GameManager.gameManager != null)
        {
            if (GameManager.gameManager.CompanionSelect.justin)
            {
                msg1 = "Watch it! You’ll lose a life if you don’t follow the road sign.";
                msg2 = "Careful! You’re down to last life.";
            }
            else
            {
                msg1 = texts[Random.Range(0, texts.Length)];
                msg2 = "Careful! You’re down to last life.";
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.H))
        {
            SceneManager.UnloadScene("roadsignsnight");
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(levelToLoad));
        }

        if (!tunnelLoaded && Input.touchCount == 4)
        {
            LoadCity();
            // The flag makes the four-touch shortcut fire once per component instead of on every
            // frame while the fingers stay down.
            tunnelLoaded = true;
        }
    }

    /// <summary>
    /// Scans every currently loaded scene in order and returns true at the first exact name match,
    /// or false when no loaded scene has that name.
    /// </summary>
    public bool GetLoadedSceneByName(string name)
    {
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            if (SceneManager.GetSceneAt(i).name == name)
                return true;
        }
        return false;
    }


    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Car")
        {

            Invoke("LoadCity", 1f);
            // The loading screen starts only when the target scene is not yet present, and this
            // check runs at entry time, before the delayed LoadCity.
            if (!GetLoadedSceneByName(levelToLoad) && levelToLoad != string.Empty)
            {
                Invoke("StartAnime", 0.3f);
            }
        }
    }

    void StartAnime()
    {

        if (!GetLoadedSceneByName("Loader"))
        {
            Application.LoadLevelAdditive("Loader");
            GameManager.gameManager.ReloadAssetBundles();
        }

        Invoke("StopAnime", 1.5f);
    }

    void StopAnime()
    {
        LevelPackManager.Instance.UnloadBundles();

        if (GetLoadedSceneByName("Loader"))
        {
            SceneManager.UnloadScene("Loader");
        }

    }


    void LoadCity()
    {
        if (GetLoadedSceneByName(levelToUnload) && levelToUnload != string.Empty)
        {
            SceneManager.UnloadScene(levelToUnload);
        }
        if (!GetLoadedSceneByName(levelToLoad) && levelToLoad != string.Empty)
        {
            Application.LoadLevelAdditive(levelToLoad);
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.gameObject.tag == "Car" && isTrigger)
        {
            // A child trigger clears the flag on its parent's CityGate, so the parent must carry
            // that component.
            transform.parent.GetComponent<CityGate>().isTriggered = false;
        }

        if (col.gameObject.tag == "Car" && !isTrigger)
        {
            isTriggered = false;
        }
    }
}
