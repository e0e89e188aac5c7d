/*
 * Holds a car's shop data and drives two visual effects: SwitchColor paints myBodyMaterial from
 * myColorOptions and records the index, and the blinker methods use Unity's named Invoke
 * scheduling to toggle every indicator light each blinkRate seconds until StopBlinker cancels it
 * and switches them off.
 */
using UnityEngine;

public class Cars : MonoBehaviour
{
    public string carName;
    public int carUnlockCost;
    public bool isCarUnlocked;
    public Material myBodyMaterial;
    public Color[] myColorOptions;
    public int currentColor;
    // The indicator lights that blink while a blinker is on.
    public GameObject[] indicatorLights;
    public float blinkRate = 0.5f;

    bool lightsOn;

    public void SwitchColor (int colorNumber)
    {
        // An index outside myColorOptions throws here, before currentColor is changed.
        myBodyMaterial.color = myColorOptions[colorNumber];
        currentColor = colorNumber;
    }

    public void StartBlinker ()
    {
        // Cancelling first keeps a second StartBlinker from stacking two toggles.
        CancelInvoke("ToggleIndicators");
        lightsOn = false;
        // Delay 0 with lightsOn reset to false makes the first toggle turn the lights on at once.
        InvokeRepeating("ToggleIndicators", 0, blinkRate);
    }

    public void StopBlinker ()
    {
        CancelInvoke("ToggleIndicators");
        lightsOn = false;
        SetIndicators(false);
    }

    void ToggleIndicators ()
    {
        lightsOn = !lightsOn;
        SetIndicators(lightsOn);
    }

    void SetIndicators (bool on)
    {
        for (int i = 0; i < indicatorLights.Length; i++)
        {
            if (indicatorLights[i] != null)
            {
                indicatorLights[i].SetActive(on);
            }
        }
    }
}
