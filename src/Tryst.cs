/*
 * Manages the tryst cycle for the current girl, keeping state in PlayerPrefs under keys prefixed
 * by GameController.GirlName. OnChangeMood stamps SuperMoodTime when mood rises above 800 and
 * deletes it below 800, and progress turns that into hours over Configurator.TrystTime. Once the
 * player's level suffices, PressTryst lights the available ButtonRoom entries; ShowSetTrustDialog
 * keeps a chosen window and PressOkSetTryst saves it through SetTrystTime, which also stamps when
 * it was set. GetTrystState and IsTryst count a saved tryst only if it was set within today's
 * elapsed local time and its end hour has not passed; TryClearTrystInfo deletes entries that fail
 * this.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Tryst : MonoBehaviour
{
    [SerializeField] Slider sliderProgress;

    [SerializeField] GameObject windowProgress;
    [SerializeField] GameObject windowSetTryst;
    [SerializeField] GameObject buttonReverse;
    [SerializeField] Text timeIndicatorSetTryst;

    [SerializeField] GameObject windowTrystHasSet;
    [SerializeField] Text timeIndicatorTrystHasSet;

    [SerializeField] Text necessaryLevelIndicator;

    [SerializeField] GameObject setTrystBubble;

    [SerializeField] Text priceIndicator;
    [SerializeField] int[] price = new int[] { 3, 5, 3 };


    /// <summary>
    /// Initialised in Awake from saved keys; PressTryst moves it to SelectTime, PressReverse back
    /// to WaitSuperMood and SetTrystTime to WaitTryst.
    /// </summary>
    public TrystState TrystState;

    Configurator configurator;
    Core.GameController gameController;

    /// <summary>
    /// Window in hours of the day, kept by ShowSetTrustDialog until PressOkSetTryst uses it.
    /// </summary>
    float timeIn;
    float timeOut;

    void Awake()
    {
        // GameController must exist before this Awake runs, since every key here is built from its
        // GirlName.
        gameController = FindObjectOfType<Core.GameController>();
        gameController.OnChangeMood += OnChangeMood;
        configurator = FindObjectOfType<Configurator>();
        TrystState = GetTrystState();
    }

    /// <summary>
    /// Hours spent in super mood divided by Configurator.TrystTime: 7200 seconds with TrystTime 4
    /// gives 2 / 4 = 0.5; without the key it is 0.
    /// </summary>
    private float progress
    {
        get
        {
            string key = gameController.GirlName + "SuperMoodTime";
            float progress = 0;

            if (PlayerPrefs.HasKey(key))
            {
                int startTrystTime = (int)(DateTime.UtcNow - new DateTime(2018, 1, 1)).TotalSeconds - gameController.ConvertPlayerPrefs(key);
                progress = ((float)startTrystTime / 60 / 60 / configurator.TrystTime);
            }

            return progress;
        }
    }

    void OnEnable()
    {
        // Clearing runs first so a stale SuperMoodTime is gone before the slider reads progress.
        TryClearTrystInfo();
        sliderProgress.value = progress;

        // GirlName must parse as an integer; it indexes both price and
        // Configurator.GirlPropetries.
        int currentGirlIndex = Convert.ToInt32(gameController.GirlName);
        priceIndicator.text = price[currentGirlIndex].ToString();
        necessaryLevelIndicator.text = configurator.GirlPropetries[currentGirlIndex].LevelForTryst.ToString();
    }

    void OnDestroy()
    {
        gameController.OnChangeMood -= OnChangeMood;
    }
    
    public void PressTryst()
    {
        // Once a tryst is set or running, the button only opens the already-set window.
        if (TrystState == TrystState.WaitTryst || TrystState == TrystState.TrystNow)
        {
            windowTrystHasSet.SetActive(true);
            return;
        }

        if (TrystState == TrystState.WaitSuperMood)
        {
            int currentGirlIndex = Convert.ToInt32(gameController.GirlName);
            int currentLevel = gameController.CurrentLevel;

            if (currentLevel >= configurator.GirlPropetries[currentGirlIndex].LevelForTryst)
            {
                int openRoomCount = 0;

                setTrystBubble.SetActive(true);
                buttonReverse.SetActive(true);

                ButtonRoom[] roonButtons = FindObjectsOfType<ButtonRoom>();

                foreach (var roomButton in roonButtons)
                {
                    if (roomButton.TryLight())
                    {
                        openRoomCount += 1;
                    }
                }

                // SelectTime is entered only when at least one room lights up; otherwise the state
                // stays WaitSuperMood while the bubble and reverse button remain shown.
                if (openRoomCount > 0)
                {
                    TrystState = TrystState.SelectTime;
                }

            }
            else
            {
                windowProgress.SetActive(true);
            }
        }
    }

    public void PressOkSetTryst()
    {
        SetTrystTime(timeIn, timeOut);
        windowSetTryst.SetActive(false);
    }

    public void PressReverse()
    {
        ButtonRoom[] roonButtons = FindObjectsOfType<ButtonRoom>();

        foreach (var roomButton in roonButtons)
        {
            roomButton.LightOff();
        }

        TrystState = TrystState.WaitSuperMood;

        buttonReverse.SetActive(false);
        setTrystBubble.SetActive(false);
    }
    
    public void PressBuyTryst()
    {
        Purchaser purchaser = FindObjectOfType<Purchaser>();
        int currentGirlIndex = Convert.ToInt32(gameController.GirlName);

        if (purchaser.Diamond >= price[currentGirlIndex])
        {

            DateTime dateNow = DateTime.Now;
            // Local time as fractional hours: 14:30:00 gives 14.5.
            float currentTime = (dateNow.Hour) + (DateTime.Now.Minute / 60f) + (DateTime.Now.Second / 3600f);

            ButtonRoom[] roonButtons = FindObjectsOfType<ButtonRoom>();

            // Each room whose window strictly contains now is written through SetTrystTime; with
            // several matches the last one iterated wins, since each call overwrites the same
            // keys.
            foreach (var roomButton in roonButtons)
            {
                if (roomButton.TimeIn < currentTime && roomButton.TimeOut > currentTime)
                {
                    SetTrystTime(roomButton.TimeIn, roomButton.TimeOut);
                }
            }
            purchaser.Diamond -= price[currentGirlIndex];

            SceneManager.LoadScene("3_Tryst");
        }
        else
        {
            purchaser.ShowWindowNoMoney(false, true, false);
        }
    }

    
    public void ShowSetTrustDialog(float _timeIn, float _timeOut)
    {
        timeIn = _timeIn;
        timeOut = _timeOut;

        windowSetTryst.SetActive(true);
    }

    public void SetTrystTime(float _timeIn, float _timeOut)
    {
        Debug.LogWarning("Назначаем Свидание на: " + _timeIn);

        PlayerPrefs.SetFloat(gameController.GirlName + "TrystTimeIn", _timeIn);
        PlayerPrefs.SetFloat(gameController.GirlName + "TrystTimeOut", _timeOut);
        // The set moment is saved as whole seconds since a fixed epoch, as a string, and read back
        // with Convert.ToInt32 by the state checks.
        PlayerPrefs.SetString(gameController.GirlName + "TrystTime", ((int)(DateTime.UtcNow - new DateTime(2018, 1, 1)).TotalSeconds).ToString());

        TrystState = TrystState.WaitTryst;

        // Rooms are dimmed and then asked to run CheckTryst against the new keys.
        ButtonRoom[] roonButtons = FindObjectsOfType<ButtonRoom>();

        foreach (var roomButton in roonButtons)
        {
            roomButton.LightOff();
            roomButton.CheckTryst();
        }

        setTrystBubble.SetActive(false);
        buttonReverse.SetActive(false);
    }

    public void SetTimeInticators(string _text)
    {
        timeIndicatorSetTryst.text = _text;
        timeIndicatorTrystHasSet.text = _text;
    }

    public bool IsTryst(float _timeIn)
    {
        DateTime dateNow = DateTime.Now;
        float currentTime = (dateNow.Hour)
            + (DateTime.Now.Minute / 60f)
            + (DateTime.Now.Second / 3600f);
        int trystTime = 0;

        if (PlayerPrefs.HasKey(gameController.GirlName + "TrystTime"))
        {
            trystTime = Convert.ToInt32(PlayerPrefs.GetString(gameController.GirlName + "TrystTime"));
        }

        // True when fewer seconds have passed since the tryst was set than have passed on today's
        // local clock; with no key trystTime is 0, so this is false.
        bool isWaitTryst = (int)(DateTime.UtcNow - new DateTime(2018, 1, 1)).TotalSeconds - trystTime < currentTime * 3600;
        // Matches the caller's start hour against the saved one within 0.01 hours, or 36 seconds.
        bool isTryst = Mathf.Abs(_timeIn - PlayerPrefs.GetFloat(gameController.GirlName + "TrystTimeIn")) < 0.01f;
        bool isOver = currentTime > PlayerPrefs.GetFloat(gameController.GirlName + "TrystTimeOut");

        // Returns isTryst only for a tryst set today whose end hour is still ahead.
        return !isWaitTryst || isOver ? false : isTryst;
    }
    TrystState GetTrystState()
    {
        DateTime dateNow = DateTime.Now;
        float currentTime = (dateNow.Hour)
            + (DateTime.Now.Minute / 60f)
            + (DateTime.Now.Second / 3600f);
        int trystTime = 0;

        if (PlayerPrefs.HasKey(gameController.GirlName + "TrystTime"))
        {
            trystTime = Convert.ToInt32(PlayerPrefs.GetString(gameController.GirlName + "TrystTime"));
        }

        bool isWaitTryst = (int)(DateTime.UtcNow - new DateTime(2018, 1, 1)).TotalSeconds - trystTime < currentTime * 3600;
        bool isTrystOver = currentTime > PlayerPrefs.GetFloat(gameController.GirlName + "TrystTimeOut");

        // Example: set today with window 18 to 20; at 19.0 the state is TrystNow, at 17.0
        // WaitTryst, and after 20 it falls back to WaitSuperMood.
        if (isWaitTryst && !isTrystOver)
        {
            if (currentTime > PlayerPrefs.GetFloat(gameController.GirlName + "TrystTimeIn") && currentTime < PlayerPrefs.GetFloat(gameController.GirlName + "TrystTimeOut"))
            {
                return TrystState.TrystNow;
            }

            return TrystState.WaitTryst;
        }

        return TrystState.WaitSuperMood;
    }

    private void OnChangeMood(float _value)
    {
        string key = gameController.GirlName + "SuperMoodTime";

        // A value of exactly 800 neither starts nor clears the timer, and an existing stamp is
        // never overwritten, so progress counts from the first rise above 800.
        if (_value > 800 && !PlayerPrefs.HasKey(key))
        {
            PlayerPrefs.SetString(key, ((int)(DateTime.UtcNow - new DateTime(2018, 1, 1)).TotalSeconds).ToString());
        }

        if (_value < 800 && PlayerPrefs.HasKey(key))
        {
            PlayerPrefs.DeleteKey(key);
        }
    }

    private void TryClearTrystInfo()
    {
        DateTime dateNow = DateTime.Now;
        float currentTime = (dateNow.Hour)
            + (DateTime.Now.Minute / 60f)
            + (DateTime.Now.Second / 3600f);
        int trystTime = 0;

        if (PlayerPrefs.HasKey(gameController.GirlName + "TrystTime"))
        {
            trystTime = Convert.ToInt32(PlayerPrefs.GetString(gameController.GirlName + "TrystTime"));
        }

        bool isWaitTryst = (int)(DateTime.UtcNow - new DateTime(2018, 1, 1)).TotalSeconds - trystTime < currentTime * 3600;
        bool isTrystOver = currentTime > PlayerPrefs.GetFloat(gameController.GirlName + "TrystTimeOut");

        // Only an existing tryst is cleared; SuperMoodTime is deleted with it so super-mood time
        // starts again from zero.
        if (PlayerPrefs.HasKey(gameController.GirlName + "TrystTime"))
        {
            if (!isWaitTryst || isTrystOver)
            {
                PlayerPrefs.DeleteKey(gameController.GirlName + "SuperMoodTime");
                PlayerPrefs.DeleteKey(gameController.GirlName + "TrystTime");
                PlayerPrefs.DeleteKey(gameController.GirlName + "TrystTimeIn");
                PlayerPrefs.DeleteKey(gameController.GirlName + "TrystTimeOut");
                Debug.LogWarning("Начинаем подсчет времени в отличном настроении заново");
            }

        }
    }
}
