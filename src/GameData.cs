/*
 * Holds game-wide state in static fields that any code can read or write, such as level progress,
 * score and mode. Only shouldAttemptLogin outlasts the session, through PlayerPrefs.
 */
using UnityEngine;

public class GameData : MonoBehaviour {

	public const string gameVersion = "1.1";
	
	public static string requestURL = "http://s01.games.example/games/init?game_id=idt_android";
	public static bool isURLOpened;
	public static bool isBadgeClicked;

	public static int InterstitFreq; //this is the frequency of the interstitial ad

	public static bool levelWon;

	public const string pnsID = "105";
	public const string pnsEnvironment = "production";

	public static int currentLevel;
	public static int level = 1;
	public static int score = 0;
	public static int checkpoints = 0;
	public static bool canPark = true;

	public static int mode = (int)GameMode.Original;

	public static string reasonToLose;
	public static string currentScreen;

	public static bool shouldAttemptLogin
	{
		// Stored as an int where 1 means true; a missing key defaults to 0, so this reads false
		// until set.
		get { return PlayerPrefs.GetInt("shouldAttemptLogin",0) == 1;}
		set { PlayerPrefs.SetInt("shouldAttemptLogin",value ? 1:0);}
	}

	void Awake () 
	{
	}

	/// <summary>
	/// Clears the win flag and turns canPark off, which differs from its starting value of true.
	/// </summary>
	public static void ClearLevelData()
	{
		levelWon = false;
		canPark = false;
	}

	public static void LoadLevelData()
	{
	}
}
