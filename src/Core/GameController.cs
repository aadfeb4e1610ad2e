using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using GameAnalyticsSDK;

namespace Core
{
    /// <summary>
    /// Scene hub kept across scenes: the chosen girl, her mood and relation level, the day
    /// schedule, the opened room, sound volume and the weather values Location hands over.
    /// </summary>
    public class GameController : MonoBehaviour
    {
        private const float MaxMood = 1000f;
        // Mood bands, from angry to happy; they index Configurator's MoodPropetries.
        private const int MoodBands = 5;

        // Inspector
        [SerializeField] private List<int> scoreForLevel = new List<int>();
        public Regimes[] regimes;
        public RoomPropetries[] roomPropetries;
        // Visit and the tutorial read regime 1 as well.
        [SerializeField] private int currentRegime = 1;

        [SerializeField] private AudioSource music;
        [SerializeField] private AudioSource[] sounds;

        // Mood of a girl met for the first time.
        [SerializeField] private float startMood = 500f;
        // Used while no "Language" is saved: 1 Rus, 2 Eng, 3 Chi.
        [SerializeField] private int defaultLanguage = 2;

        // How much of each need (0..100 bar) the girl uses up in an hour.
        [SerializeField] private float foodPerHour = 4f;
        [SerializeField] private float cosmeticPerHour = 2f;
        [SerializeField] private float shampooPerHour = 2f;
        [SerializeField] private float consumptionCheckInterval = 10f;

        public event Action<float> OnChangeMood;
        public event Action<float> OnAddMood;
        public event Action<float> OnConsumptionFood;
        public event Action<float> OnConsumptionCosmetic;
        public event Action<float> OnConsumptionShampoo;

        private string girlName;
        private string folderName;
        private float nextConsumptionCheck;

        private void Awake()
        {
            // One controller lives across scenes; a copy brought by a reloaded scene goes.
            if (FindObjectsOfType<GameController>().Length > 1)
            {
                Destroy(gameObject);
                return;
            }
            DontDestroyOnLoad(gameObject);

            // RateApp reads the number of starts.
            PlayerPrefs.SetInt("NumberStart", PlayerPrefs.GetInt("NumberStart") + 1);
        }

        private void Update()
        {
            if (Time.time >= nextConsumptionCheck)
            {
                nextConsumptionCheck = Time.time + consumptionCheckInterval;
                UpdateConsumption();
            }
        }

        #region Girl

        /// <summary>
        /// The chosen girl's index as a string ("0", "1", "2"), saved between starts.
        /// </summary>
        public string GirlName
        {
            get
            {
                if (girlName == null)
                {
                    girlName = PlayerPrefs.HasKey("GirlName") ? PlayerPrefs.GetString("GirlName") : "0";
                }
                return girlName;
            }
            private set
            {
                girlName = value;
                PlayerPrefs.SetString("GirlName", value);
            }
        }

        /// <summary>
        /// The girl the selection screen showed last; StartRoom starts her (-1: none shown).
        /// </summary>
        public int ShownGirl { get; set; } = -1;

        public void StartRoom()
        {
            if (ShownGirl >= 0)
            {
                GirlName = ShownGirl.ToString();
            }
            OpenedRoomInRegime = -1;
            SceneManager.LoadScene("2_Rooms");
        }

        public string UserName
        {
            get { return PlayerPrefs.GetString("UserName"); }
        }

        /// <summary>
        /// 1 Rus, 2 Eng, 3 Chi.
        /// </summary>
        public int CurrentLanguage
        {
            get
            {
                int language = PlayerPrefs.GetInt("Language");
                if (language < 1 || language > 3) language = defaultLanguage;
                return language;
            }
        }

        /// <summary>
        /// Language part of bundle names.
        /// </summary>
        public string LangPrefix
        {
            get
            {
                if (CurrentLanguage == 1) return "Rus";
                if (CurrentLanguage == 3) return "Chi";
                return "Eng";
            }
        }

        #endregion

        #region Mood and relation level

        /// <summary>
        /// The girl's mood, 0..1000, saved per girl.
        /// </summary>
        public float GirlMood
        {
            get
            {
                string key = GirlName + "Mood";
                return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetFloat(key) : startMood;
            }
            set
            {
                float oldMood = GirlMood;
                float newMood = Mathf.Clamp(value, 0f, MaxMood);
                PlayerPrefs.SetFloat(GirlName + "Mood", newMood);

                if (newMood != oldMood)
                {
                    if (OnChangeMood != null) OnChangeMood(newMood);
                    if (newMood > oldMood && OnAddMood != null) OnAddMood(newMood - oldMood);
                }
            }
        }

        public int GirlMoodIndex()
        {
            return GirlMoodIndex((int)GirlMood);
        }

        /// <summary>
        /// Band of the mood: 0..199 gives 0, ..., 800..1000 gives 4.
        /// </summary>
        public int GirlMoodIndex(int mood)
        {
            int index = (int)(mood / (MaxMood / MoodBands));
            return Mathf.Clamp(index, 0, MoodBands - 1);
        }

        /// <summary>
        /// Relation points needed for each level.
        /// </summary>
        public List<int> ScoreForLevel
        {
            get { return scoreForLevel; }
        }

        /// <summary>
        /// The highest level whose points the girl's saved "RelationLevel" has reached; the last
        /// entry of ScoreForLevel only closes the top level.
        /// </summary>
        public int CurrentLevel
        {
            get
            {
                int points = PlayerPrefs.GetInt("RelationLevel" + GirlName);
                int level = 0;
                for (int i = 0; i < scoreForLevel.Count - 1; i++)
                {
                    if (scoreForLevel[i] <= points) level = i;
                }
                return level;
            }
        }

        /// <summary>
        /// The level whose points cap today's gain: one above the level the day started at.
        /// </summary>
        public int TodayMaxLevel
        {
            get
            {
                int todayStart = PlayerPrefs.GetInt("RelationLevelTodayStart" + GirlName);
                return Mathf.Clamp(todayStart + 1, 0, Mathf.Max(0, scoreForLevel.Count - 1));
            }
        }

        public void SendEventChangeRelationLevel(int relationLevel)
        {
            GameAnalytics.NewDesignEvent("RelationLevel " + GirlName, relationLevel);
        }

        #endregion

        /// <summary>
        /// Reads a saved string of whole seconds since 2018-01-01; 0 when absent or not a number.
        /// </summary>
        public int ConvertPlayerPrefs(string key)
        {
            int result;
            if (PlayerPrefs.HasKey(key) && int.TryParse(PlayerPrefs.GetString(key), out result))
            {
                return result;
            }
            return 0;
        }

        private static int SecondsNow
        {
            get { return (int)(DateTime.UtcNow - new DateTime(2018, 1, 1)).TotalSeconds; }
        }

        #region Schedule and rooms

        public int CurrentRegime
        {
            get { return currentRegime; }
        }

        /// <summary>
        /// The room the current regime sends the girl to next (after now, else tomorrow's first).
        /// </summary>
        public string NextRoom()
        {
            float hours;
            GirlRegime next = FindNextRegime(out hours);
            return next != null ? next.RoomName : string.Empty;
        }

        /// <summary>
        /// Seconds until the girl moves to NextRoom.
        /// </summary>
        public float TimeToNextRoom
        {
            get
            {
                float hours;
                FindNextRegime(out hours);
                return hours * 3600f;
            }
        }

        private GirlRegime FindNextRegime(out float hours)
        {
            hours = 0;
            GirlRegime[] girlsRegimes = regimes[currentRegime].regimes[Convert.ToInt32(GirlName)].girlsRegimes;

            float now = DateTime.Now.Hour + DateTime.Now.Minute / 60f + DateTime.Now.Second / 3600f;
            GirlRegime today = null;
            GirlRegime tomorrow = null;
            foreach (var regime in girlsRegimes)
            {
                if (regime.Hour > now && (today == null || regime.Hour < today.Hour)) today = regime;
                if (tomorrow == null || regime.Hour < tomorrow.Hour) tomorrow = regime;
            }

            if (today != null)
            {
                hours = today.Hour - now;
                return today;
            }
            if (tomorrow != null)
            {
                hours = tomorrow.Hour + 24f - now;
            }
            return tomorrow;
        }

        /// <summary>
        /// Regime entry of the opened room, -1 when none is open.
        /// </summary>
        public int OpenedRoomInRegime { get; set; } = -1;

        public int OpenedRoomInScroll { get; set; }
        public int OpenedRoomZonaNumber { get; set; }
        public int ChibRoomInScroll { get; set; }

        /// <summary>
        /// The opened room; until one is opened in this run, the saved "SelectedRoom".
        /// </summary>
        public string FolderName
        {
            get { return folderName != null ? folderName : PlayerPrefs.GetString("SelectedRoom"); }
        }

        /// <summary>
        /// A visit bought for this girl is still running.
        /// </summary>
        public bool IsVisitHasBought
        {
            get { return ConvertPlayerPrefs(GirlName + "VisitTimeOut") > SecondsNow; }
        }

        /// <summary>
        /// The room has a price for this girl, so it has to be unlocked; the saved unlock key is
        /// checked by the room buttons.
        /// </summary>
        public bool IsRoomLocked(string roomName)
        {
            int girl = Convert.ToInt32(GirlName);
            foreach (var room in roomPropetries)
            {
                if (room.RoomName == roomName)
                {
                    return room.Price[girl] > 0 || room.PriceInDiamonds[girl] > 0 || room.RelationLevel[girl] > 0;
                }
            }
            return false;
        }

        /// <summary>
        /// Opens the room and shows its bundle; the room view itself is switched by the caller.
        /// </summary>
        public void LoadRoom(string roomName)
        {
            folderName = roomName;
            PlayerPrefs.SetString("SelectedRoom", roomName);

            FindObjectOfType<LoadBundle>().ShowWindow(roomName.ToLower(), false);
        }

        #endregion

        #region Sound

        public float VolumeMusic
        {
            set { music.volume = value; }
        }

        public float SoundVolume
        {
            set
            {
                foreach (var sound in sounds)
                {
                    sound.volume = value;
                }
            }
        }

        #endregion

        #region Weather

        public int SunRiseHour { get; set; } = 7;
        public int SunSetHour { get; set; } = 20;
        public string City { get; set; } = string.Empty;
        public string CurrentWeatherDescription { get; set; } = string.Empty;
        public string WeatherPath { get; set; } = "Clear";

        #endregion

        #region Boosters

        /// <summary>
        /// Seconds left of the gold booster.
        /// </summary>
        public int BoosterGoldTime
        {
            get { return Mathf.Max(0, ConvertPlayerPrefs("BoosterGold") - SecondsNow); }
        }

        /// <summary>
        /// Seconds left of the mood booster.
        /// </summary>
        public int BoosterMoodTime
        {
            get { return Mathf.Max(0, ConvertPlayerPrefs("BoosterMood") - SecondsNow); }
        }

        #endregion

        #region Needs

        private void UpdateConsumption()
        {
            int food = Consumption("ConsumptionFood", foodPerHour, OnConsumptionFood != null);
            if (food > 0) OnConsumptionFood(food);

            int cosmetic = Consumption("ConsumptionCosmetic", cosmeticPerHour, OnConsumptionCosmetic != null);
            if (cosmetic > 0) OnConsumptionCosmetic(cosmetic);

            int shampoo = Consumption("ConsumptionShampoo", shampooPerHour, OnConsumptionShampoo != null);
            if (shampoo > 0) OnConsumptionShampoo(shampoo);
        }

        /// <summary>
        /// Whole units of a need used up since its saved time (per girl); the time moves on only by
        /// what was used, so the remainder is kept. Nothing is taken while no bar listens.
        /// </summary>
        private int Consumption(string name, float perHour, bool listened)
        {
            string key = GirlName + name;
            int now = SecondsNow;
            if (!PlayerPrefs.HasKey(key))
            {
                PlayerPrefs.SetString(key, now.ToString());
                return 0;
            }
            if (!listened) return 0;

            int last = ConvertPlayerPrefs(key);
            int amount = Mathf.FloorToInt((now - last) / 3600f * perHour);
            if (amount < 1) return 0;

            // A bar holds 100 at most, so a longer absence empties it.
            if (amount >= 100)
            {
                PlayerPrefs.SetString(key, now.ToString());
                return 100;
            }
            PlayerPrefs.SetString(key, (last + (int)(amount / perHour * 3600f)).ToString());
            return amount;
        }

        #endregion
    }
}
