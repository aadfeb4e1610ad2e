using System;
using UnityEngine;
using UnityEngine.UI;
using Core;
using Random = UnityEngine.Random;

/// <summary>
/// The room view: switches between the schedule and the room, shows the girl from the room's
/// bundle and the lines she says.
/// </summary>
public class Room : MonoBehaviour
{
    [SerializeField] GameObject regimeView;
    [SerializeField] GameObject roomView;
    [SerializeField] GameObject phraseBubble;
    [SerializeField] Text phraseText;
    [SerializeField] float phraseTime = 5;
    // Graphics of the girl per mood band (GameController.GirlMoodIndex), e.g. "0/Kitchen/happy3".
    [SerializeField] string[] moodGraphics = new string[5] { "angry", "sad", "middle", "fun", "happy" };
    [SerializeField] int graphicsVariants = 3;
    // Table of thanks lines, read as girl + name + language + 1 (QuestionAndAnswersCsv.LoadThisCsv).
    [SerializeField] string thanksTable = "Thanks";

    GameController gameController;
    Purchaser purchaser;
    LoadBundle loadBundle;
    QuestionAndAnswersCsv questionAndAnswers;
    GameObject windowObject;
    GameObject girlObject;

    [HideInInspector] public string PreviewSkinName = string.Empty;

    /// <summary>
    /// True while the line on screen is a question.
    /// </summary>
    public bool IsQuestion
    {
        get
        {
            if (!phraseBubble.activeSelf)
            {
                return false;
            }
            string text = phraseText.text.Trim();
            return text.EndsWith("?") || text.EndsWith("？");
        }
    }

    void Start()
    {
        gameController = FindObjectOfType<GameController>();
        purchaser = FindObjectOfType<Purchaser>();
        loadBundle = FindObjectOfType<LoadBundle>();
        questionAndAnswers = FindObjectOfType<QuestionAndAnswersCsv>();
    }

    public void ShowRegime(bool show)
    {
        regimeView.SetActive(show);
        roomView.SetActive(!show);
        HidePhrase();
        if (!show)
        {
            // Love earned while away is released as balloons when a room is entered.
            BaloonsController baloonsController = FindObjectOfType<BaloonsController>();
            if (baloonsController != null)
            {
                baloonsController.CheckBaloons();
            }
        }
    }

    /// <summary>
    /// The girl is in this room now: inside the slot saved by the room button, or, while a visit is
    /// bought, when this is the visited room.
    /// </summary>
    public bool IsGirlHere()
    {
        if (gameController.IsVisitHasBought)
        {
            return PlayerPrefs.GetString(gameController.GirlName + "VisitRoom") == gameController.FolderName;
        }
        float time = DateTime.Now.Hour + DateTime.Now.Minute / 60f + DateTime.Now.Second / 3600f;
        float timeIn = PlayerPrefs.GetFloat("TimeIn");
        // -1 marks a room with no hour in the schedule.
        return timeIn >= 0 && time > timeIn && time < PlayerPrefs.GetFloat("TimeOut");
    }

    /// <summary>
    /// A random line from one of the room's tables (RoomPropetries.CountOfQa for this girl).
    /// </summary>
    public void NewPhrase(string folderName)
    {
        int girlNumber = Convert.ToInt32(gameController.GirlName);
        int tables = 0;
        foreach (var roomPropetries in gameController.roomPropetries)
        {
            if (roomPropetries.RoomName == folderName)
            {
                tables = roomPropetries.CountOfQa[girlNumber];
            }
        }
        if (tables <= 0)
        {
            Debug.LogWarning("No phrases for room " + folderName);
            return;
        }
        int number = Random.Range(1, tables + 1);
        questionAndAnswers.LoadQaCsv(number);
        if (SayRandomLine())
        {
            WishController wishController = FindObjectOfType<WishController>();
            if (wishController != null)
            {
                wishController.NextPrase();
            }
        }
    }

    /// <summary>
    /// After resources were bought for her (Purchaser.NecessaryThanks) she thanks once.
    /// </summary>
    public void TrySayThanksForResourses()
    {
        if (!purchaser.NecessaryThanks)
        {
            return;
        }
        purchaser.NecessaryThanks = false;
        questionAndAnswers.LoadThisCsv(thanksTable, 1);
        SayRandomLine();
    }

    /// <summary>
    /// Shows the preview picture of the skin PreviewSkinName from its bundle in place of the girl.
    /// </summary>
    public void PressShowPreview(string previewPath)
    {
        string skinName = PreviewSkinName;
        loadBundle.LoadSkin(skinName, loaded =>
        {
            if (loaded)
            {
                if (girlObject != null) Destroy(girlObject);
                girlObject = loadBundle.CreateFromPrefab(previewPath, PrefabType.Graphics, skinName);
            }
        });
    }

    /// <summary>
    /// Puts the room's weather view and, when she is here, the girl for her mood from the loaded
    /// bundles. The tutorial puts its own pictures.
    /// </summary>
    public void UpdateWindow()
    {
        if (!PlayerPrefs.HasKey("TutorialCompleted"))
        {
            return;
        }
        if (windowObject != null) Destroy(windowObject);
        if (girlObject != null) Destroy(girlObject);
        string folder = gameController.GirlName + "/" + gameController.FolderName + "/";
        windowObject = loadBundle.CreateFromPrefab(folder + gameController.WeatherPath, PrefabType.Weather);
        int moodIndex = gameController.GirlMoodIndex();
        if (IsGirlHere() && moodIndex < moodGraphics.Length)
        {
            girlObject = loadBundle.CreateFromPrefab(folder + moodGraphics[moodIndex] + Random.Range(1, graphicsVariants + 1), PrefabType.Graphics);
        }
    }

    bool SayRandomLine()
    {
        string words = questionAndAnswers.GetWords(Random.Range(1, questionAndAnswers.LinesCount + 1));
        // GetWords gives "0" for a missing line; a blank line has no cell at all.
        if (string.IsNullOrEmpty(words) || words == "0")
        {
            return false;
        }
        phraseText.text = words;
        phraseBubble.SetActive(true);
        CancelInvoke();
        Invoke("HidePhrase", phraseTime);
        return true;
    }

    void HidePhrase()
    {
        phraseBubble.SetActive(false);
    }
}
