/*
 * Shows a level button's lock or star state from the saved int "Level"+myButtonNumber. 0 locks the
 * button, 1 plays the looping "pingpong" animation, and 2, 3 or 4 fill one, two or three star
 * images. Start sets the visuals once, and OnEnable replays the animation each time the button is
 * re-enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectLevelButtons : MonoBehaviour
{

	public Sprite star;
	public Sprite noStar;
	public Sprite lockIcon;

	public Image star1;
	public Image star2;
	public Image star3;
	public GameObject locksprite;
	public GameObject text;
	private Animator _anim;
	public AssetBundleManagerNew.allAssetBundleType myAssetBundleType;
	public bool isNight;
	public int licensePattern;
	public int myButtonNumber = 1;
	public string mode = string.Empty;

	// Use this for initialization
	void Start ()
	{
		_anim = this.GetComponent<Animator> ();
	
		// Button 1 is never locked, even with no saved entry, because GetInt returns 0 for a
		// missing key.
		if (PlayerPrefs.GetInt ("Level" + myButtonNumber) == 0 && myButtonNumber != 1) {

			this.GetComponent <Button> ().interactable = false;
			star2.gameObject.SetActive (false);
			star1.gameObject.SetActive (false);
			star3.gameObject.SetActive (false);
			text.SetActive (false);
			locksprite.SetActive (true);
		} else {
			locksprite.SetActive (false);
		}
	
		// The number of stars shown is the saved value minus one. For example, 3 gives star1 and
		// star2 the star sprite and leaves star3 with the sprite it already had.
		if (PlayerPrefs.GetInt ("Level" + myButtonNumber) == 4) {
		
			star1.sprite = star;
			star2.sprite = star;
			star3.sprite = star;
			text.SetActive (true);
			locksprite.SetActive (false);
		} else if (PlayerPrefs.GetInt ("Level" + myButtonNumber) == 3) {
			star1.sprite = star;
			star2.sprite = star;
			text.SetActive (true);
			locksprite.SetActive (false);
		} else if (PlayerPrefs.GetInt ("Level" + myButtonNumber) == 2) {
			
			star1.sprite = star;
			text.SetActive (true);
			locksprite.SetActive (false);
		} else if (PlayerPrefs.GetInt ("Level" + myButtonNumber) == 1) {
			_anim.Play ("pingpong");
		}

	}

	void OnEnable ()
	{
		// Unity calls OnEnable before Start on the first activation, so the Animator is fetched
		// here too.
		_anim = this.GetComponent<Animator> ();
		if (PlayerPrefs.GetInt ("Level" + myButtonNumber) == 1) {
		
			_anim.Play ("pingpong");
		}
	}
}
