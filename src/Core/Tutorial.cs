/*
 * Runs a numbered first-play tutorial whose current step is saved in PlayerPrefs under
 * "TutorialStep" and read back through the readingLine property. Start either removes the tutorial
 * when a completion key exists, or subscribes to events from the day quest controller, balloons,
 * food indicator, purchaser and visit. Button handlers and those events move the step forward only
 * when the current step and saved flags match. Each move plays a voiced phrase with NewPhrase and
 * moves the arrow from the tutorialSteps entry for that step. While a phrase plays,
 * "TutorialSaying" is 1 and the Press handlers that check it ignore input; EnableNextPhrase clears
 * it after the clip length.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GameAnalyticsSDK;

namespace Core
{
    public class Tutorial : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Start only on the path where the tutorial is still running.
        /// </summary>
        private GameController gameController = null;

        // Inspector
        [SerializeField] private Room room = null;
        [SerializeField] private Purchaser purchaser = null;
        [SerializeField] private Visit visit = null;

        [SerializeField] private Animator shadowAnimator = null;
        [SerializeField] private Animator panelMoodAnimator = null;
        [SerializeField] private Text girlWords = null;

        /// <summary>
        /// SetRandomBackground always reads index 3, so this array needs at least four entries.
        /// </summary>
        [SerializeField] private string[] backgroundNames = null;

        [SerializeField] private InteractionMenu actionsInteractionMenu = null;
        [SerializeField] private Button[] interactionButtons = null;
        [SerializeField] private GameObject arrow = null;
        [SerializeField] private GameObject nextButton = null;

        /// <summary>
        /// Indexed by step number and by the fixed arrow targets 0, 2, 8, 12, 15 and 16, so it
        /// needs at least 17 entries.
        /// </summary>
        [SerializeField] private TutorialStep[] tutorialSteps = null;

        [SerializeField] private BaloonsController baloonController = null;
        [SerializeField] private WishIndicator foodIndicator = null;
        [SerializeField] private GameObject miniRegime = null;
        [SerializeField] private GameObject[] roomButtons = null;

        /// <summary>
        /// These three are overwritten in Start and PressRoomSecond when the tutorial moves to the
        /// "Window" room.
        /// </summary>
        [SerializeField] private bool firstRoom = true;
        [SerializeField] private string roomName = "Room1";
        [SerializeField] private string bundleName = "room1";

        private GirlWordsTutorial girlWordsLocalization = null;

        [SerializeField] private GameObject keyhole = null;
        [SerializeField] private GameObject heart = null;
        [SerializeField] private GameObject ticleButton = null;
        [SerializeField] private GameObject ticleButtonZona = null;

        [SerializeField] private GameObject dayQuestButtonLocker = null;
        private LoadBundle loadBundle = null;
        private DayQuestController dayQuestController = null;

        private GameObject weatherObject = null;
        private GameObject currentAnimObject = null;

        [SerializeField] private Button dayQuestButton = null;
        [SerializeField] private Button buttonWork = null;
        [SerializeField] private Button buttonGame = null;
        [SerializeField] private Button buttonGacha = null;

        /// <summary>
        /// Length in seconds of the last clip that loaded; it is the delay for both
        /// EnableNextPhrase and EnableButtons, and it keeps its old value when a clip fails to
        /// load.
        /// </summary>
        private float currentPhraseLength = 0;

        // Properties
        private int readingLine
        {
            // A missing key means step 1, so a fresh install starts at the first phrase.
            get
            {
                if (PlayerPrefs.HasKey("TutorialStep"))
                {
                    return PlayerPrefs.GetInt("TutorialStep");
                }
                else
                {
                    return 1;
                }
            }
            // Every step change is saved at once and repositions the arrow for the new step.
            set
            {
                PlayerPrefs.SetInt("TutorialStep", value);
                SetArrow(readingLine);
            }
        }

        // Behavior
        private void Start()
        {
            ticleButton.SetActive(false);

            // Only the key's presence counts, not its value; PressBack writes 0 here. On this path
            // dayQuestController stays null, so OnDestroy skips unsubscribing.
            if (PlayerPrefs.HasKey("TutorialCompleted"))
            {
                ticleButton.SetActive(true);

                Destroy(dayQuestButtonLocker);
                Destroy(arrow.gameObject);
                Destroy(this.gameObject);
            }
            else
            {
                gameController = FindObjectOfType<GameController>();
                dayQuestController = FindObjectOfType<DayQuestController>();

                // Each subscription here is removed in OnDestroy.
                dayQuestController.OnCloseWindow += OnCloseWindowDayQuest;

                baloonController.OnCreateBaloons += OnCreateBaloons;
                dayQuestController.OnTakeRewardFood += OnTakeRewardFood;
                foodIndicator.OnBuy += OnBuyFood;
                purchaser.OnPurchase += OnPurchase;
                purchaser.OnShowShop += OnShowShop;
                visit.OnBuy += OnBuyVisit;

                girlWordsLocalization = FindObjectOfType<GirlWordsTutorial>();
                loadBundle = FindObjectOfType<LoadBundle>();

                // A missing or "Room1" selection keeps the first room; any other saved room
                // switches the tutorial to "Window".
                firstRoom = PlayerPrefs.GetString("SelectedRoom") == "Room1" || !PlayerPrefs.HasKey("SelectedRoom");

                if (firstRoom)
                {
                    PlayerPrefs.SetString("SelectedRoom", "Room1");
                    loadBundle.ShowWindow(bundleName, false);
                }
                else
                {
                    PlayerPrefs.SetString("SelectedRoom", "Window");
                    roomName = "Window";
                    bundleName = "window";
                    loadBundle.ShowWindow(bundleName, false);
                }

                // Reopened from step 9 in StartTutorial, at step 8 in PressNextButton, and at
                // completion in PressBack.
                dayQuestButton.interactable = false;

                Debug.LogWarning("Tutorial Start");
                GameAnalytics.NewDesignEvent("Tutorial Start");
                GameAnalytics.NewDesignEvent("Tutorial Start Time", Time.time);
            }
        }

        private void OnDestroy()
        {
            // dayQuestController is set only when Start subscribed, so it marks whether there is
            // anything to remove.
            if (dayQuestController != null)
            {
                baloonController.OnCreateBaloons -= OnCreateBaloons;
                dayQuestController.OnCloseWindow -= OnCloseWindowDayQuest;
                dayQuestController.OnTakeRewardFood -= OnTakeRewardFood;
                foodIndicator.OnBuy -= OnBuyFood;
                purchaser.OnPurchase -= OnPurchase;
                purchaser.OnShowShop -= OnShowShop;
                visit.OnBuy -= OnBuyVisit;
            }
        }

        /// <summary>
        /// Rebuilds the UI for the saved step. It first locks the gacha, game and work buttons and
        /// then reopens the ones the current step needs. Some steps can also settle forward here
        /// from saved state. The key joins the girl name and selected room; a positive int stored
        /// under it moves step 2 to 3 and steps 12 or 13 to 13.
        /// </summary>
        public void StartTutorial()
        {
            ticleButton.SetActive(false);

            string key = gameController.GirlName + PlayerPrefs.GetString("SelectedRoom");
            buttonGacha.interactable = false;
            buttonGame.interactable = false;
            buttonWork.interactable = false;

            if (readingLine == 1)
            {
                ticleButtonZona.SetActive(true);
            }

            if (readingLine == 2 && PlayerPrefs.HasKey(key))
            {
                // When it is not positive, the arrow points back at the step 2 target.
                if (PlayerPrefs.GetInt(key) > 0)
                {
                    readingLine = 3;

                    Debug.LogWarning("TutorialStep 3");
                    GameAnalytics.NewDesignEvent("Tutorial Step 3");
                    GameAnalytics.NewDesignEvent("Tutorial Step 3 Time", Time.time);

                    PlayerPrefs.SetInt("TutorialCanBoomBaloons", 1);
                }
                else
                {
                    SetArrow(2);
                }
            }
            // Step 4 completes once gold reaches 50. For example, 49 gold keeps step 4 and reopens
            // the work button.
            if (readingLine == 4)
            {
                if (purchaser.Gold >= 50)
                {
                    readingLine = 5;

                    Debug.LogWarning("Tutorial Work finished");
                    GameAnalytics.NewDesignEvent("Tutorial Step 5");
                    GameAnalytics.NewDesignEvent("Tutorial Step 5 Time", Time.time);
                }
                else
                {
                    buttonWork.interactable = true;
                }
            }
            // To start the visit timer, OpenedRoomInRegime is set to -1 for that one call.
            // Visit.StartTimer then shows "--:--" with no countdown. The saved room index is put
            // back afterwards.
            if (readingLine == 12 || readingLine == 13)
            {
                if (PlayerPrefs.HasKey(key))
                {
                    if (PlayerPrefs.GetInt(key) > 0)
                    {
                        readingLine = 13;
                        PlayerPrefs.SetInt("TutorialCanBoomBaloons", 0);

                        int _lastButtonNumber = gameController.OpenedRoomInRegime;
                        gameController.OpenedRoomInRegime = -1;
                        visit.StartTimer();
                        gameController.OpenedRoomInRegime = _lastButtonNumber;

                        Debug.LogWarning("TutorialStep 13");
                        GameAnalytics.NewDesignEvent("Tutorial Step 13");
                        GameAnalytics.NewDesignEvent("Tutorial Step 13 Time", Time.time);
                    }
                    else
                    {
                        SetArrow(12);
                    }
                }
            }
            // Reached only when step 12 did not just become 13 above.
            if (readingLine == 12)
            {
                buttonGame.interactable = true;
            }

            if (readingLine >= 9)
            {
                dayQuestButton.interactable = true;
            }

            // Step 11 shows the keyhole and the arrow from entry 15 and only refreshes the
            // background. Every other step replays its phrase, checks balloons and points the
            // arrow at its own entry.
            if (readingLine == 11)
            {
                keyhole.SetActive(true);
                SetArrow(15);
                SetRandomBackground();
            }
            else
            {
                NewPhrase();
                baloonController.CheckBaloons();
                SetArrow(readingLine);
            }

            if (readingLine >= 8)
            {
                dayQuestButtonLocker.SetActive(false);
            }
        }

        /// <summary>
        /// Works only while no phrase is playing. On the first press from the first room, it
        /// switches to "Window" once. The old bundle objects are removed before the window bundle
        /// loads. The arrow is then hidden through entry 0, and the room's index is recorded.
        /// </summary>
        public void PressRoomSecond()
        {
            if (PlayerPrefs.GetInt("TutorialSaying") == 0)
            {
                if (firstRoom)
                {
                    firstRoom = false;
                    roomName = "Window";
                    bundleName = "window";

                    PlayerPrefs.SetString("SelectedRoom", roomName);
                    RemoveBundlePrefabs();
                    loadBundle.ShowWindow(bundleName, false);
                }
                miniRegime.SetActive(false);
                foreach (var button in roomButtons)
                {
                    button.SetActive(true);
                }
                SetArrow(0);

                heart.SetActive(readingLine >= 13);

                // When no room of that name exists, this gets the list length, not a valid index.
                gameController.OpenedRoomInRegime = FindNumberInRegime(roomName);
            }
        }

        /// <summary>
        /// The text and voice come first so that currentPhraseLength holds the new clip length
        /// before Invoke uses it.
        /// </summary>
        private void NewPhrase()
        {
            girlWords.gameObject.SetActive(true);
            UpdateGirlWords();
            SetRandomBackground();
            Invoke("EnableButtons", currentPhraseLength);
        }

        private void UpdateGirlWords()
        {
            // Phrase text and the voice clip are both looked up by the step number.
            string phrase = girlWordsLocalization.GetWords(readingLine);
            GirlVoice(readingLine);
            girlWords.text = phrase;
        }

        /// <summary>
        /// Builds two bundle paths and replaces the current weather and graphics objects.
        /// Random.Range(1, 4) on ints gives 1 to 3. With girl "0", room "Room1", backgroundNames[3]
        /// "B" and weather "W", the first room gives "0/Room1/B2" and "0/Room1/W". For "Window" the
        /// weather text is joined to the room name with no slash: before step 14 this gives
        /// "0/WindowW/Window", from step 14 "0/WindowW/B1", and "0/WindowW/W" for the weather.
        /// </summary>
        public void SetRandomBackground()
        {
            shadowAnimator.SetTrigger("Play");
            string firstRoomsName;
            int index = 3;
            string weatherName = string.Empty;
            if (firstRoom)
            {
                firstRoomsName = gameController.GirlName + "/" + roomName + "/" + backgroundNames[index] + UnityEngine.Random.Range(1, 4);
                weatherName = gameController.GirlName + "/" + roomName + "/" + gameController.WeatherPath;
            }


            else
            {

                string backgroundName =  readingLine >= 14 ? backgroundNames[index] + UnityEngine.Random.Range(1, 4) : roomName;
                firstRoomsName = gameController.GirlName+"/" + roomName + gameController.WeatherPath +"/" + backgroundName;
                weatherName = gameController.GirlName + "/" + roomName + gameController.WeatherPath + "/" + gameController.WeatherPath;

            }

            // Destroying before creating keeps at most one weather and one graphics instance
            // alive.
            if (weatherObject != null) Destroy(weatherObject);
            weatherObject = loadBundle.CreateFromPrefab(weatherName, PrefabType.Weather);

            if (currentAnimObject != null) Destroy(currentAnimObject);
            currentAnimObject = loadBundle.CreateFromPrefab(firstRoomsName, PrefabType.Graphics);
        }

        /// <summary>
        /// Marks a phrase as playing and hides the interaction menu. Language codes 1, 2 and 3
        /// select "Rus", "Eng" and "Chi"; any other code leaves the prefix empty. Girl "0", code 2
        /// and step 4 give "0/Tutorial/Sounds/Eng4".
        /// </summary>
        private void GirlVoice(int num)
        {
            ShowPanelMood();
            PlayerPrefs.SetInt("TutorialSaying", 1);
            actionsInteractionMenu.Hide();

            string lang = string.Empty;
            if (gameController.CurrentLanguage == 1) lang = "Rus";
            if (gameController.CurrentLanguage == 2) lang = "Eng";
            if (gameController.CurrentLanguage == 3) lang = "Chi";

            string prefabName = gameController.GirlName + "/Tutorial/Sounds/" + lang + num;
            AudioClip clip = loadBundle.GetGirlsPhrase(prefabName, false);

            if (clip == null)
            {
                Debug.LogError("Load sound failed: " + gameController.GirlName + "/Tutorial/Sounds/" + lang + num);
            }
            else
            {
                GetComponent<AudioSource>().clip = clip;
                GetComponent<AudioSource>().Play();
                currentPhraseLength = clip.length;
            }

            // The next button stays hidden until EnableNextPhrase runs. That method is called by
            // its name string, so renaming it breaks the call.
            nextButton.SetActive(false);
            Invoke("EnableNextPhrase", currentPhraseLength);
        }

        private void ShowPanelMood()
        {
            panelMoodAnimator.SetBool("Visible", true);
        }
        /// <summary>
        /// Undoes ShowPanelMood and brings back the interaction menu and next button.
        /// </summary>
        private void HidePanelMood()
        {
            panelMoodAnimator.SetBool("Visible", false);
            actionsInteractionMenu.Show();
            nextButton.SetActive(true);
        }

        /// <summary>
        /// Ends the playing state. Step 8 also unlocks the day quest button and step 2 opens the
        /// game button.
        /// </summary>
        private void EnableNextPhrase()
        {
            nextButton.SetActive(true);
            PlayerPrefs.SetInt("TutorialSaying", 0);

            if (readingLine == 8)
            {
                dayQuestButtonLocker.SetActive(false);
            }

            if (readingLine == 2)
            {
                buttonGame.interactable = true;
            }
        }

        private void SetButtonsState(bool state)
        {
            foreach (var button in interactionButtons)
                button.interactable = state;
        }
        /// <summary>
        /// Called by name through Invoke from NewPhrase after the phrase length.
        /// </summary>
        private void EnableButtons()
        {
            SetButtonsState(true);
        }
        private void ShowButtons()
        {
            foreach (var button in interactionButtons)
                button.gameObject.SetActive(true);
        }

        /// <summary>
        /// Works only while no phrase is playing. At step 10 it restores the mini regime view,
        /// hides the room buttons and keyhole, and moves to step 11. At step 14 it finishes the
        /// tutorial. The two checks cannot both run on one press, because step 10 only reaches 11.
        /// </summary>
        public void PressBack()
        {
            if (PlayerPrefs.GetInt("TutorialSaying") == 0)
            {
                if (readingLine == 10)
                {
                    miniRegime.SetActive(true);
                    foreach (var button in roomButtons)
                    {
                        button.SetActive(false);
                    }
                    keyhole.SetActive(false);
                    readingLine++;
                    NewPhrase();
                }
                if (readingLine == 14)
                {

                    // Start and Visit test only whether this key exists, so the stored 0 still
                    // counts as completed.
                    PlayerPrefs.SetInt("TutorialCompleted", 0);
                    ticleButton.SetActive(true);
                    PlayerPrefs.SetString("unlock_window0", "3");
                    PlayerPrefs.SetString("unlock_window1", "3");
                    PlayerPrefs.SetString("unlock_window2", "3");
                    if (currentAnimObject != null) Destroy(currentAnimObject);
                    if (weatherObject != null) Destroy(weatherObject);
                    room.ShowRegime(true);

                    // Needs at least five interaction buttons. After completion only the parent
                    // group of index 3 stays visible.
                    interactionButtons[2].transform.parent.gameObject.SetActive(false);
                    interactionButtons[3].transform.parent.gameObject.SetActive(true);
                    interactionButtons[4].transform.parent.gameObject.SetActive(false);


                    EveryDayBonus bonus = FindObjectOfType<EveryDayBonus>();
                    bonus.CountRegular = 1;
                    dayQuestButton.interactable = true;
                    buttonGacha.interactable = true;
                    buttonWork.interactable = true;
                    buttonGame.interactable = true;
                    dayQuestController.TutorialCompleted();
                    Destroy(arrow.gameObject);
                    dayQuestButtonLocker.SetActive(false);
                    // The short delay lets the other calls in this frame finish before the
                    // tutorial object goes away.
                    Destroy(this.gameObject, 0.05f);   
                }
            }
        }

        /// <summary>
        /// Works only while no phrase is playing. The checks run in order against the updated step,
        /// so one press can chain several moves. For example, 1→2→3→4 happens when a balloon was
        /// created earlier and none are left, and each move calls NewPhrase again.
        /// </summary>
        public void PressNextButton()
        {
            if (PlayerPrefs.GetInt("TutorialSaying") == 0)
            {
                if (readingLine == 1 && firstRoom)
                {
                    ticleButtonZona.SetActive(false);
                    readingLine = 2;

                    Debug.LogWarning("TutorialStep 2");
                    GameAnalytics.NewDesignEvent("TutorialStep 2");
                    GameAnalytics.NewDesignEvent("TutorialStep 2 Time", Time.time);

                    NewPhrase();
                }

                if (readingLine == 2 && PlayerPrefs.GetInt("TutorialHasBaloon") == 1)
                {
                    readingLine = 3;

                    Debug.LogWarning("TutorialStep 3");
                    GameAnalytics.NewDesignEvent("TutorialStep 3");
                    GameAnalytics.NewDesignEvent("TutorialStep 3 Time", Time.time);

                    NewPhrase();
                }

                // Balloons still on screen are counted on every press; step 3 moves on only when
                // there are none.
                BaloonReward[] _baloons = FindObjectsOfType<BaloonReward>();
                if (readingLine == 3 && _baloons.Length == 0)
                {
                    readingLine += 1;

                    Debug.LogWarning("TutorialStep 4");
                    GameAnalytics.NewDesignEvent("TutorialStep 4");
                    GameAnalytics.NewDesignEvent("TutorialStep 4 Time", Time.time);

                    NewPhrase();
                    buttonWork.interactable = true;
                }

                // Step 7 is checked before step 5, so a press at step 5 reaches 6 and stops there;
                // 6→7 happens in PressCloseShop.
                if (readingLine == 7 && firstRoom)
                {
                    readingLine = 8;

                    Debug.LogWarning("TutorialStep 8");
                    GameAnalytics.NewDesignEvent("TutorialStep 8");
                    GameAnalytics.NewDesignEvent("TutorialStep 8 Time", Time.time);

                    NewPhrase();
                    dayQuestButton.interactable = true;
                }
                if (readingLine == 5 && firstRoom)
                {
                    readingLine = 6;

                    Debug.LogWarning("TutorialStep 6");
                    GameAnalytics.NewDesignEvent("TutorialStep 6");
                    GameAnalytics.NewDesignEvent("TutorialStep 6 Time", Time.time);

                    NewPhrase();
                }
                // tutorialSteps is indexed by step, as in SetArrow; the mood bonus is added on
                // every accepted press, even if the step did not change.
                gameController.GirlMood += tutorialSteps[readingLine].AddMood;
            }
        }

        /// <summary>
        /// SetArrow(0) runs after the setter has pointed at step 9, so the arrow ends up with entry
        /// 0's state.
        /// </summary>
        public void PressDayQuest()
        {
            if (PlayerPrefs.GetInt("TutorialSaying") == 0 && readingLine == 8)
            {
                readingLine = 9;

                Debug.LogWarning("TutorialStep 9");
                GameAnalytics.NewDesignEvent("TutorialStep 9");
                GameAnalytics.NewDesignEvent("TutorialStep 9 Time", Time.time);

                NewPhrase();
                SetArrow(0);
            }
        }

        /// <summary>
        /// The flag is set once any balloons are created and is never cleared here.
        /// </summary>
        private void OnCreateBaloons(int _count)
        {
            if (_count > 0)
                PlayerPrefs.SetInt("TutorialHasBaloon", 1);
        }

        /// <summary>
        /// The food flag lets PressCloseShop move step 6 forward. The call is forwarded to a
        /// DayQuestController found again at the time of the call.
        /// </summary>
        private void OnBuyFood()
        {
            PlayerPrefs.SetInt("TutorialFood", 1);

            nextButton.SetActive(true);
            arrow.SetActive(false);


            FindObjectOfType<DayQuestController>().OnBuyFood();
        }

        /// <summary>
        /// Jumps to step 12 from any step when the product id is "unlock_window" plus the girl
        /// name, e.g. "unlock_window1" for girl "1".
        /// </summary>
        private void OnPurchase(string _productName)
        {
            string _firstRoomName = "unlock_window" + gameController.GirlName;
            if (_productName == _firstRoomName)
            {
                readingLine = 12;
                buttonGame.interactable = true;
                NewPhrase();
            }
        }

        /// <summary>
        /// Raised by Visit.Buy; it sets step 14 regardless of the current step and allows balloon
        /// popping again.
        /// </summary>
        private void OnBuyVisit()
        {
            readingLine = 14;

            Debug.LogWarning("Tutorial step 14");
            GameAnalytics.NewDesignEvent("Tutorial step 14");
            GameAnalytics.NewDesignEvent("Tutorial complete");
            GameAnalytics.NewDesignEvent("Tutorial completeTime", Time.time);

            PlayerPrefs.SetInt("TutorialCanBoomBaloons", 1);
            NewPhrase();
            baloonController.CheckBaloons();
        }

        /// <summary>
        /// Copies the entry's Active flag and its transform's position, rotation and scale; the
        /// index must be inside tutorialSteps.
        /// </summary>
        private void SetArrow(int _readingLine)
        {
            arrow.SetActive(tutorialSteps[_readingLine].Active);
            arrow.transform.position = tutorialSteps[_readingLine].ArrowPosition.position;
            arrow.transform.rotation = tutorialSteps[_readingLine].ArrowPosition.rotation;
            arrow.transform.localScale = tutorialSteps[_readingLine].ArrowPosition.localScale;
        }

        /// <summary>
        /// Acts only at step 9. Taking the food reward moves to step 10; otherwise the phrase
        /// replays and the arrow points back at entry 8.
        /// </summary>
        private void OnCloseWindowDayQuest()
        {
            if (readingLine == 9)
            {
                if (PlayerPrefs.GetInt("TutorialTakeFoodReward") == 1)
                {
                    readingLine = 10;

                    Debug.LogWarning("TutorialStep 10");
                    GameAnalytics.NewDesignEvent("Tutorial step 10");
                    GameAnalytics.NewDesignEvent("Tutorial Step 10 Time", Time.time);

                    NewPhrase();
                }
                else
                {
                    NewPhrase();
                    SetArrow(8);
                }
            }
        }

        /// <summary>
        /// Not gated by the playing flag; it needs step 6, a bought food item and the first room.
        /// </summary>
        public void PressCloseShop()
        {
            if (readingLine == 6 && PlayerPrefs.GetInt("TutorialFood") == 1 && firstRoom)
            {
                readingLine = 7;

                Debug.LogWarning("TutorialStep 7");
                GameAnalytics.NewDesignEvent("Tutorial step 7");
                GameAnalytics.NewDesignEvent("TutorialStep 7 Time", Time.time);
                GameAnalytics.NewDesignEvent("Tutorial Close Shop");
                GameAnalytics.NewDesignEvent("Tutorial Close ShopTime", Time.time);

                NewPhrase();
            }
        }

        /// <summary>
        /// At step 6 the arrow moves to entry 16 while the shop is open.
        /// </summary>
        private void OnShowShop()
        {
            if (readingLine == 6)
            {
                SetArrow(16);
            }
        }

        /// <summary>
        /// Read by OnCloseWindowDayQuest to let step 9 move on.
        /// </summary>
        private void OnTakeRewardFood()
        {
            PlayerPrefs.SetInt("TutorialTakeFoodReward", 1);
        }

        private void RemoveBundlePrefabs()
        {
            if (weatherObject != null) Destroy(weatherObject);
            if (currentAnimObject != null) Destroy(currentAnimObject);
        }

        /// <summary>
        /// Convert.ToInt32 throws FormatException when GirlName is not numeric. A match returns its
        /// position. No match returns the list length: with rooms Room1, Window, X, "Window" gives
        /// 1 and "Y" gives 3.
        /// </summary>
        private int FindNumberInRegime(string _roomName)
        {
            int i = 0;
            foreach (var room in gameController.regimes[1].regimes[Convert.ToInt32(gameController.GirlName)].girlsRegimes)
            {
                if (room.RoomName == _roomName)
                    return i;
                i++;
            }
            return i;
        }
    }
}
