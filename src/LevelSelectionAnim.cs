/*
 * Slides between the level-selection panels of one chapter, driven by swipes and left/right
 * buttons. OnEnable subscribes to the swipe event and restores the panel saved under the chapter's
 * status key. OpenPanel plays the out and in animations, and HidePanel deactivates the old panel
 * 0.3 seconds later. The static canSwitch blocks new switches during that window, and buttonEnable
 * keeps the arrows in step with currentPanel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class LevelSelectionAnim : MonoBehaviour {

	/// <summary>
	/// Ordered pages; indices match panelNum and currentPanel, and each needs an Animator with the
	/// slide clips.
	/// </summary>
	public GameObject[] panels;
	/// <summary>
	/// Panel currently shown; starts at 0, so panel 0 is treated as visible before the first
	/// switch.
	/// </summary>
	int currentPanel = 0;
	public Button left;
	public Button right;
    public static bool swipeenable;
    public int panelNum;
    /// <summary>
    /// Static, so shared by every instance; a switch in one blocks switches in all until its
    /// HidePanel runs.
    /// </summary>
    public static bool canSwitch = true;
    /// <summary>
    /// OnEnable checks these flags in this order and uses the first true one to pick the
    /// PlayerPrefs key, falling back to 'status'.
    /// </summary>
    public bool isBasement,isCartest, isCity,isSnow,isRain,isRoadSigns ,isNewCity1,isNewCity2,isNewCity3;

	void Start () 
    {
	}

    private void OnEnable()
    {
        IT_Gesture.onSwipeEndE += OnSwipe;
        // Resets the time scale so the WaitForSeconds in HidePanel is not stalled by a time scale
        // of 0.
        Time.timeScale = 1;
        if (isBasement)
        {
            // GetInt defaults to 0, so a chapter with no saved page opens panel 0.
            OpenPanel(PlayerPrefs.GetInt("status2", 0));
            panelNum = PlayerPrefs.GetInt("status2" );
        }
        else if (isCartest)
        {
            OpenPanel(PlayerPrefs.GetInt("status3", 0));
            panelNum = PlayerPrefs.GetInt("status3");
        }
        else if (isCity)
        {
            OpenPanel(PlayerPrefs.GetInt("status4", 0));
            panelNum = PlayerPrefs.GetInt("status4");
        }
        else if (isSnow)
        {
            OpenPanel(PlayerPrefs.GetInt("status5", 0));
            panelNum = PlayerPrefs.GetInt("status5");
        }
        else if (isRain)
        {
            OpenPanel(PlayerPrefs.GetInt("status6", 0));
            panelNum = PlayerPrefs.GetInt("status6");
        }
        else if (isRoadSigns)
        {
            OpenPanel(PlayerPrefs.GetInt("status7", 0));
            panelNum = PlayerPrefs.GetInt("status7");
        }
        else if (isNewCity1)
        {
            OpenPanel(PlayerPrefs.GetInt("status8", 0));
            panelNum = PlayerPrefs.GetInt("status8");
        }
        else if (isNewCity2)
        {
            OpenPanel(PlayerPrefs.GetInt("status9", 0));
            panelNum = PlayerPrefs.GetInt("status9");
        }
        else if (isNewCity3)
        {
            OpenPanel(PlayerPrefs.GetInt("status10", 0));
            panelNum = PlayerPrefs.GetInt("status10");
        }
        else
        {
            OpenPanel(PlayerPrefs.GetInt("status", 0));
            panelNum = PlayerPrefs.GetInt("status");
        }
    }


    private void OnDisable()
    {
        // Pairs with the subscription in OnEnable so a disabled menu stops receiving swipes and is
        // not subscribed twice on re-enable.
        IT_Gesture.onSwipeEndE -= OnSwipe;
        swipeenable = false;
        // Deactivation stops coroutines, so a pending HidePanel would never release canSwitch;
        // resetting it here keeps later switches possible.
        canSwitch = true;
    }

    void OnSwipe(SwipeInfo sw)
    {
        if (canSwitch)
        {
            // Swipes whose x is within 100 either way are ignored; a positive x goes back one
            // panel, a negative x forward one, e.g. x = 150 on panel 2 opens panel 1.
            if (sw.direction.x > 100)
            {
                Debug.Log("left swipe");
                if (panelNum > 0)
                {
                    panelNum--;
                    OpenPanel(panelNum);
                }
                
            }
            else if (sw.direction.x < -100)
            {
                Debug.Log("right swipe");
                if (panelNum < panels.Length - 1)
                {
                    panelNum++;
                    Debug.Log("next panel");
                    OpenPanel(panelNum);
                }
            }

        }
    }

	public void Leftbutton()
	{

        // If OpenPanel refuses the switch because canSwitch is false, it resets panelNum to
        // currentPanel, undoing this step.
        if (panelNum > 0)
        {
            panelNum--;
            OpenPanel(panelNum);
        }
	}

	public void RightBtn()
	{

        
         if (panelNum < panels.Length - 1)
        {
            panelNum++;
            Debug.Log("next panel");
            OpenPanel(panelNum);
        }
	}

	/// <summary>
	/// Disables the left arrow on the first panel and the right arrow on the last; in between both
	/// are enabled.
	/// </summary>
	public void buttonEnable(){
		if (currentPanel == 0) {
			right.interactable = true;
			left.interactable = false;
		}
		else if(currentPanel == panels.Length -1 )
		{
			right.interactable = false;
			left.interactable = true;
		}
        else
        {
            right.interactable = true;
            left.interactable = true;
        }
	}

	/// <summary>
	/// When n is already shown or a switch is still running, this only resyncs panelNum and the
	/// buttons. Moving to a higher index slides the new panel in from the right and the old one out
	/// left; lower indices use the other clips.
	/// </summary>
	public void OpenPanel(int n){
	
		string animIn = "slideInLeft";
		string animOut = "SlideOutRight";
		if (currentPanel != n && canSwitch) {
            canSwitch = false;
            if (n > currentPanel)
            {
				animIn = "slideInRight";
				animOut = "slideOutLeft";
			}
			// The target is activated before its Animator plays, since an inactive object does not
			// run its animation.
			panels [n].SetActive (true);
            panels[currentPanel].GetComponent<Animator>().Play(animOut);
            panels[n].GetComponent<Animator>().Play(animIn);
			// Passes the old index by value, so the coroutine hides the panel that was current
			// before currentPanel changes below.
			StartCoroutine (HidePanel (currentPanel));
            currentPanel = n;
		
		}
        panelNum = currentPanel;
        buttonEnable ();

	}

	/// <summary>
	/// Waits 0.3 seconds of scaled time; the old panel is hidden only after this, and canSwitch is
	/// released last.
	/// </summary>
	IEnumerator HidePanel(int n){
		yield return new WaitForSeconds (0.3f);
        swipeenable = true;
		panels [n].SetActive (false);        
        canSwitch = true;
	}
}
