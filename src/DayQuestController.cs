using System;
using Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The daily quest window. Each quest takes game, task, count and reward from dayQuestParams at
/// its ParamIndex; progress starts again every day.
/// </summary>
public class DayQuestController : MonoBehaviour
{
    [SerializeField] private GameObject window;
    [SerializeField] private DayQuest[] dayQuests;
    [SerializeField] private DayQuestParams[] dayQuestParams;
    [SerializeField] private Purchaser purchaser;
    [SerializeField] private WishIndicator foodIndicator;

    private GameController gameController;
    private bool isListeningFood;

    public event Action OnCloseWindow;
    public event Action OnTakeRewardFood;

    /// <summary>
    /// True when every quest has been completed today.
    /// </summary>
    public bool AllQuestsComplete
    {
        get
        {
            Init();
            foreach (var quest in dayQuests)
            {
                if (quest.DayCompleted != Today)
                    return false;
            }
            return true;
        }
    }

    // Same day code as DayQuest: Month*31+Day.
    private int Today
    {
        get { return DateTime.Now.Month * 31 + DateTime.Now.Day; }
    }

    private void Start()
    {
        Init();
        if (purchaser == null) purchaser = FindObjectOfType<Purchaser>();

        // While the tutorial runs it reports bought food itself (Tutorial.OnBuyFood).
        if (PlayerPrefs.HasKey("TutorialCompleted"))
            ListenFood();
    }

    private void OnDestroy()
    {
        if (isListeningFood) foodIndicator.OnBuy -= OnBuyFood;
    }

    public void ShowWindow(bool show)
    {
        Init();
        window.SetActive(show);
        if (show)
        {
            UpdateQuests();
        }
        else
        {
            if (OnCloseWindow != null) OnCloseWindow();
        }
    }

    public void TutorialCompleted()
    {
        ListenFood();
        UpdateQuests();
    }

    public void OnBuyFood()
    {
        AddProgress(DayQuestTask.BuyFood);
    }

    /// <summary>
    /// The reward button of quest `index`: pays the reward once for the day's completion.
    /// </summary>
    public void PressTakeReward(int index)
    {
        Init();
        DayQuest quest = dayQuests[index];
        string keyTaken = gameController.GirlName + quest.ThisName + "IsRewardTaken";
        if (quest.DayCompleted != Today || PlayerPrefs.GetInt(keyTaken) == 1)
            return;

        purchaser.Gold += dayQuestParams[quest.ParamIndex].Reward;
        PlayerPrefs.SetInt(keyTaken, 1);
        quest.ButtonReward.gameObject.SetActive(false);

        if (quest.DayQuestTask == DayQuestTask.BuyFood && OnTakeRewardFood != null)
            OnTakeRewardFood();
    }

    private void Init()
    {
        if (gameController == null)
        {
            gameController = FindObjectOfType<GameController>();
            foreach (var quest in dayQuests)
            {
                quest.GameController = gameController;
                DayQuestParams param = dayQuestParams[quest.ParamIndex];
                quest.DayQuestGame = param.DayQuestGame;
                quest.DayQuestTask = param.DayQuestTask;
                quest.Count = param.Count;
            }
            // Here rather than in Start: ButtonShowDayQuest.Start may ask AllQuestsComplete first.
            CountPlayedGame();
        }
        CheckNewDay();
    }

    // A new day (per girl) clears every quest's progress.
    private void CheckNewDay()
    {
        string key = gameController.GirlName + "DayQuestDay";
        if (PlayerPrefs.GetInt(key) == Today)
            return;

        foreach (var quest in dayQuests)
        {
            quest.CurrentCount = 0;
        }
        PlayerPrefs.SetInt(key, Today);
    }

    private void UpdateQuests()
    {
        foreach (var quest in dayQuests)
        {
            SetIcons(quest.ImagesTask, (int)quest.DayQuestTask);
            SetIcons(quest.ImagesGame, quest.DayQuestTask == DayQuestTask.Play ? (int)quest.DayQuestGame : -1);
            quest.CurrentCountIndicator.text = quest.CurrentCount.ToString();
            // SetComletedMarkAndCup only ever shows the button.
            quest.ButtonReward.gameObject.SetActive(false);
            quest.SetComletedMarkAndCup();
        }
    }

    private void SetIcons(Image[] images, int index)
    {
        if (images == null) return;
        for (int i = 0; i < images.Length; i++)
        {
            images[i].gameObject.SetActive(i == index);
        }
    }

    private void AddProgress(DayQuestTask task, string game = null)
    {
        Init();
        foreach (var quest in dayQuests)
        {
            if (quest.DayQuestTask != task) continue;
            if (game != null && quest.DayQuestGame.ToString() != game) continue;

            quest.CurrentCount += 1;
            quest.CheckComplete(quest.CurrentCount);
        }
        if (window.activeSelf)
            UpdateQuests();
    }

    private void ListenFood()
    {
        if (isListeningFood || foodIndicator == null) return;
        foodIndicator.OnBuy += OnBuyFood;
        isListeningFood = true;
    }

    /// <summary>
    /// Back from a mini-game: counts the game saved under "LastMiniGame" once per start, the start
    /// told apart by "LastMiniGameTimeStart".
    /// </summary>
    private void CountPlayedGame()
    {
        if (!PlayerPrefs.HasKey("LastMiniGame")) return;

        string game = PlayerPrefs.GetString("LastMiniGame");
        string played = game + ";" + PlayerPrefs.GetInt("LastMiniGameTimeStart");
        if (PlayerPrefs.GetString("DayQuestLastGame") == played) return;

        PlayerPrefs.SetString("DayQuestLastGame", played);
        AddProgress(DayQuestTask.Play, game);
    }
}
