/*
 * Starts loading a mini-game when pressed. On scene start it reports the last mini-game's play
 * time and score to GameAnalytics. The game is picked from the serialized room-to-game table by
 * room and girl. Before the tutorial is completed, it comes from the two tutorial game names
 * instead.
 */
using UnityEngine;
using GameAnalyticsSDK;
using Core;

public class MiniGameButton : MonoBehaviour
{
	GameController gameController;
	[SerializeField] GameObject shadowGame;
	[SerializeField] GameObject heart;

	LoadBundle loadBundle;

	[SerializeField] string keyName = "MiniGame";

	[SerializeField] RoomAndGame[] roomAndGames;

	[SerializeField] string tutorialGameFirst = "Duck";
	[SerializeField] string tutorialGameSecond = "Duck";

	void Start ()
	{
		gameController = FindObjectOfType<GameController>();
		loadBundle = FindObjectOfType<LoadBundle>();

		if (PlayerPrefs.HasKey ("MiniGame"))
		{
			// Elapsed time in whole seconds since the stored start time. This runs only when a
			// "MiniGame" key exists, and OnPress and PressFromOtherRoom set that key under
			// keyName.
			int _timePlay = (int)(Time.time - PlayerPrefs.GetInt ("LastMiniGameTimeStart"));
			Debug.LogWarning ("MiniGame " + PlayerPrefs.GetString ("LastMiniGame") + " - " + _timePlay + " sec. Score: " + ControllerSaveLove.GetLove ());
			GameAnalytics.NewDesignEvent ("MiniGame Time " + PlayerPrefs.GetString ("LastMiniGame"), _timePlay);
			GameAnalytics.NewDesignEvent ("MiniGame Score " + PlayerPrefs.GetString ("LastMiniGame"), ControllerSaveLove.GetLove ());
		}
	}

	public void OnPress ()
	{
		PlayerPrefs.SetString(keyName, "true");

		if(PlayerPrefs.HasKey("TutorialCompleted"))
		{
			string _gameName = GameName(gameController.FolderName);

			shadowGame.SetActive(true);
			heart.SetActive(false);
			loadBundle.DownloadGame(_gameName);
		}
		else
		{
			// While a tutorial line is being said, the press only sets the key and loads nothing.
			// From tutorial step 10 on, the second tutorial game is used.
			if(PlayerPrefs.GetInt ("TutorialSaying") == 0)
			{
				string _gameName = (PlayerPrefs.GetInt("TutorialStep") >= 10 ? tutorialGameSecond : tutorialGameFirst);

				shadowGame.SetActive(true);
				heart.SetActive(false);
				loadBundle.DownloadGame(_gameName);
			}
		}
	}

	public void PressFromOtherRoom (string room)
	{
		PlayerPrefs.SetString(keyName, "true");

		string _gameName = GameName(room);
		Debug.LogWarning("_gameName = " + _gameName);

		shadowGame.SetActive(true);
		heart.SetActive(false);
		loadBundle.DownloadGame(_gameName);
	}

	/// <summary>
	/// The first table entry whose room matches, and whose girl name is either the current girl or
	/// "all", wins, so entry order sets priority. With no match, the empty string is still passed
	/// on to DownloadGame.
	/// </summary>
	string GameName (string _roomName)
	{
		for (var i = 0; i < roomAndGames.Length; i++)
		{
			// if this girl is in scene or this value is "all"
			bool _hasGirlInScene = ((roomAndGames[i].GirlName == gameController.GirlName) || (roomAndGames[i].GirlName == "all"));

			if (_roomName == roomAndGames[i].Room)
			{
				if(_hasGirlInScene)
				{
					return roomAndGames[i].Game;
				}
			}
		}

		// if not found
		Debug.LogError("MiniGame was not found!");
		return string.Empty;
	}
}
