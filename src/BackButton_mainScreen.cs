using UnityEngine;

public class BackButton_mainScreen : MonoBehaviour
{
    int enabledFrame = -1;

    void OnEnable ()
    {
        // The back key that brought us back to the main menu must not also open the popup.
        enabledFrame = Time.frameCount;
    }

    void Update ()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && Time.frameCount != enabledFrame)
        {
            MainMenu.menu.ExitPopUp.SetActive(true);
        }
    }
}
