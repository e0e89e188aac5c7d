using UnityEngine;

/// <summary>
/// Each call below 4 raises "ratecounter" by one; from 4 on, every call shows the rate popup. A
/// fresh counter of 0 shows it on the fifth call.
/// </summary>
public class rateuscount : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	public static void ShowRateUsPopUps()
    {
        if (PlayerPrefs.GetInt ("ratecounter") >= 4) {
            GameConstants.ShowRateUsPopUp();
        } else {
            PlayerPrefs.SetInt ("ratecounter", PlayerPrefs.GetInt ("ratecounter") + 1);
        }
    }
}
