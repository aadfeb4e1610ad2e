/*
 * Tracks one daily quest for the current girl. Its progress count, completion day and reward-taken
 * flag are stored under keys built from the girl's name and the quest name. CheckComplete records
 * the day the target count was reached. SetComletedMarkAndCup then shows the completed mark and,
 * if the reward was not taken that day, the reward button. GameController must be assigned before
 * any keyed property is used.
 */
using System;
using Core;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class DayQuest
{
    public string ThisName = "DQ1";
    public int ParamIndex;
    public DayQuestGame DayQuestGame = DayQuestGame.Racing;
    public DayQuestTask DayQuestTask;
    public Image[] ImagesTask;
    public Image[] ImagesGame;
    public Text CountIndicator;
    public Text CurrentCountIndicator;
    public GameObject Completed;
    public Button ButtonReward;
    [HideInInspector] public GameController GameController;
    public bool IsCompleted;

    /// <summary>
    /// Reads and writes straight through to saved preferences, so the count persists across
    /// sessions. Writes are clamped to 0..Count and shown in the indicator.
    /// </summary>
    public int CurrentCount
    {
        get => PlayerPrefs.GetInt(GameController.GirlName+ ThisName + "CurrentCount");
        set
        {
            var result = Mathf.Clamp(value, 0, Count);
            PlayerPrefs.SetInt(GameController.GirlName+ ThisName+"CurrentCount", result);
            CurrentCountIndicator.text = result.ToString();
        }
    }

    public int Count
    {
        get => count;
        set
        {
            count = value;
            CountIndicator.text = "/" + count;
        }
    }

    public int DayCompleted
    {
        // Returns -1 until the saved progress equals the target. After that it returns the stored
        // day code.
        get
        {
            if (CurrentCount == Count)
                return PlayerPrefs.GetInt(GameController.GirlName + ThisName + "DayCompleted");

            return -1;
        }
    }

    public int count = 1;

    public void SetComletedMarkAndCup()
    {
        Debug.Log(ThisName + "SetComletedMarkAndCup(); CurrentCount = "+CurrentCount+"; Count = "+Count);
        if (CurrentCount == Count)
        {
            // The day code is Month*31+Day, which gives each calendar day a different number. For
            // example, 5 March gives 3*31+5 = 98.
            IsCompleted = PlayerPrefs.GetInt(GameController.GirlName+ThisName+"DayCompleted") == DateTime.Now.Month*31+DateTime.Now.Day;
            if (PlayerPrefs.GetInt(GameController.GirlName+ ThisName + "IsRewardTaken") == 0)
            {
                if (PlayerPrefs.GetInt(GameController.GirlName+ ThisName + "DayCompleted") == DateTime.Now.Month*31+DateTime.Now.Day)
                    ButtonReward.gameObject.SetActive(true); // доступность награды, если почивали сегодня
            }
        }
        // Runs even when the target is not reached, so an unfinished quest hides the completed
        // mark.
        Completed.SetActive(IsCompleted);
        Debug.Log("IsCompleted = "+IsCompleted+"GetDate = "+PlayerPrefs.GetInt(GameController.GirlName+ ThisName+"DayCompleted") + "; D: "+(DateTime.Now.Month*31+DateTime.Now.Day));

    }

    public void CheckComplete(int _currentCount)
    {
        if (_currentCount >= Count)
        { 
            // The completion is only recorded once per day. Repeated calls on the same day leave
            // an already-taken reward flag alone.
            if (PlayerPrefs.GetInt(GameController.GirlName + ThisName + "DayCompleted") !=
                DateTime.Now.Month * 31 + DateTime.Now.Day)
            {
                PlayerPrefs.SetInt(GameController.GirlName+ ThisName + "DayCompleted", DateTime.Now.Month*31+DateTime.Now.Day);
                Debug.Log("Qoest "+ThisName + " completed! DayCompleted "+ (DateTime.Now.Month*31+DateTime.Now.Day));
                PlayerPrefs.SetInt(GameController.GirlName + ThisName + "IsRewardTaken", 0);
            }
        }
    }
}
