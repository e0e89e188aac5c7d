/*
 * Owns the in-level HUD through a static ui reference set in Awake: Start applies the drive mode
 * saved in PlayerPrefs, instructor messages hide themselves after GameManager.notificationTime,
 * and lives, speed and stars are drawn on request. Pause and Settings open as additive scenes, and
 * the pedal buttons forward their values to GameManager. The notification, damage, drive and pedal
 * methods read GameManager.gameManager directly, so they need a level's GameManager present.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Other scripts reach the HUD through this; Pause.Resume uses its controls.
    /// </summary>
    public static UIManager ui;
    // The store page (opened by CarSelect.Lambo_RateUs).
    public static string ITUNES_URL = "http://bit.ly/highsdt_andr";

    public GameObject levelEndPanel;
    public GameObject fixingUpPanel;
    public GameObject feedBackPanel;
    public GameObject map;
    public GameObject Yoyo;
    public GameObject revivePanel;
    public GameObject[] lives;
    // The stars on the level end panel.
    public GameObject[] stars;
    public Button nextButton;
    public Text timer;
    public Text distanceText;
    public Text Licence_condition;
    public Text speedText;

    // The instructor's panel.
    public GameObject notificationPanel;
    public Text notificationText;
    public Image instructorFace;
    public Sprite happyFace;
    public Sprite angryFace;
    public GameObject goodText;

    // The driving controls: controls holds them all (wheel, pedals, buttons).
    public GameObject controls;
    public Steering steering;
    public GameObject steeringWheel;
    public GameObject steeringButtons;
    // Where the wheel sits for left hand and right hand driving.
    public Transform leftWheelPlace;
    public Transform rightWheelPlace;

    public bool transferCharacters;
    [HideInInspector]
    public bool bGameWon;

    void Awake ()
    {
        ui = this;
    }

    void Start ()
    {
        // The drive chosen in Settings ("drive": 1 left, 2 right, 3 tilt, 4 buttons).
        if (GameManager.gameManager != null)
        {
            // A missing key or any value other than 2, 3 or 4 falls back to the left-hand wheel.
            switch (PlayerPrefs.GetInt("drive", 1))
            {
                case 2:
                    GameManager.gameManager.currentDrive = GameManager.allDrives.RIGHT_HAND;
                    break;
                case 3:
                    GameManager.gameManager.currentDrive = GameManager.allDrives.ACCELEROMETER;
                    break;
                case 4:
                    GameManager.gameManager.currentDrive = GameManager.allDrives.BUTTONS;
                    break;
                default:
                    GameManager.gameManager.currentDrive = GameManager.allDrives.LEFT_HAND;
                    break;
            }
            // Runs only after currentDrive is set, since it reads it.
            UpdateDrive();
        }
        // Runs even without a GameManager, since it needs only Resources and GameConstants.
        UpdateInstructor();
    }

    public void ShowNotificationPanel (string msg, bool happy)
    {
        notificationText.text = msg;
        if (happy)
        {
            instructorFace.sprite = happyFace;
        }
        notificationPanel.SetActive(true);
        // Cancelling first restarts the timer, so a new message stays the full notificationTime
        // instead of being hidden by an older message's pending call.
        CancelInvoke("HideNotificationPanel");
        Invoke("HideNotificationPanel", GameManager.gameManager.notificationTime);
    }

    public void HideNotificationPanel ()
    {
        // Also drops a pending hide when the panel is closed early.
        CancelInvoke("HideNotificationPanel");
        notificationPanel.SetActive(false);
    }

    public void ShowGoodText ()
    {
        goodText.SetActive(true);
    }

    public void HideGoodText ()
    {
        goodText.SetActive(false);
    }

    public void UpdateDamage ()
    {
        for (int i = 0; i < lives.Length; i++)
        {
            if (lives[i] != null)
            {
                // Icon i shows while i is below currentDamage; with currentDamage 2, icons 0 and 1
                // show and the rest hide.
                lives[i].SetActive(i < GameManager.gameManager.currentDamage);
            }
        }
    }

    public void UpdateSpeed (int speed)
    {
        speedText.text = speed.ToString();
    }

    public void UpdateStars (int count)
    {
        for (int i = 0; i < stars.Length; i++)
        {
            // A count of 2 lights stars 0 and 1; a count above the array length lights them all.
            stars[i].SetActive(i < count);
        }
    }

    public void UpdateDrive ()
    {
        GameManager.allDrives drive = GameManager.gameManager.currentDrive;
        // Tilt (ACCELEROMETER) shows neither the wheel nor the buttons.
        bool wheel = (drive == GameManager.allDrives.LEFT_HAND) || (drive == GameManager.allDrives.RIGHT_HAND);
        steeringWheel.SetActive(wheel);
        if (steeringButtons != null)
        {
            steeringButtons.SetActive(drive == GameManager.allDrives.BUTTONS);
        }
        // The wheel moves only in the two wheel modes and only when a place is assigned; otherwise
        // it keeps its scene position.
        if ((drive == GameManager.allDrives.LEFT_HAND) && (leftWheelPlace != null))
        {
            steeringWheel.transform.position = leftWheelPlace.position;
        }
        else if ((drive == GameManager.allDrives.RIGHT_HAND) && (rightWheelPlace != null))
        {
            steeringWheel.transform.position = rightWheelPlace.position;
        }
    }

    // The chosen instructor's face, loaded as MainMenu.GetSpriteFromResources does.
    public void UpdateInstructor ()
    {
        // Instructor 2 loads the resource "char2_happy".
        Texture2D face = Resources.Load("char" + GameConstants.instructor + "_happy") as Texture2D;
        if (face != null)
        {
            // The sprite covers the whole texture with a centred pivot at 100 pixels per unit; a
            // missing texture leaves the Inspector's happyFace in place.
            happyFace = Sprite.Create(face, new Rect(0, 0, face.width, face.height), new Vector2(0.5f, 0.5f), 100.0f);
            instructorFace.sprite = happyFace;
        }
    }

    public void ShowRevivePanel (bool show)
    {
        revivePanel.SetActive(show);
    }

    // The HUD's pause button.
    public void OpenPause ()
    {
        // The additive load keeps this level underneath; the Pause scene's Start then freezes
        // time.
        Application.LoadLevelAdditive("Pause");
    }

    // The level end panel's settings button.
    public void OpenSettings ()
    {
        Application.LoadLevelAdditive("Settings");
    }

    public void HideOnScreenUI ()
    {
        // Hides every control at once; Pause.Resume turns them back on.
        controls.SetActive(false);
    }

    // The pedals (UI buttons): pressed 1, released 0.
    public void Accelerator (float value)
    {
        GameManager.gameManager.Accelerate(value);
    }

    public void Brake (float value)
    {
        GameManager.gameManager.Brake(value);
    }
}
