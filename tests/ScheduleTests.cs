/*
 * Tests the schedule screen: zone labels, each room button's time, chibi, keyhole and price,
 * opening rooms, unlocking, buying visits, and booking and running dates. Hours holds the slot
 * boundaries, so room i of Rooms runs from Hours[i] to Hours[i + 1]. Slot, OtherRoom and Zone read
 * the local clock, and every expectation that depends on time is derived from Now. Scene builds
 * the main scene and runs an optional hook before the first frame, so a test can change the
 * configuration before it is shown. Under and ButtonPart find nested objects by name, Shown reads
 * Text, and Seconds parses timer text.
 */
using System;
using System.IO;
using System.Linq;
using Core;
using Example;
using GameVanilla.Game.Common;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ScheduleTests : GameTest
    {
        private static readonly string[] Rooms = MainScene.RoomNames;
        private static readonly float[] Hours = { 0f, 7f, 8.5f, 12f, 15f, 18f, 21f, 24f };

        private static float Now => (float)DateTime.Now.TimeOfDay.TotalHours;

        private static int SecondsNow => (int)(DateTime.UtcNow - new DateTime(2018, 1, 1)).TotalSeconds;

        // Her room by the schedule, and an open room whose slot is not now.
        private static int Slot() => Array.FindLastIndex(Hours, h => h <= Now);

        /// <summary>
        /// Room 2, or room 5 when room 2 is her slot now.
        /// </summary>
        private static int OtherRoom() => new[] { 2, 5 }.First(i => i != Slot());

        /// <summary>
        /// Four bands of the day: before 7, 7 to 12, 12 to 18 and from 18. For example, 8.5 gives
        /// 1.
        /// </summary>
        private static int Zone(float hour) => hour < 7 ? 0 : hour < 12 ? 1 : hour < 18 ? 2 : 3;

        private MainSceneParts Scene(Action<MainSceneParts> before = null)
        {
            string bundles = Path.Combine(StreamingAssets, "Bundles");
            MainScene.WriteBundles(bundles);
            PlayerPrefs.SetInt("TutorialCompleted", 0);
            MainSceneParts scene = MainScene.Create(bundles);
            // The hook runs after the scene is created but before its first frame.
            before?.Invoke(scene);
            Engine.Frame();
            return scene;
        }

        private static GameObject Under(Transform parent, string name)
        {
            // A depth-first search that checks each child before its descendants and never checks
            // parent itself. It returns null when nothing matches.
            foreach (Transform child in parent)
            {
                GameObject found = child.gameObject.name == name ? child.gameObject : Under(child, name);
                if (found != null) return found;
            }
            return null;
        }

        private static GameObject ButtonPart(string room, string name) => Under(GameObject.Find(room + "(Clone)").transform, name);

        private static string Shown(GameObject go) => go.GetComponent<Text>().text;

        private static string Shown(string name) => Shown(GameObject.Find(name));

        private static bool Shows(string name) => GameObject.Find(name) != null;

        /// <summary>
        /// Folds the colon-separated fields in base 60. For example, "1:02:03" gives (1 × 60 + 2) ×
        /// 60 + 3 = 3723, and "02:03" gives 123.
        /// </summary>
        private static int Seconds(string text) => text.Split(':').Select(int.Parse).Aggregate((t, p) => t * 60 + p);

        [Fact]
        public void TheScheduleShowsZonesRoomsTimesPricesAndTheChibiInHerRoom()
        {
            string here = Rooms[Slot()];
            PlayerPrefs.SetString("SelectedRoom", here);
            // Kitchen listed before Bathroom (sorted by hour), Bedroom renamed to a "?" room, Library at 21.1.
            MainSceneParts scene = Scene(s =>
            {
                // 0.1 h is 6 minutes, so the Library time shows "21:06".
                s.GameController.regimes[1].regimes[0].girlsRegimes[6].Hour = 21.1f;
                // The 7:00 to 12:00 zone's rooms are reversed, yet the buttons still follow hour
                // order.
                Array.Reverse(s.RegimeConfigurator.GirlZones(0).Zones[1].ZonaRooms);
                s.RegimeConfigurator.GirlZones(0).Zones[0].ZonaRooms[0].Name = s.GameController.roomPropetries[0].RoomName =
                    s.GameController.regimes[1].regimes[0].girlsRegimes[0].RoomName = "Changing";
            });

            Assert.Equal(new[] { "0:00 - 7:00", "7:00 - 12:00", "12:00 - 18:00", "18:00 - 0:00" },
                scene.RegimeScroll.icons.Select(label => Shown(Under(label.transform, "ZonaTimeText"))));
            for (int z = 0; z < MainScene.Zones.Length; z++)
                for (int i = 0; i < MainScene.Zones.Length; i++)
                    Assert.Equal(i == z, Under(scene.RegimeScroll.icons[z].transform, MainScene.Zones[i] + "Icon").activeSelf);
            Assert.Equal(new[] { "?", "7:00", "8:30", "12:00", "15:00", "18:00", "21:06" }, Rooms.Select(room => Shown(ButtonPart(room, "Time"))));
            foreach (string room in Rooms)
            {
                // The chibi marks only the SelectedRoom.
                Assert.Equal(room == here, ButtonPart(room, "Chibi").activeSelf);
                Assert.Equal(room == MainScene.LockedRoom, ButtonPart(room, "Keyhole").activeSelf);
                Assert.Equal(room == MainScene.LockedRoom, ButtonPart(room, "PriceCoins").activeSelf);
            }
            Assert.Equal(MainScene.LockedRoomPrice.ToString(), Shown(ButtonPart(MainScene.LockedRoom, "PriceCoinsText")));
            // A higher y means listed earlier: Bathroom, at 8:30, is above Kitchen, at 7:00.
            Assert.True(ButtonPart("Bathroom", "Time").transform.position.y > ButtonPart("Kitchen", "Time").transform.position.y);
            // The slot after 18:00 now ends at the changed Library hour.
            Assert.Equal(21.1f, scene.RegimeScroll.FindTimeOut(18f));
        }

        [Fact]
        public void ARoomButtonOpensTheRoomWithItsSlot()
        {
            MainSceneParts scene = Scene();
            // The tutorial's button opens its room outside the schedule: no countdown.
            GameObject tutorial = Make("TutorialBedroom");
            tutorial.AddComponent<Image>();
            Add<ButtonRoomTutorial>(tutorial, "girlsChibi", new[] { Part<Image>("TutorialChibi") }, "sprites", new[] { new Sprite() },
                "roomName", "Bedroom", "miniGameIcons", new[] { new GameObject("Game") }, "keyhole", new GameObject("Keyhole"));
            tutorial.SetActive(true);
            Tap("TutorialBedroom", "OnPress");
            Assert.True(scene.RoomView.activeSelf);
            Assert.Equal("Bedroom", PlayerPrefs.GetString("SelectedRoom"));
            // "--:--" means no countdown is running.
            Assert.Equal("--:--", scene.TimerText.text);
            RunUntil(() => scene.Weather.childCount > 0);

            Tap("Room", "ShowRegime", true);
            int other = OtherRoom();
            Tap(Rooms[other] + "(Clone)", "OnPress");
            Assert.True(scene.RoomView.activeSelf);
            Assert.Equal(Rooms[other], PlayerPrefs.GetString("SelectedRoom"));
            // The other room's slot bounds come from the Hours table.
            Assert.Equal(Hours[other], PlayerPrefs.GetFloat("TimeIn"));
            Assert.Equal(Hours[other + 1], PlayerPrefs.GetFloat("TimeOut"));
        }

        [Fact]
        public void ALockedRoomIsPeepedIntoAndUnlockedForItsCoins()
        {
            MainSceneParts scene = Scene();
            // Searches the room info window for a named part.
            GameObject Info(string name) => Under(scene.WindowRoomInfo.transform, name);
            Tap(MainScene.LockedRoom + "(Clone)", "OnPress");
            Assert.True(scene.WindowRoomInfo.activeSelf);
            Assert.Equal(MainScene.LockedRoomPrice.ToString(), Shown(Info("PriceCoinsText")));
            // A new player has no gold, so the price is marked as not affordable.
            Assert.True(Info("NotEnough").activeSelf);
            Tap("ButtonUnlock", "OnPress");
            // Without gold, unlocking only shows the no-money window and writes no unlock key.
            Assert.True(Shows("NoMoneyGold"));
            Assert.False(PlayerPrefs.HasKey("unlock_garden0"));
            // Peeping opens the locked room without buying it.
            Tap("RegimeScroll", "PressPeep");
            Assert.True(scene.RoomView.activeSelf);

            Tap("Room", "ShowRegime", true);
            string heard = null;
            scene.Purchaser.OnPurchase += id => heard = id;
            scene.Purchaser.Gold = 1000;
            Tap(MainScene.LockedRoom + "(Clone)", "OnPress");
            Assert.False(Info("NotEnough").activeSelf);
            Tap("ButtonUnlock", "OnPress");
            Assert.Equal(1000 - MainScene.LockedRoomPrice, scene.Purchaser.Gold);
            // The purchase id is the same key Scene in RoomTests sets.
            Assert.Equal("unlock_garden0", heard);
            Assert.False(ButtonPart(MainScene.LockedRoom, "Keyhole").activeSelf);
            Assert.False(scene.WindowRoomInfo.activeSelf);
        }

        [Fact]
        public void TheVisitCountsDownToTheSlotAndAnEarlyVisitIsBought()
        {
            MainSceneParts scene = Scene();
            int other = OtherRoom();
            string room = Rooms[other];
            Tap(room + "(Clone)", "OnPress");
            Run(1f);
            // Seconds until the slot starts, wrapping past midnight. For example, now 20 and slot
            // 8.5 give (8.5 - 20 + 24) % 24 = 12.5 h, or 45000 s. The window absorbs the second
            // already run.
            int expected = (int)((Hours[other] - Now + 24) % 24 * 3600);
            Assert.InRange(Seconds(scene.TimerText.text), expected - 3, expected + 1);
            Run(2f);
            // Two more seconds later the timer has counted down.
            Assert.InRange(Seconds(scene.TimerText.text), expected - 5, expected - 1);

            Tap("Visit", "PressTimer");
            // Coming early costs 1500 within the same zone and 2500 otherwise.
            int price = Zone(Hours[other]) == Zone(Now) ? 1500 : 2500;
            Assert.Equal(price.ToString(), Shown("VisitPriceText"));
            Tap("Visit", "PressBuy");
            Assert.True(Shows("NoMoneyGold"));

            scene.Purchaser.Gold = 3000;
            Tap("Visit", "PressBuy");
            Assert.Equal(3000 - price, scene.Purchaser.Gold);
            Assert.False(scene.VisitWindow.activeSelf);
            // The visit lasts the room's slot. For example, room 2 gives (12 - 8.5) × 3600 = 12600
            // s.
            int length = (int)((Hours[other + 1] - Hours[other]) * 3600);
            Assert.InRange(int.Parse(PlayerPrefs.GetString("0VisitTimeOut")) - SecondsNow, length - 2, length);
            Assert.Equal(room, PlayerPrefs.GetString("0VisitRoom"));
            Tap("Room", "ShowRegime", true);
            // The chibi now shows in the bought room.
            Assert.True(ButtonPart(room, "Chibi").activeSelf);
        }

        [Fact]
        public void ADateIsBookedInAnOpenSlotOnceHerLevelAllowsIt()
        {
            // Two hours since the super mood time, and the progress slider reads about half.
            PlayerPrefs.SetString("0SuperMoodTime", (SecondsNow - 7200).ToString());
            Scene();
            Assert.InRange(GameObject.Find("TrystProgress").GetComponent<Slider>().value, 0.49f, 0.51f);
            Tap("Tryst", "PressTryst");
            Assert.True(Shows("WindowTrystProgress"));
            // Level 3 is required, and a new player has not reached it.
            Assert.Equal("3", Shown("NecessaryLevelText"));

            PlayerPrefs.SetInt("RelationLevel0", 500);
            Tap("Tryst", "PressTryst");
            Assert.True(Shows("SetTrystBubble"));
            // Open slots light, ended ones do not.
            Assert.True(ButtonPart("Library", "SelectedLight").activeSelf);
            // The Bedroom slot ends at 7, so it lights only before then.
            Assert.Equal(Now < 7, ButtonPart("Bedroom", "SelectedLight").activeSelf);
            Tap("Tryst", "PressReverse");
            Assert.False(ButtonPart("Library", "SelectedLight").activeSelf);
            Assert.False(Shows("SetTrystBubble"));

            Tap("Tryst", "PressTryst");
            Tap("Library(Clone)", "OnPress");
            // Library's slot starts at Hours[6] = 21.
            Assert.Equal("21:00", Shown("SetTrystTimeText"));
            Tap("Tryst", "PressOkSetTryst");
            Assert.False(Shows("WindowSetTryst"));
            Assert.Equal(21f, PlayerPrefs.GetFloat("0TrystTimeIn"));
            Assert.True(ButtonPart("Library", "TrystIcon").activeSelf);
        }

        [Fact]
        public void AnInstantDateCostsDiamondsBooksTheSlotOfNowAndLoadsTheDateScene()
        {
            MainSceneParts scene = Scene();
            Tap("Tryst", "PressBuyTryst");
            Assert.True(Shows("NoMoneyDiamond"));
            Assert.Empty(SceneManager.LoadedScenes);

            scene.Purchaser.Diamond = 5;
            Tap("Tryst", "PressBuyTryst");
            // An instant date costs 3 diamonds: 5 becomes 2.
            Assert.Equal(2, scene.Purchaser.Diamond);
            Assert.Equal(Hours[Slot()], PlayerPrefs.GetFloat("0TrystTimeIn"));
            Assert.Equal(new[] { "3_Tryst" }, SceneManager.LoadedScenes);
            // While the slot lasts its button starts the date.
            string room = Rooms[Slot()];
            Assert.True(ButtonPart(room, "TrystIcon").activeSelf);
            Tap(room + "(Clone)", "OnPress");
            // While the booked slot lasts, pressing its room loads scene "3".
            Assert.Equal(new[] { "3_Tryst", "3" }, SceneManager.LoadedScenes);
        }

        [Theory]
        [InlineData(1, 0f, false)]
        [InlineData(15, 14 / 15f, true)]
        public void TheDateSceneShowsTheLevelAndItsHeartAddsMood(int level, float progress, bool happy)
        {
            // Mood 500 is what fills the heart background to half and what the heart popup shows.
            PlayerPrefs.SetFloat("0Mood", 500);
            GameObject date = Make("Date");
            GameController game = Add<GameController>(date);
            Add<TrystSceneLoader>(date, "trystSceneNames", new[] { "Match0" });
            date.SetActive(true);
            Engine.Frame();
            Assert.Equal(new[] { "Match0" }, SceneManager.LoadedScenes);

            GameObject match = Make("Match");
            Add<PuzzleMatchManager>(match, "lastSelectedLevel", level);
            Image bar = Part<Image>("Bar"), fill = Part<Image>("Fill");
            Text popup = Part<Text>("Popup");
            GameObject normal = new GameObject("Normal"), joyful = new GameObject("Happy");
            Add<TrystProgress>(match, "progressBar", bar);
            Add<MatchKitGirlSelector>(match, "normal", normal, "happy", joyful);
            Add<TrystHeart>(match, "heart", new GameObject("Heart"), "addMoodTextAnimator", popup.gameObject.AddComponent<Animator>(), "bgFill", fill);
            match.SetActive(true);
            Engine.Frame();
            // Both rows fit (level - 1) / level: 0 at level 1 and 14/15 at level 15.
            Assert.Equal(progress, bar.fillAmount, 3);
            Assert.Equal(happy, joyful.activeSelf);
            Assert.Equal(!happy, normal.activeSelf);
            Assert.Equal(0.5f, fill.fillAmount, 3);

            Tap("Match", "PressHeart");
            Assert.Equal("500", popup.text);
            Tap("Match", "AddMood");
            // AddMood adds 20, shows "+20", and mood goes from 500 to 520.
            Assert.Equal("+20", popup.text);
            Assert.Equal(520f, game.GirlMood);
            Run(2.1f);
            Assert.False(popup.gameObject.activeSelf);
        }

        // A booking saved as Tryst saves it: booked hours ago, slot hours from now.
        [Theory]
        [InlineData(0.01f, 1f, 2f, TrystState.WaitTryst)]
        [InlineData(0.01f, -1f, 1f, TrystState.TrystNow)]
        [InlineData(0.01f, -2f, -1f, TrystState.WaitSuperMood)]
        [InlineData(25f, -1f, 1f, TrystState.WaitSuperMood)]
        public void TheBookedDateIsReadBackByTime(float bookedHoursAgo, float startFromNow, float endFromNow, TrystState state)
        {
            // 0.01 h is 36 s ago. The slot bounds are set relative to now.
            PlayerPrefs.SetString("0TrystTime", (SecondsNow - (int)(bookedHoursAgo * 3600)).ToString());
            PlayerPrefs.SetFloat("0TrystTimeIn", Now + startFromNow);
            PlayerPrefs.SetFloat("0TrystTimeOut", Now + endFromNow);
            PlayerPrefs.SetString("0SuperMoodTime", (SecondsNow - 7200).ToString());
            MainSceneParts scene = Scene();
            // A recent booking waits before its slot and is live inside it. It falls back to
            // WaitSuperMood once the slot has ended, or when the booking is 25 h old even with the
            // slot live.
            Assert.Equal(state, scene.Tryst.TrystState);
            bool kept = state != TrystState.WaitSuperMood;
            // The super mood time is removed only when the booking is dropped.
            Assert.Equal(kept, PlayerPrefs.HasKey("0SuperMoodTime"));
            Tap("Tryst", "PressTryst");
            Assert.Equal(kept, Shows("WindowTrystHasSet"));
        }
    }
}
