/*
 * Runs the first-run tutorial in a rooms scene that Scene builds. The bundles and the 0Tutorial
 * table are written once to StreamingAssets, MainScene.Create loads them, and the tutorial's
 * objects are wired while inactive and activated together. The walk-through test taps every step,
 * waits with Hear for each spoken line, and rebuilds the scene with Reload wherever a mini-game
 * would return to it. The other tests check that taps during a line are ignored and that a
 * completed tutorial removes itself at start.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Core;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class TutorialTests : GameTest
    {
        /// <summary>
        /// Objects made by On stay inactive here until Scene activates them all at once, so every
        /// field is set before any of them starts.
        /// </summary>
        private readonly List<GameObject> built = new List<GameObject>();
        private MainSceneParts scene;
        private Text words;

        private string Bundles => Path.Combine(StreamingAssets, "Bundles");

        // The rooms scene with the first-run tutorial's objects.
        private void Scene()
        {
            // The files are written only on the first call, so Reload reuses them.
            if (!Directory.Exists(Bundles))
            {
                Directory.CreateDirectory(Bundles);
                string[] art = { "Clear", "Window", "Background1", "Background2", "Background3" };
                Bundle("0room1", art.Select(a => "0/Room1/" + a));
                Bundle("0window", art.Select(a => "0/WindowClear/" + a));
                Bundle("0room1eng", Enumerable.Range(1, 14).Select(i => "0/Tutorial/Sounds/Eng" + i));
                // Each row's third column is the English text Line i Eng, which is the text Hear
                // waits for.
                WriteTable("0Tutorial", Enumerable.Range(1, 14).Select(i => i + ";Rus;Line " + i + " Eng;Chi").ToArray());
            }
            scene = MainScene.Create(Bundles);
            // Appends a Window room so that the second room of the tutorial exists in the room
            // list.
            scene.GameController.roomPropetries = scene.GameController.roomPropetries.Append(new RoomPropetries { RoomName = "Window" }).ToArray();

            GameObject baloon = Engine.Prefab("Baloon");
            baloon.AddComponent<Animator>();
            baloon.AddComponent<AudioSource>();
            Add<BaloonReward>(baloon, "thisRigidbody2D", baloon.AddComponent<Rigidbody2D>());
            DayQuest quest = new DayQuest { CountIndicator = Part<Text>("Count"), CurrentCountIndicator = Part<Text>("Current"), Completed = Plain("Cup"), ButtonReward = Part<Button>("Reward") };
            On<DayQuestController>("DayQuests", "window", Make("QuestWindow"), "dayQuests", new[] { quest }, "purchaser", scene.Purchaser,
                "dayQuestParams", new[] { new DayQuestParams { DayQuestTask = DayQuestTask.BuyFood, Reward = 30 } }, "foodIndicator", scene.Food);
            Button dayQuest = On<Button>("DayQuest");
            Add<ButtonShowDayQuest>(dayQuest.gameObject, "exclamationMark", Plain("Mark"), "border", Plain("Border"));
            On<EveryDayBonus>("Bonus", "textTriesCountRegular", Part<Text>("Regular"), "textCountMarker", Part<Text>("Marker"),
                "wishIndicatorFood", scene.Food, "wishIndicatorCosmetic", scene.Cosmetic, "wishIndicatorShampoo", scene.Shampoo);
            On<GirlWordsTutorial>("Lines");
            RoomButton("Room1");
            RoomButton("Window");
            // Five action buttons are each placed under a Group parent.
            Button[] actions = Enumerable.Range(0, 5).Select(i => Part<Button>("Action" + i)).ToArray();
            foreach (Button action in actions)
                action.transform.SetParent(Plain("Group").transform);
            words = Part<Text>("Words");
            Add<Tutorial>(On<AudioSource>("Tutorial").gameObject, "room", scene.Room, "purchaser", scene.Purchaser, "visit", scene.Visit,
                "shadowAnimator", Part<Animator>("Shadow"), "panelMoodAnimator", Part<Animator>("PanelMood"), "girlWords", words,
                "backgroundNames", new[] { "", "", "", "Background" }, "actionsInteractionMenu", On<InteractionMenu>("Menu", "buttons", new[] { Plain("Actions") }),
                "interactionButtons", actions, "arrow", Plain("Arrow"), "nextButton", Plain("Next"), "foodIndicator", scene.Food,
                "tutorialSteps", Enumerable.Range(0, 17).Select(i => new TutorialStep { ArrowPosition = Plain("Point").transform, AddMood = 10 }),
                "baloonController", On<BaloonsController>("Baloons", "baloonPrefab", baloon, "room", scene.Room, "purchaser", scene.Purchaser,
                    "startPoint", Plain("Start").transform, "finishPoint", Plain("Finish").transform),
                "miniRegime", Plain("MiniRegime"), "roomButtons", new[] { Plain("RoomButtons") }, "keyhole", Plain("TutorialKeyhole"), "heart", Plain("TutorialHeart"),
                "ticleButton", Plain("Ticle"), "ticleButtonZona", Plain("TicleZona"), "dayQuestButtonLocker", Plain("Locker"), "dayQuestButton", dayQuest,
                "buttonWork", Part<Button>("Work"), "buttonGame", Part<Button>("Game"), "buttonGacha", Part<Button>("Gacha"));
            built.ForEach(go => go.SetActive(true));
            built.Clear();
            // One frame lets the newly activated components start before a test taps anything.
            Engine.Frame();
        }

        // A room button of the tutorial's mini schedule.
        private void RoomButton(string room)
        {
            // The keyhole is named room + Keyhole, so the Window button's keyhole is checked as
            // WindowKeyhole; productId becomes unlock_ plus the lower-case room name.
            Add<ButtonRoomTutorial>(On<Image>(room).gameObject, "girlsChibi", new[] { Part<Image>("Chibi") }, "sprites", new[] { new Sprite() },
                "roomName", room, "miniGameIcons", new[] { Plain("GameIcon") }, "keyhole", Plain(room + "Keyhole"), "productId", "unlock_" + room.ToLower());
        }

        private T On<T>(string name, params object[] fields) where T : Component
        {
            // Works like Add, except the object is also kept in built and stays inactive until
            // Scene activates it.
            GameObject go = Make(name);
            built.Add(go);
            return Add<T>(go, fields);
        }

        // Back from a mini-game: the rooms scene is loaded again.
        private void Reload()
        {
            // Every object is destroyed and a frame runs before the new scene is built; the saved
            // PlayerPrefs carry the tutorial's progress across the reload.
            foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
                Object.Destroy(go);
            Engine.Frame();
            Scene();
        }

        private void Bundle(string name, IEnumerable<string> assets)
        {
            // Each asset becomes an empty zip entry named by its path.
            using (ZipArchive zip = ZipFile.Open(Path.Combine(Bundles, name), ZipArchiveMode.Create))
                foreach (string asset in assets)
                    zip.CreateEntry(asset);
        }

        private static GameObject Plain(string name) => new GameObject(name);
        private static bool Visible(string name) => GameObject.Find(name) != null;
        private static bool Enabled(string name) => GameObject.Find(name).GetComponent<Button>().interactable;

        // Waits for the step's line and for its 1 s clip to end.
        private void Hear(int step)
        {
            RunUntil(() => words.text == "Line " + step + " Eng");
            // The extra 1.1 s lets the 1 s clip end; a tap made during the line is ignored, as
            // ATapWhileALineIsSaidIsIgnored shows.
            Run(1.1f);
        }

        private void Next(int step)
        {
            Tap("Tutorial", "PressNextButton");
            Hear(step);
        }

        [Fact]
        public void TheTutorialWalksFromTheFirstLineToTheEnd()
        {
            Scene();
            // Pressing Room1 starts the line for step 1.
            Tap("Room1", "OnPress");
            Hear(1);
            // During the early steps the day-quest and mini-game buttons are locked.
            Assert.False(Enabled("DayQuest") || Enabled("Work") || Enabled("Game") || Enabled("Gacha"));
            Assert.StartsWith("Background", scene.Graphics.GetChild(0).name);
            Next(2);
            Assert.True(Enabled("Game"));

            // The tutorial's game gave love and left its score under girl + room.
            ControllerSaveLove.AddLove(10);
            PlayerPrefs.SetInt("0Room1", 1);
            Reload();
            Hear(3);
            BaloonReward[] baloons = Object.FindObjectsOfType<BaloonReward>();
            // Step 3 brings two balloons, and clicking both lets the tutorial go on after the 2.2
            // s run.
            Assert.Equal(2, baloons.Length);
            foreach (BaloonReward baloon in baloons)
                baloon.SendMessage("OnMouseDown");
            Run(2.2f);
            Next(4);
            Assert.True(Enabled("Work"));

            ControllerSaveLove.AddCoins(3000); // the work game's pay
            Reload();
            Hear(5);
            Next(6);
            Tap("Purchaser", "PressShow", true);
            Tap("FoodBar", "Buy", 10);
            Tap("Purchaser", "PressShow", false);
            Tap("Tutorial", "PressCloseShop");
            Hear(7);
            Next(8);
            Tap("DayQuest", "OnPress");
            Hear(9);
            Tap("DayQuests", "PressTakeReward", 0);
            Tap("DayQuests", "ShowWindow", false);
            Hear(10);
            Tap("Tutorial", "PressBack");
            Hear(11);
            Tap("Tutorial", "PressRoomSecond");
            RunUntil(() => Visible("TutorialKeyhole"));
            // Step 11 shows the tutorial keyhole together with the Window room's keyhole.
            Assert.True(Visible("WindowKeyhole"));
            scene.WindowRoomInfo.SetActive(true); // opened by the keyhole
            Tap("ButtonUnlock", "OnPress");
            Hear(12);
            // After unlocking through ButtonUnlock, the Window keyhole is gone.
            Assert.False(Visible("WindowKeyhole"));

            // The Window room's score is saved, so the reload continues at step 13.
            PlayerPrefs.SetInt("0Window", 1);
            Reload();
            Hear(13);
            Tap("Visit", "PressTimer");
            Tap("Visit", "PressBuy");
            Hear(14);
            Tap("Tutorial", "PressBack");
            Run(0.1f);
            // After the last step the tutorial is gone, TutorialCompleted is saved, and every
            // locked button and view is open.
            Assert.True(PlayerPrefs.HasKey("TutorialCompleted") && !Visible("Tutorial") && Visible("Ticle") && scene.RegimeView.activeSelf
                && Enabled("DayQuest") && Enabled("Work") && Enabled("Game") && Enabled("Gacha"));
            // By the end, one regular gacha try is shown.
            Assert.Equal("1", GameObject.Find("Regular").GetComponent<Text>().text);
        }

        [Fact]
        public void ATapWhileALineIsSaidIsIgnored()
        {
            Scene();
            RunUntil(() => words.text == "Line 1 Eng");
            Tap("Tutorial", "PressNextButton");
            Tap("Tutorial", "PressRoomSecond");
            Run(0.5f);
            Assert.True(words.text == "Line 1 Eng" && !Visible("Next") && PlayerPrefs.GetString("SelectedRoom") == "Room1");
            // 0.5 + 0.6 s is past the 1 s clip, so the next tap is taken.
            Run(0.6f);
            Next(2);
        }

        [Fact]
        public void ACompletedTutorialRemovesItselfAtStart()
        {
            // Even a value of 0 counts, because only the key's presence marks the tutorial as
            // done.
            PlayerPrefs.SetInt("TutorialCompleted", 0);
            Scene();
            Run(0.1f);
            // A completed tutorial removes its objects, unlocks the day quest and shows Ticle,
            // without ever logging Tutorial Start.
            Assert.True(!Visible("Tutorial") && !Visible("Arrow") && !Visible("Locker") && Visible("Ticle") && Enabled("DayQuest") && !Engine.Logs.Contains("Tutorial Start"));
        }
    }
}
