/*
 * An instructor picker. SelectInstructorAndSave stores the chosen index in
 * GameConstants.instructor, and UpdateInstructor then highlights the matching button and refreshes
 * the main menu portrait. It also updates whichever of the main menu or the in-game UI exists, and
 * logs a Select Instructor analytics event with the source and the instructor's name. Continue
 * hands control back to the main menu and hides the picker.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class SelectInstructor : MonoBehaviour {

	public Button[] charSelectButton;



	public Sprite selectSprite;
	public Sprite selectedSprite;

	// Use this for initialization
	void Start () {
		UpdateInstructor ();
	}

	void UpdateInstructor(){
        print("instructor " + GameConstants.instructor);
		// Button order must match instructor indices, and an index outside the array leaves every
		// button unselected.
		for (int i = 0; i < charSelectButton.Length; i++) {
			if (i == GameConstants.instructor) {
				charSelectButton [i].image.sprite = selectedSprite;
                print(charSelectButton[i].gameObject.name);
			} else {
				charSelectButton [i].image.sprite = selectSprite;
			}

		}
        if(MainMenu.menu != null)
		MainMenu.menu.instructorImage.sprite = MainMenu.menu.GetSpriteFromResources ("char" + GameConstants.instructor + "_happy");


    }

	public void SelectInstructorAndSave(int num){
        Dictionary<string, string> properties = new Dictionary<string, string>();
        GameConstants.instructor = num;
		UpdateInstructor ();
        if (MainMenu.menu != null)
            MainMenu.menu.selectInstructorContinueButton.interactable = true;

        if (MainMenu.menu != null){
            MainMenu.menu.UpdateInstructorText();
            properties.Add("Source", "Intro");
        }


        if (UIManager.ui != null)
        {
            UIManager.ui.UpdateInstructor();
            properties.Add("Source", "Settings");
        }

        // Indices 0 to 3 map to named instructors, and any other index logs the event without a
        // Property entry.
        switch (num)
        {
            case 0:
                properties.Add("Property", "Amelia");
                break;
            case 1:
                properties.Add("Property", "Emma");
                break;
            case 2:
                properties.Add("Property", "Jason");
                break;
            case 3:
                properties.Add("Property", "Daniel");
                break;
            default:
                break;
        }
        FlurryHelper.LogEvent("Select Instructor", properties);

    }

	public void Continue(){
        if (FindObjectOfType<MainMenu>() != null)
        {
            FindObjectOfType<MainMenu>().ContinueOnInstructorSelect();
        }
		this.gameObject.SetActive (false);
    }
}
