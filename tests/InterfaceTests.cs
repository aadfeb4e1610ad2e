/*
 * Tests for the interface scripts: girl selection, localized tables, push notification scheduling,
 * volume, scrolling, panel helpers and device helpers. Active builds each component, sets its
 * fields by name and only then activates the object, so start-up code sees those fields. Push
 * tests read the in-memory notification manager, whose state the tests expect to begin empty.
 * Their results depend on the local clock, both through DayHours and the regime hour.
 */
using System;
using System.Linq;
using Core;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UTNotifications;
using Xunit;

namespace Tests
{
    public class InterfaceTests : GameTest
    {
        /// <summary>
        /// fields alternates field names and values, which are set before the object is activated.
        /// </summary>
        private static T Active<T>(string name, params object[] fields) where T : Component
        {
            GameObject go = Make(name);
            T component = Add<T>(go, fields);
            go.SetActive(true);
            return component;
        }

        [Fact]
        public void ChosenGirlShowsHerProfileAndHerRoomsStartWithHerHeroOnly()
        {
            // Each line is id;Rus;Eng;Chi, with 14 lines covering 7 per girl.
            WriteTable("Interface", Enumerable.Range(1, 14).Select(i => i + ";Line " + i + " Rus;Line " + i + " Eng;Line " + i + " Chi").ToArray());
            Active<GameController>("GameController");
            Active<InterfaceLocalization>("Interface");
            string[] fields = { "CharacterText", "MainInfoText", "HeightIndicator", "WeightIndicator", "BustIndicator", "BodyIndicator", "HobbyIndicator" };
            Text[] texts = fields.Select(f => { Text t = Part<Text>(f); t.gameObject.AddComponent<LocalizedText>(); return t; }).ToArray();
            Image[] portraits = { Part<Image>("Portrait0"), Part<Image>("Portrait1") };
            GirlProretries[] girls = Enumerable.Range(0, 2).Select(g => new GirlProretries { CharactertLine = 7 * g + 1, MainInfotLine = 7 * g + 2, HeightLine = 7 * g + 3, WeightLine = 7 * g + 4, BustLine = 7 * g + 5, BodyLine = 7 * g + 6, HobbyLine = 7 * g + 7 }).ToArray();
            GameObject menu = Make("SelectGirl");
            SelectGirlMenu select = Add<SelectGirlMenu>(menu, "girlPortraits", portraits, "girlProretries", girls);
            for (int i = 0; i < fields.Length; i++)
                Inspector.Set(select, fields[i], texts[i]);
            GameObject window = new GameObject("Window");
            Active<ButtonBackToLogScreen>("Back", "selectGirl", select, "thisWindow", window);
            Active<ButtonStartRoom>("Start");

            Tap("Back", "OnPress");
            Assert.True(menu.activeSelf);
            Assert.False(window.activeSelf);

            // Selecting girl 1 must fill every text from her lines and show only her portrait.
            menu.SendMessage("UpdateGirlInfo", 1);
            for (int i = 0; i < texts.Length; i++)
                Assert.Equal("Line " + (8 + i) + " Eng", texts[i].text);
            Assert.True(portraits[1].gameObject.activeSelf);
            Assert.False(portraits[0].gameObject.activeSelf);

            // Starting must load the rooms scene and save the girl's name. Only the hero whose
            // girlName matches that name may stay after a frame.
            Tap("Start", "OnPress");
            Assert.Equal(new[] { "2_Rooms" }, SceneManager.LoadedScenes);
            Assert.Equal("1", PlayerPrefs.GetString("GirlName"));
            Active<ActivatorForHero>("Hero0", "girlName", "0");
            Active<ActivatorForHero>("Hero1", "girlName", "1");
            Engine.Frame();
            Assert.Null(GameObject.Find("Hero0"));
            Assert.NotNull(GameObject.Find("Hero1"));
        }

        [Fact]
        public void GirlLinesAreReadFromTheTableOfHerRoomLanguageAndNumber()
        {
            PlayerPrefs.SetString("SelectedRoom", "Room1");
            // Table names are "0", then the room, the language and the number, as in 0Room1Eng3.
            WriteTable("0Room1Eng3", "Line 1", "Line 2");
            WriteTable("0VisitEng1", "Line 1 Visit");
            Active<GameController>("GameController");
            QuestionAndAnswersCsv qa = Active<QuestionAndAnswersCsv>("QA");

            qa.LoadQaCsv(3);
            Assert.Equal("Line 2", qa.GetWords(2));
            // Asking for a line past the table's end is expected to give "0".
            Assert.Equal("0", qa.GetWords(3));
            // LoadThisCsv puts its name in the room's place, giving 0VisitEng1.
            qa.LoadThisCsv("Visit", 1);
            Assert.Equal("Line 1 Visit", qa.GetWords(1));
        }

        [Theory]
        [InlineData(1, "Rus")]
        [InlineData(3, "Chi")]
        [InlineData(9, "Eng")]
        public void SavedLanguagePicksTheTableAndAnUnknownOneFallsBackToTheDefault(int language, string suffix)
        {
            PlayerPrefs.SetInt("Language", language);
            // Language 1 picks the Rus tables and 3 picks Chi. The unknown 9 falls back to Eng, in
            // both the room table and the Interface table's columns.
            WriteTable("0Room1" + suffix + "1", "Line 1 " + suffix);
            WriteTable("Interface", "1;Line 1 Rus;Line 1 Eng;Line 1 Chi");
            PlayerPrefs.SetString("SelectedRoom", "Room1");
            Active<GameController>("GameController");
            QuestionAndAnswersCsv qa = Active<QuestionAndAnswersCsv>("QA");
            InterfaceLocalization table = Active<InterfaceLocalization>("Interface");

            qa.LoadQaCsv(1);
            Assert.Equal("Line 1 " + suffix, qa.GetWords(1));
            Assert.Equal("Line 1 " + suffix, table.GetWords(1));
        }

        // The girl "1" moves to Room2, the second of the rooms, the given number of hours from now.
        private PushNotificator Notificator(double hoursFromNow)
        {
            // Each of the 135 lines has a {0} slot that the saved user name fills, giving for
            // example "Eng 90 Player".
            WriteTable("PushUps", Enumerable.Range(1, 135).Select(i => i + ";Rus " + i + " {0};Eng " + i + " {0};Chi " + i + " {0}").ToArray());
            PlayerPrefs.SetString("UserName", "Player");
            PlayerPrefs.SetString("GirlName", "1");
            // The hour wraps past midnight: 23.5 plus 3 hours gives 2.5.
            GirlRegime[] day = { new GirlRegime { Hour = (float)((DateTime.Now.TimeOfDay.TotalHours + hoursFromNow) % 24), RoomName = "Room2" } };
            // The regime for girl "1" sits at index 1 of the inner array, in the second Regimes
            // entry.
            Regimes[] regimes = { new Regimes(), new Regimes { regimes = new[] { new GirlsRegime(), new GirlsRegime { girlsRegimes = day } } } };
            Active<GameController>("GameController", "regimes", regimes);
            return Active<PushNotificator>("Push", "roomNames", new[] { "Room1", "Room2" });
        }

        private static bool DayHours()
        {
            int hour = DateTime.Now.Hour;
            // Local hours 9 to 21 inclusive, the only hours in which the tests expect pushes to be
            // scheduled.
            return hour >= 9 && hour < 22;
        }

        private static void AssertPush(int id, int firstLine, int lastLine, int minSeconds, int maxSeconds)
        {
            ScheduledNotification push = Manager.Instance.Find(id);
            Assert.Equal("Una", push.Title);
            Assert.Equal("una", push.Profile);
            // The second word of the text is the table line number.
            int line = int.Parse(push.Text.Split(' ')[1]);
            Assert.InRange(line, firstLine, lastLine);
            Assert.Equal("Eng " + line + " Player", push.Text);
            Assert.InRange(push.Seconds, minSeconds, maxSeconds);
        }

        [Fact]
        public void NotificationsAreScheduledAfter20SecondsThenEvery25InTheDayHoursOnly()
        {
            Notificator(3);
            // A second PushNotificator must be gone after one frame, so only one cycle runs.
            Active<PushNotificator>("Push2");
            Engine.Frame();
            Assert.Single(UnityEngine.Object.FindObjectsOfType<PushNotificator>());
            Run(19.8f);
            Assert.Empty(Manager.Instance.Scheduled);
            Run(0.3f);
            if (!DayHours())
            {
                Assert.Empty(Manager.Instance.Scheduled);
                return;
            }
            // Three pushes are expected at 20 s. Id 1 uses a line from 90 to 119 and fires in 7200
            // s. Id 2 announces the room move up to a minute before it, at 3 h = 10800 s. Id 3
            // uses a line from 121 to 134 and fires in 85500 s.
            AssertPush(1, 90, 119, 7200, 7200);
            AssertPush(2, 9, 16, 3 * 3600 - 60, 3 * 3600);
            AssertPush(3, 121, 134, 85500, 85500);
            // Cancelling id 1 from outside must be undone by the next cycle 25 s later.
            Manager.Instance.CancelNotification(1);
            Run(25f);
            Assert.NotNull(Manager.Instance.Find(1));
        }

        [Fact]
        public void NoRoomMessageWhenTheGirlMovesWithinAMinute()
        {
            // The girl moves 30 s from now, which is inside the minute before a move. So no room
            // push, id 2, is expected, leaving two pushes.
            Notificator(30 / 3600.0);
            Run(20.1f);
            Assert.Null(Manager.Instance.Find(2));
            Assert.Equal(DayHours() ? 2 : 0, Manager.Instance.Scheduled.Count);
        }

        [Fact]
        public void NothingIsScheduledWhileAPurchaseIsOpenAndTheCycleRestartsAfterIt()
        {
            PushNotificator push = Notificator(3);
            Run(20.1f);
            // Starting a purchase is expected to cancel the pushes already scheduled and hold new
            // ones for as long as it lasts.
            push.OnStartTryPurchase();
            Assert.Empty(Manager.Instance.Scheduled);
            Run(30f);
            Assert.Empty(Manager.Instance.Scheduled);
            push.OnEndTryPurchase();
            // After the purchase ends the 25 s wait starts over, so 24.9 s gives nothing and 25.1
            // s gives the three pushes.
            Run(24.9f);
            Assert.Empty(Manager.Instance.Scheduled);
            Run(0.2f);
            Assert.Equal(DayHours() ? 3 : 0, Manager.Instance.Scheduled.Count);
        }

        [Fact]
        public void VolumeSlidersSetAndSaveMusicAndSoundVolume()
        {
            PlayerPrefs.SetFloat("MusicVolume", 0.5f);
            PlayerPrefs.SetFloat("SoundVolume", 0.3f);
            AudioSource music = Part<AudioSource>("Music");
            AudioSource[] sounds = { Part<AudioSource>("Sound1"), Part<AudioSource>("Sound2") };
            Active<GameController>("GameController", "music", music, "sounds", sounds);
            Slider musicSlider = Part<Slider>("MusicSlider");
            Slider soundSlider = Part<Slider>("SoundSlider");
            Active<Volume>("Volume", "musicSlider", musicSlider, "soundSlider", soundSlider);
            Engine.Frame();
            Assert.Equal(0.5f, musicSlider.value);
            // Music plays at a fifth of the saved volume: 0.5 gives 0.1 and 1 gives 0.2. Sounds
            // use the saved value as is.
            Assert.Equal(0.1f, music.volume, 4);
            Assert.All(sounds, s => Assert.Equal(0.3f, s.volume));

            musicSlider.value = 1f;
            Tap("Volume", "OnMusicValueChanged");
            soundSlider.value = 0.8f;
            Tap("Volume", "OnSoundValueChanged");
            Assert.Equal(0.2f, music.volume, 4);
            Assert.All(sounds, s => Assert.Equal(0.8f, s.volume));
            Assert.Equal(1f, PlayerPrefs.GetFloat("MusicVolume"));
            Assert.Equal(0.8f, PlayerPrefs.GetFloat("SoundVolume"));
        }

        [Fact]
        public void ScrollButtonsMoveTheScrollbarWhileHeldAndHideAtItsEnds()
        {
            Scrollbar list = Part<Scrollbar>("List");
            list.gameObject.AddComponent<MoveButtonsScrollbar>();
            Scrollbar rooms = Part<Scrollbar>("Rooms");
            Active<ButtonSetScrollValue>("RoomsRight", "scrollbar", rooms, "speed", 0.5f);
            Scrollbar bar = Part<Scrollbar>("Bar");
            bar.value = 0.5f;
            ButtonScrollMove left = Active<ButtonScrollMove>("Left", "scrollbar", bar, "speed", -1f);
            ButtonScrollMove right = Active<ButtonScrollMove>("Right", "scrollbar", bar, "speed", 1f, "otherButton", left);
            Inspector.Set(left, "otherButton", right);
            Engine.Frame();
            // MoveButtonsScrollbar sets its scrollbar to 1 once it starts.
            Assert.Equal(1f, list.value);

            // At speed 0.5, holding for 1 s moves the rooms scrollbar from 0 to 0.5. After release
            // it stays there.
            Tap("RoomsRight", "PressDown");
            Run(1f);
            Assert.Equal(0.5f, rooms.value, 2);
            Tap("RoomsRight", "PressUp");
            Run(1f);
            Assert.Equal(0.5f, rooms.value, 2);

            // From 0.5 at speed 1, 0.6 s would pass 1. The value stops at 1 and the right button
            // hides.
            Tap("Right", "OnPressDown");
            Run(0.6f);
            Assert.Equal(1f, bar.value);
            Assert.False(right.gameObject.activeSelf);
            // At speed -1, 1.2 s takes the bar from 1 down to 0. The left button hides and the
            // right one shows again.
            Tap("Left", "OnPressDown");
            Run(1.2f);
            Assert.Equal(0f, bar.value);
            Assert.False(left.gameObject.activeSelf);
            Assert.True(right.gameObject.activeSelf);
        }

        [Fact]
        public void PanelHelpersShowHideAndAnimate()
        {
            Animator panel = Part<Animator>("Panel");
            GameObject next = Make("Next");
            Active<MovePanel>("MovePanel", "panelAnimator", panel, "nextPanel", next);
            GameObject a = new GameObject("A");
            GameObject b = new GameObject("B");
            Active<DeactivateOnPress>("Close", "deactiveObjects", new[] { a }, "state", false);
            Active<DeactivateOnStart>("Hider", "deactiveObjects", new[] { b });
            GameObject other = Make("Other");
            Active<EnableOtherObject>("Enabler", "other", other);
            GameObject dress = Make("Dress");
            dress.AddComponent<Animator>();
            Blackjack.Set set = dress.AddComponent<Blackjack.Set>();
            set.State = 2;
            dress.SetActive(true);

            // EnableOtherObject must activate its target as soon as it starts.
            Assert.True(other.activeSelf);
            Tap("MovePanel", "OnPress");
            Assert.Equal(new[] { "Move" }, panel.FiredTriggers);
            Assert.True(next.activeSelf);
            Tap("Close", "OnPress");
            Assert.False(a.activeSelf);
            // DeactivateOnStart hides its objects within 0.12 s.
            Run(0.12f);
            Assert.False(b.activeSelf);
            Assert.Equal(2, dress.GetComponent<Animator>().GetInteger("wear_int"));
            // Set.State is copied into the animator's wear_int integer each frame, not only at
            // start.
            set.State = 3;
            Engine.Frame();
            Assert.Equal(3, dress.GetComponent<Animator>().GetInteger("wear_int"));
        }

        [Fact]
        public void DeviceHelpersOpenTheAddressFitTheScreenKeepItAwakeAndStartAttribution()
        {
            // For a 1000 x 1430 screen, the 500-wide frame is expected to grow to 942 with its
            // height kept. The text gets 912, 30 less, and the scaled transform gets 0.942.
            Screen.width = 1000;
            Screen.height = 1430;
            RectTransform frame = new GameObject("Frame").AddComponent<RectTransform>();
            frame.sizeDelta = new Vector2(500, 80);
            RectTransform text = new GameObject("FrameText").AddComponent<RectTransform>();
            Transform scaled = new GameObject("Scaled").transform;
            Active<TextScaler>("Scaler", "scaleObject", scaled, "scaleRectTransforms", new[] { frame }, "scaleTextRectTransforms", new[] { text });
            Active<ButtonOpenURL>("Link", "url", "https://example.org/page");
            Active<SleepModeController>("Sleep");
            Active<AppsFlyerController>("Attribution");
            Engine.Frame();
            Tap("Link", "Press");

            Assert.Equal(new[] { "https://example.org/page" }, Application.OpenedUrls);
            Assert.Equal(942f, frame.sizeDelta.x, 1);
            Assert.Equal(80f, frame.sizeDelta.y);
            Assert.Equal(912f, text.sizeDelta.x, 1);
            Assert.Equal(0.942f, scaled.localScale.x, 3);
            Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
            Assert.True(AppsFlyer.Initialized);
            Assert.Equal("AppsFlyerTrackerCallbacks", AppsFlyer.CallbackObjectName);
        }
    }
}
