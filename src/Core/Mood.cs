/*
 * Shows the girl's mood as a heart colour and a floating change number, and keeps relation points
 * in PlayerPrefs under keys that include the girl name. Awake subscribes to the GameController
 * mood event. Each mood change first records, once per calendar day, the level the day started at.
 * It then turns a mood rise into points, capped at today's maximum level, and finally refreshes
 * the GUI, which is the only place the previous mood moves forward. UpdateRelation stores the
 * points, reacts to a level rise and sets the progress bar.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GameAnalyticsSDK;

namespace Core
{
	public class Mood : MonoBehaviour
	{
		[SerializeField] Animator addMoodTextAnimator;
		[SerializeField] Animator heartAnimator;
		[SerializeField] Text relationLevelText;
		[SerializeField] GameObject windowInfo;
		[SerializeField] GameObject windowDayLimit;
		[SerializeField] Image relation;
		[SerializeField] ParticleSystem effect;
		[SerializeField] GameObject textAboutLevels;

		GameController gameController;
		float girlMoodPrev;

		/// <summary>
		/// Without a GameController the start scene is loaded and gameController stays null, which
		/// is why OnEnable and OnDestroy check it. A stored point count of 0 is raised to 1 and
		/// written back through UpdateRelation.
		/// </summary>
		void Awake ()
		{
			gameController = FindObjectOfType<GameController>();
			if(gameController == null)
			{
				SceneManager.LoadScene("1_Start");
				return;
			}

			girlMoodPrev = gameController.GirlMood;
			gameController.OnChangeMood += OnChangeMood;

			int _level = Mathf.Max (1, PlayerPrefs.GetInt("RelationLevel" + gameController.GirlName));
			UpdateRelation(_level);
		}

		void OnEnable ()
		{
			if (gameController != null) UpdateMoodGUI ();
		}

		void OnDestroy ()
		{
			if (gameController != null) gameController.OnChangeMood -= OnChangeMood;
		}

		void Update ()
		{
			if (Input.GetKeyDown (KeyCode.E))
			{
				effect.Play ();
				effect.GetComponent<AudioSource>().Play();
			}
		}

		public void UpdateMoodGUI ()
		{
			// Mood is scaled against 1000, so a mood of 500 sets the blend to 0.5.
			float _fillValue = gameController.GirlMood/1000f;

			heartAnimator.SetFloat("color_blend", _fillValue);

			// A rise gets an explicit plus, and a fall carries its minus from the number
			// formatting, so going from 200 to 170 gives -30. A change that rounds to "0" shows no
			// text.
			string _addItemsText = gameController.GirlMood > girlMoodPrev ? "+" : string.Empty;
			string _newValue = _addItemsText + (gameController.GirlMood - girlMoodPrev).ToString("f0");
			if(_newValue != "0")
			{
				addMoodTextAnimator.transform.position = heartAnimator.transform.position;
				addMoodTextAnimator.GetComponent<Text>().text = _newValue;
				addMoodTextAnimator.SetTrigger("Start");
			}

			// set new state
			girlMoodPrev = gameController.GirlMood;
		}

		void OnChangeMood (float _value)
		{
			// RelationLevelDay - day, when we toke today first relation level
			int _day = DateTime.Now.Month * 31 + DateTime.Now.Day;

			// RelationLevel - how much we have points
			int _relationLevel = PlayerPrefs.GetInt("RelationLevel" + gameController.GirlName);
			if (_day != PlayerPrefs.GetInt ("RelationLevelDay" + gameController.GirlName))
			{
				PlayerPrefs.SetInt ("RelationLevelDay" + gameController.GirlName, _day);

				// player are having a new day

				int _newTodayStart = 1;
				// Finds the highest level index from 1 up whose threshold the current points have
				// reached.
				for (int i = 1; i < gameController.ScoreForLevel.Count; i++)
				{
					if (gameController.ScoreForLevel[i] <= _relationLevel)
					{
						_newTodayStart = i;
					}
				}
				PlayerPrefs.SetInt ("RelationLevelTodayStart" + gameController.GirlName, _newTodayStart);
			}

			// girlMoodPrev still holds the mood from before this change, because only
			// UpdateMoodGUI, called below, moves it forward.
			if(_value > girlMoodPrev)
			{
				// add points
				int _numberOfPoints = (int)_value - (int)girlMoodPrev;
				int _level = _relationLevel + _numberOfPoints;

				if (_level > gameController.ScoreForLevel [gameController.TodayMaxLevel])
				{
					// can't add more than allowed today
					_level = gameController.ScoreForLevel [gameController.TodayMaxLevel];
				}

				UpdateRelation(_level);
			}

			UpdateMoodGUI ();
		}

		public void PressShowMood ()
		{
			string _mood = gameController.GirlMood.ToString("f0");
			// f0 rounds, so a mood from 998.5 up to just under 999.5 reads 999, and that text is
			// shown as 1000.
			if(_mood == "999") _mood = "1000";

			addMoodTextAnimator.GetComponent<Text>().text = _mood;
			addMoodTextAnimator.SetTrigger("Start");
		}

		public void PressBuyContinue ()
		{
			Purchaser _purchaser = FindObjectOfType<Purchaser>();
			
			// With fewer than one diamond nothing changes. Otherwise one diamond is spent and
			// today's stored start level goes up by one.
			if(_purchaser.Diamond >= 1)
			{
				_purchaser.Diamond -= 1;
				int _todayStart = PlayerPrefs.GetInt ("RelationLevelTodayStart" + gameController.GirlName);
				PlayerPrefs.SetInt ("RelationLevelTodayStart" + gameController.GirlName, _todayStart + 1);

				GameAnalytics.NewDesignEvent ("BuyContinueRelationLevel");
			}
		}

		void UpdateRelation (int _newRelationLevel)
		{
			// The level is read once before the points are stored and once after. Only a rise
			// between the two reads plays the effect and its sound and opens the info window.
			int _oldLevel = gameController.CurrentLevel;
			PlayerPrefs.SetInt("RelationLevel" + gameController.GirlName, _newRelationLevel);
			int _currentLevel = gameController.CurrentLevel;

			relationLevelText.text = _currentLevel.ToString();

			if (_currentLevel > _oldLevel)
			{
				// level is risen
				effect.Play();
				effect.GetComponent<AudioSource>().Play();
				PressShowWindowInfo();
			}

			// This is progress within the current level: with thresholds of 100 and 250 and 175
			// points, the bar fills to 75/150 = 0.5. ScoreForLevel needs an entry at CurrentLevel
			// + 1.
			int _addRelationLevelValue = (_newRelationLevel - gameController.ScoreForLevel[_currentLevel]);
			int _remainderRelationLevelValue = (gameController.ScoreForLevel[_currentLevel + 1] - gameController.ScoreForLevel[_currentLevel]);
			relation.fillAmount = (float)_addRelationLevelValue / (float)_remainderRelationLevelValue;
			
			gameController.SendEventChangeRelationLevel(_newRelationLevel);
		}

		public void PressShowWindowInfo ()
		{
			windowInfo.SetActive(!windowInfo.activeSelf);

			// The day-limit notice replaces the level text once the stored points reach the
			// threshold of today's maximum level.
			bool _dayLimit = (PlayerPrefs.GetInt("RelationLevel" + gameController.GirlName) >= gameController.ScoreForLevel[gameController.TodayMaxLevel]);
			textAboutLevels.SetActive(!_dayLimit);

			windowDayLimit.SetActive(_dayLimit);

			// Cancelling any pending invoke makes the 3-second hide count from the latest press.
			CancelInvoke();
			Invoke("HideWindowInfo", 3f);
		}

		void HideWindowInfo ()
		{
			windowInfo.SetActive(false);
		}
	}
}
