/*
 * Keeps one persistent loading overlay that loads a scene asynchronously and shows its progress.
 * Awake keeps the first instance in the static load across scene loads and destroys any later
 * copies. LoadLevelWithPercentage shows the overlay's children, and the coroutine writes the
 * progress each frame and hides them when loading finishes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Loading : MonoBehaviour
{
    public static Loading load;
    public Text loadingPercent;
    void Awake()
    {
        if (load == null)
        {
            DontDestroyOnLoad(gameObject);
            load = this;
        }
        else if (load != this)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        
    }
	
	void Update()
    {
     
    }

    public void LoadLevelWithPercentage(string level)
    {
        StartCoroutine("LoadLevelWithPercentageInternal", level);
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(true);
        }
    }
    IEnumerator LoadLevelWithPercentageInternal(string levelName)
    {
        AsyncOperation async = Application.LoadLevelAsync(levelName);
        while (!async.isDone)
        {
            // Progress 0.45 shows "45"; no percent sign is appended.
            loadingPercent.text = (async.progress * 100).ToString();
            yield return null;
        }
        yield return async;
        Debug.Log("Loading complete");

        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }
    }
}
