/*
 * Checks the saved state GameController keeps and the views that read it. This covers the relation
 * level and its daily cap in Mood, the per-girl mood with its range and events, and need bars that
 * drain by the hours since the last consumption. It also covers saved timestamps, the next room
 * from the daily regimes, and the love, coin and diamond pools reached through ControllerSaveLove.
 * Each test writes PlayerPrefs first and only then builds the controller and views, so their
 * start-up reads the prepared keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class StateTests : GameTest
    {
        /// <summary>
        /// Captured by MoodMeter so the asserts can read the mood views directly instead of finding
        /// them by name.
        /// </summary>
        private Text level, popup;
        private Animator heart;
        private Image relation;
        private GameObject info, dayLimit, aboutLevels;

        // Now in the saved format: whole seconds since 2018-01-01 UTC.
        private static int SecondsNow => (int)(DateTime.UtcNow - new DateTime(2018, 1, 1)).TotalSeconds;

        /// <summary>
        /// Sets the given GameController fields and adds Configurator and RegimeConfigurator to the
        /// same object, so all three components are present when it activates.
        /// </summary>
        private static GameController Controller(params object[] fields)
        {
            GameObject go = Make("GameController");
            GameController game = Add<GameController>(go, fields);
            go.AddComponent<Configurator>();
            go.AddComponent<RegimeConfigurator>();
            go.SetActive(true);
            return game;
        }

        private static Purchaser Shop()
        {
            GameObject go = Make("Purchaser");
            // Only the diamond indicator is wired; it is read back as the Diamonds text.
            Purchaser shop = Add<Purchaser>(go, "diamondIndicator", Part<Text>("Diamonds"));
            go.SetActive(true);
            return shop;
        }

        /// <summary>
        /// info, dayLimit and aboutLevels come from Make and so start inactive; the asserts use
        /// activeSelf to see which windows Mood opened.
        /// </summary>
        private void MoodMeter()
        {
            popup = Part<Text>("MoodPopup");
            GameObject effect = new GameObject("Effect");
            effect.AddComponent<AudioSource>();
            GameObject go = Make("Mood");
            Add<Mood>(go, "addMoodTextAnimator", popup.gameObject.AddComponent<Animator>(), "heartAnimator", heart = Part<Animator>("Heart"),
                "relationLevelText", level = Part<Text>("Level"), "windowInfo", info = Make("Info"), "windowDayLimit", dayLimit = Make("DayLimit"),
                "relation", relation = Part<Image>("Relation"), "effect", effect.AddComponent<ParticleSystem>(), "textAboutLevels", aboutLevels = Make("About"));
            go.SetActive(true);
        }

        private static WishIndicator Bar(string key, Purchaser shop)
        {
            GameObject go = Make(key);
            // The key names the saved value, and the bar's parts are named key + Bar, Add, Anim
            // and Zero so the tests can find them.
            WishIndicator bar = Add<WishIndicator>(go, "key", key, "purchaser", shop, "filled", Part<Image>(key + "Bar"),
                "addText", Part<Text>(key + "Add"), "addTextAnimator", Part<Animator>(key + "Anim"), "zeroIndicator", Make(key + "Zero"));
            go.SetActive(true);
            return bar;
        }

        private static Image Fill(string key) => GameObject.Find(key + "Bar").GetComponent<Image>();

        private static string Shown(string name) => GameObject.Find(name).GetComponent<Text>().text;

        [Fact]
        public void MoodGainsRaiseTheLevelUpToTodaysCapAndADiamondBuysAContinue()
        {
            // Yesterday's gain stopped at that day's cap, 200 points.
            PlayerPrefs.SetInt("RelationLevel0", 200);
            // Together with the level of 200 these keys set up the earlier day's state; the first
            // gain below is then treated as a new day.
            PlayerPrefs.SetInt("RelationLevelTodayStart0", 1);
            PlayerPrefs.SetInt("RelationLevelDay0", 0);
            PlayerPrefs.SetInt("Diamond", 1);
            // Thresholds per level: 200 points is level 2 and 300 is level 3.
            GameController game = Controller("scoreForLevel", new List<int> { 0, 100, 200, 300, 400, 500 });
            Shop();
            MoodMeter();
            Run(0.1f);
            Assert.Equal("2", level.text);

            // A new day: the cap moves to the next level.
            game.GirlMood += 150;
            Assert.Equal("+150", popup.text);
            // 0.65 matches the mood of 650 that PressShowMood shows, taken as a share of 1000.
            Assert.Equal(0.65f, heart.GetFloat("color_blend"), 3);
            // Only 100 of the 150 count: 200 + 150 is cut to the new day's cap of 300.
            Assert.Equal(300, PlayerPrefs.GetInt("RelationLevel0"));
            Assert.Equal("3", level.text);
            // Reaching the cap opens Info together with DayLimit, and Info closes itself within
            // the 3.1 s run.
            Assert.True(info.activeSelf && dayLimit.activeSelf);
            Assert.False(aboutLevels.activeSelf);
            Run(3.1f);
            Assert.False(info.activeSelf);
            Tap("Mood", "PressShowMood");
            Assert.Equal("650", popup.text);

            Tap("Mood", "PressBuyContinue");
            // One diamond is spent to lift the cap by one level.
            Assert.Equal("0", Shown("Diamonds"));
            game.GirlMood += 50;
            // 300 + 50 = 350, halfway from the level-3 threshold of 300 to the level-4 threshold
            // of 400, so the fill is 0.5.
            Assert.Equal(0.5f, relation.fillAmount, 3);
            Tap("Mood", "PressShowWindowInfo");
            Assert.True(info.activeSelf && aboutLevels.activeSelf);
            Assert.False(dayLimit.activeSelf);

            // Without a diamond the cap stays at 400.
            Tap("Mood", "PressBuyContinue");
            game.GirlMood += 200;
            // 350 + 200 stops at the cap of 400.
            Assert.Equal(400, PlayerPrefs.GetInt("RelationLevel0"));
            Assert.Equal("4", level.text);
            Assert.True(dayLimit.activeSelf);
            // Only the paid continue sent the design event; the second press, made without a
            // diamond, sent none.
            Assert.Single(GameAnalytics.DesignEvents, e => e.EventName == "BuyContinueRelationLevel");
        }

        [Theory]
        [InlineData(0, "0", 0.01f)]
        [InlineData(100, "1", 0f)]
        [InlineData(250, "2", 0.5f)]
        [InlineData(400, "3", 1f)]
        public void LevelAndFillFollowTheSavedPoints(int points, string shown, float fill)
        {
            // The fill is the share between this level's threshold and the next: 250 gives (250 −
            // 200) / (300 − 200) = 0.5. Zero points still shows 0.01, and 400, the last threshold,
            // shows a full bar at level 3.
            PlayerPrefs.SetInt("RelationLevel0", points);
            Controller("scoreForLevel", new List<int> { 0, 100, 200, 300, 400 });
            MoodMeter();
            Assert.Equal(shown, level.text);
            Assert.Equal(fill, relation.fillAmount, 3);
        }

        [Fact]
        public void MoodIsKeptPerGirlWithinZeroToThousandAndOnlyARiseRaisesOnAddMood()
        {
            // GirlName 1 makes the mood key 1Mood, and the 0Mood key is never written.
            PlayerPrefs.SetString("GirlName", "1");
            GameController game = Controller("startMood", 500f);
            List<float> changes = new List<float>(), adds = new List<float>();
            game.OnChangeMood += changes.Add;
            game.OnAddMood += adds.Add;

            // 1200 is cut to 1000.
            game.GirlMood = 1200;
            Assert.Equal(4, game.GirlMoodIndex());
            game.GirlMood = 1000;
            game.GirlMood = -5;
            Assert.Equal(0, game.GirlMoodIndex());
            // Setting 1000 a second time is no change, so OnChangeMood fires only twice: 1000,
            // then 0 for −5.
            Assert.Equal(new[] { 1000f, 0f }, changes);
            // OnAddMood sees only the rise: 1000 − 500 from the start mood of 500.
            Assert.Equal(new[] { 500f }, adds);
            Assert.Equal(0f, PlayerPrefs.GetFloat("1Mood", -1f));
            Assert.False(PlayerPrefs.HasKey("0Mood"));
            // The index steps at 200 and 800: 199 gives 0, 200 gives 1, 799 gives 3 and 800 gives
            // 4.
            Assert.Equal(new[] { 0, 1, 3, 4 }, new[] { 199, 200, 799, 800 }.Select(game.GirlMoodIndex));
        }

        [Fact]
        public void NeedBarsFallWithTheTimeSinceTheLastConsumptionAndAreBoughtBack()
        {
            // Values are saved per girl, here girl 0, under that index followed by the bar key.
            PlayerPrefs.SetFloat("0food", 50);
            PlayerPrefs.SetFloat("0cosmetic", 80);
            PlayerPrefs.SetFloat("0shampoo", 60);
            // Five hours at a foodPerHour of 4 take 20: 50 − 20 = 30, giving a fill of 0.3, an add
            // text of −20, and a yellow bar.
            PlayerPrefs.SetString("0ConsumptionFood", (SecondsNow - 5 * 3600).ToString());
            // 200 hours × 2 = 400, which drains the cosmetic value of 80 to 0; the bar turns red
            // and the zero marker shows.
            PlayerPrefs.SetString("0ConsumptionCosmetic", (SecondsNow - 200 * 3600).ToString());
            Controller("foodPerHour", 4f, "cosmeticPerHour", 2f, "shampooPerHour", 2f);
            Purchaser shop = Shop();
            WishIndicator food = Bar("food", shop), cosmetic = Bar("cosmetic", shop);
            Bar("shampoo", shop);
            Run(0.1f);

            Assert.Equal(0.3f, Fill("food").fillAmount, 3);
            Assert.Equal("-20", Shown("foodAdd"));
            Assert.Equal(Color.yellow, Fill("food").color);
            Assert.Equal(0f, Fill("cosmetic").fillAmount);
            Assert.Equal(Color.red, Fill("cosmetic").color);
            Assert.NotNull(GameObject.Find("cosmeticZero"));
            // No saved time yet: counting starts now.
            Assert.Equal(0.6f, Fill("shampoo").fillAmount, 3);
            Assert.InRange(int.Parse(PlayerPrefs.GetString("0ConsumptionShampoo")), SecondsNow - 5, SecondsNow);

            // The used time is spent: the next check takes nothing.
            Run(12f);
            Assert.Equal(0.3f, Fill("food").fillAmount, 3);

            food.Buy(20);
            // 30 + 20 = 50 is saved, and the 20 shows as +200.
            Assert.Equal(50f, PlayerPrefs.GetFloat("0food"));
            Assert.Equal("+200", Shown("foodAdd"));
            Assert.True(shop.NecessaryThanks);
            // 30 added to 0 gives a fill of 0.3 and hides the zero marker again.
            cosmetic.AddValue(30);
            Assert.Equal(0.3f, Fill("cosmetic").fillAmount, 3);
            Assert.Null(GameObject.Find("cosmeticZero"));
        }

        [Fact]
        public void SavedSecondsReadBackAndAMissingOrBrokenKeyReadsZero()
        {
            GameController game = Controller();
            PlayerPrefs.SetString("Saved", "12345");
            PlayerPrefs.SetString("Broken", "12a");
            Assert.Equal(12345, game.ConvertPlayerPrefs("Saved"));
            // A value that does not parse reads 0, just like a missing key.
            Assert.Equal(0, game.ConvertPlayerPrefs("Broken"));
            Assert.Equal(0, game.ConvertPlayerPrefs("Missing"));
        }

        [Fact]
        public void NextRoomIsTheNextHourTodayOrAfterTheLastOneTomorrowsFirst()
        {
            DateTime now = DateTime.Now;
            // The hours are fractions of the current local time, so both entries fall earlier
            // today and the next room is the earliest one, tomorrow.
            float hour = now.Hour + now.Minute / 60f + now.Second / 3600f;
            List<GirlRegime> day = new List<GirlRegime>
            {
                new GirlRegime { RoomName = "Late", Hour = hour * 0.5f },
                new GirlRegime { RoomName = "Early", Hour = hour * 0.25f }
            };
            GirlsRegime girl = new GirlsRegime { girlsRegimes = day.ToArray() };
            GameController game = Controller("regimes", new[] { new Regimes(), new Regimes { regimes = new[] { girl } } });

            Assert.Equal("Early", game.NextRoom());
            // Measured in seconds to midnight and on to Early's hour. At 12:00, Early is at 3:00,
            // so the wait is (3 + 24 − 12) × 3600 = 54000 s; the 10 s slack allows for time
            // passing.
            Assert.InRange(game.TimeToNextRoom, (hour * 0.25f + 24 - hour) * 3600 - 10, (hour * 0.25f + 24 - hour) * 3600 + 1);

            // An entry halfway to midnight still lies ahead today, so it wins: at 12:00 it falls
            // at 18:00, 6 hours away.
            day.Add(new GirlRegime { RoomName = "Evening", Hour = (hour + 24) / 2 });
            girl.girlsRegimes = day.ToArray();
            Assert.Equal("Evening", game.NextRoom());
            Assert.InRange(game.TimeToNextRoom, (24 - hour) / 2 * 3600 - 10, (24 - hour) / 2 * 3600 + 1);
        }

        [Fact]
        public void LovePoolAddsUpAndCoinsAndDiamondsReachThePurchasersSavings()
        {
            Purchaser shop = Shop();
            PlayerPrefs.SetInt("AddLove", 5);
            ControllerSaveLove.AddLove(10);
            // 5 saved + 10 added = 15.
            Assert.Equal(15, ControllerSaveLove.GetLove());

            shop.Gold = 100;
            ControllerSaveLove.AddCoins(50);
            ControllerSaveLove.Diamond = 3;
            // 100 + 50 = 150 coins, and both the coins and the diamonds reach the purchaser's
            // counts.
            Assert.Equal(150, shop.Gold);
            Assert.Equal(3, shop.Diamond);
            Assert.Equal(150, (PlayerPrefs.GetInt("CurrentPlaceId") - 1961) / 14);
            Assert.DoesNotContain(Engine.Logs, l => l.Contains("disagree"));
        }
    }
}
