/*
 * Drives the room screen of the game scene end to end. Each test first calls Scene, which writes
 * the bundles, sets PlayerPrefs with the garden unlocked and a chosen mood, builds the scene and
 * records her current room. Enter presses a ButtonRoom and waits for a fresh weather view. Tap
 * drives components by name. Assertions read the scene's views, PlayerPrefs and the purchaser's
 * counters. The other helpers read the scene, bundles and room fields, so Scene must run before
 * any of them.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Core;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Tests
{
    public class RoomTests : GameTest
    {
        /// <summary>
        /// Null until Scene runs.
        /// </summary>
        private MainSceneParts scene;
        /// <summary>
        /// The bundle folder and the name of the room she was in when the scene was built, for
        /// example "Kitchen".
        /// </summary>
        private string bundles, room;

        // The rooms scene past the tutorial, every room open.
        private void Scene(float mood = 500)
        {
            bundles = Path.Combine(StreamingAssets, "Bundles");
            MainScene.WriteBundles(bundles);
            PlayerPrefs.SetInt("TutorialCompleted", 0);
            // The ScheduleTests unlock test shows this same key is what buying the locked room
            // writes, so setting it here opens that room without a purchase.
            PlayerPrefs.SetInt("unlock_garden0", 1);
            // The default of 500 is the base that later asserts measure from, such as 550 after a
            // gain or 490 after a loss.
            PlayerPrefs.SetFloat("0Mood", mood);
            scene = MainScene.Create(bundles);
            // One frame runs before the ButtonRoom lookup in RoomName.
            Engine.Frame();
            room = RoomName(true);
        }

        // The button of the room she is in now, or of a room she is not in.
        private static ButtonRoom RoomButton(bool hers)
        {
            // Local time of day in hours, for example 13.5 at 13:30.
            double now = DateTime.Now.TimeOfDay.TotalHours;
            // A button is hers when now lies strictly between TimeIn and TimeOut. For example,
            // TimeIn 12 and TimeOut 15 at 13.5 counts as hers. First throws if no button matches.
            return Object.FindObjectsOfType<ButtonRoom>().First(b => (b.TimeIn < now && now < b.TimeOut) == hers);
        }

        /// <summary>
        /// Instantiated buttons carry a "(Clone)" suffix. The bare name is what PlayerPrefs keys,
        /// table names and bundle names are built from.
        /// </summary>
        private static string RoomName(bool hers) => RoomButton(hers).name.Replace("(Clone)", "");

        /// <summary>
        /// Null when Weather has no children, so Enter can tell the first weather view from none.
        /// </summary>
        private Transform LastWeather => scene.Weather.childCount > 0 ? scene.Weather.GetChild(scene.Weather.childCount - 1) : null;

        // Taps the room button and waits until the room's bundle has put its weather view up.
        private void Enter(bool hers)
        {
            // The current last view is captured before the press, so a view already on screen
            // cannot end the wait.
            Transform old = LastWeather;
            RoomButton(hers).SendMessage("OnPress");
            // Waits until a different last child appears under Weather, which is the new room's
            // weather.
            RunUntil(() => LastWeather != null && LastWeather != old);
        }

        private void Tables(string line)
        {
            // Writes the same line into five tables, "0" + room + "Eng1" through "Eng5", for
            // example "0KitchenEng1".
            for (int i = 1; i <= 5; i++)
                WriteTable("0" + room + "Eng" + i, line);
        }

        private static void WriteBundle(string file, params string[] assets)
        {
            // ZipFile.Open in Create mode throws if the file exists, so any earlier bundle at this
            // path is removed first.
            File.Delete(file);
            // Each asset becomes an empty zip entry named by its path.
            using (ZipArchive zip = ZipFile.Open(file, ZipArchiveMode.Create))
                foreach (string asset in assets)
                    zip.CreateEntry(asset);
        }

        private void Baloons(float chanceDiamonds, float chanceCoins)
        {
            // The prefab gets the Animator, AudioSource and Rigidbody2D components the balloon
            // uses, and the Rigidbody2D is also wired into its field.
            GameObject prefab = Engine.Prefab("Baloon");
            prefab.AddComponent<Animator>();
            prefab.AddComponent<AudioSource>();
            BaloonReward baloon = Add<BaloonReward>(prefab, "thisRigidbody2D", prefab.AddComponent<Rigidbody2D>(), "maxSpeed", 100f,
                "prizePrefabCoins", Engine.Prefab("PrizeCoins"), "prizePrefabDiamond", Engine.Prefab("PrizeDiamond"));
            GameObject go = Make("Baloons");
            // Chances come from the caller. The controller is activated only after every field is
            // set.
            Add<BaloonsController>(go, "baloonPrefab", baloon, "room", scene.Room, "purchaser", scene.Purchaser,
                "startPoint", new GameObject("Start").transform, "finishPoint", new GameObject("Finish").transform,
                "chanceDiamonds", chanceDiamonds, "chanceCoins", chanceCoins);
            go.SetActive(true);
        }

        private static BaloonReward[] BaloonsInRoom() => Object.FindObjectsOfType<BaloonReward>();

        /// <summary>
        /// Whole seconds since a fixed UTC epoch, the same scale as the timestamp strings stored in
        /// PlayerPrefs, such as 0Ban and 0VisitTimeOut.
        /// </summary>
        private static int SecondsNow => (int)(DateTime.UtcNow - new DateTime(2018, 1, 1)).TotalSeconds;

        [Fact]
        public void EnteringARoomShowsItsWeatherAndTheGirlForHerMoodWhereSheIs()
        {
            // Mood 900 so her graphics are expected to be the "happy" set.
            Scene(900);
            Enter(true);
            // Entering a room hides the schedule view and shows the room view.
            Assert.False(scene.RegimeView.activeSelf);
            Assert.True(scene.RoomView.activeSelf);
            Assert.Equal("Clear(Clone)", scene.Weather.GetChild(0).name);
            Assert.StartsWith("happy", scene.Graphics.GetChild(0).name);

            // Another room shows her only while a visit there is bought.
            Tap("Room", "ShowRegime", true);
            // A timeout 600 s ahead plus 0VisitRoom naming the other room make up a bought visit.
            // Without them, the balloon test shows the other room holds no girl.
            PlayerPrefs.SetString("0VisitTimeOut", (SecondsNow + 600).ToString());
            PlayerPrefs.SetString("0VisitRoom", RoomName(false));
            Enter(false);
            // The newest Graphics child is the one this visit added.
            Assert.StartsWith("happy", scene.Graphics.GetChild(scene.Graphics.childCount - 1).name);
        }

        [Fact]
        public void AMissingBundleOrTableLineShowsNothing()
        {
            Scene();
            // The room bundle file name is lowercase, for example "0kitchen" for Kitchen.
            File.Delete(Path.Combine(bundles, ("0" + room).ToLower()));
            RoomButton(true).SendMessage("OnPress");
            // The button is pressed directly rather than through Enter, because no weather view
            // will ever come.
            RunUntil(() => Engine.Logs.Any(l => l.Contains("was not loaded")));
            // An extra half second lets any late view appear before the count is checked.
            Run(0.5f);
            Assert.Equal(0, scene.Weather.childCount + scene.Graphics.childCount);

            // No table for the room, then tables whose only line is blank.
            Tap("Room", "NewPhrase", room);
            Assert.False(scene.PhraseBubble.activeSelf);
            Tables("");
            Tap("Room", "NewPhrase", room);
            Assert.False(scene.PhraseBubble.activeSelf);
        }

        [Fact]
        public void AWishComesAfterSomePhrasesAndIgnoringItCostsMood()
        {
            Scene();
            Tables("Line 1 Eng");
            Button wish = Add<Button>(Make("Wish")), present = Add<Button>(Make("Present"));
            GameObject go = Make("WishController");
            // The wish shows after between 2 and 3 phrases and stays 25 s.
            Add<WishController>(go, "wishButton", wish, "presentButton", present, "minPrases", 2, "maxPrases", 3, "wishTime", 25f);
            go.SetActive(true);
            Enter(true);

            Tap("Room", "NewPhrase", room);
            Assert.True(scene.PhraseBubble.activeSelf);
            Assert.Equal("Line 1 Eng", scene.PhraseText.text);
            // After one phrase the minimum of 2 is not yet reached.
            Assert.False(wish.gameObject.activeSelf);
            Tap("Room", "NewPhrase", room);
            Assert.True(wish.gameObject.activeSelf && present.gameObject.activeSelf);

            // Just past the 25 s wishTime, the unanswered wish is withdrawn.
            Run(25.1f);
            Assert.False(wish.gameObject.activeSelf || present.gameObject.activeSelf);
            // Ignoring it costs 10 mood: 500 becomes 490.
            Assert.Equal(490f, scene.GameController.GirlMood);
        }

        [Fact]
        public void LadderStepsRaiseMoodAFailureBansAndFreePhrasesFollow()
        {
            Scene();
            Tables("Line 1 Eng");
            // Her band: step 0 always succeeds (step 1 adds 10 %), step 1 always fails (ban 300 s).
            scene.Configurator.GirlPropetries[0].MoodPropetries[2].Chances = new[] { 1f, 0f, 0.5f, 0.25f };
            GameObject[] buttons = Enumerable.Range(0, 4).Select(i => new GameObject("Step" + i)).ToArray();
            Image[] chances = Enumerable.Range(0, 4).Select(i => Part<Image>("Chance" + i)).ToArray();
            GameObject go = Make("Roulette");
            Add<Roulette>(go, "room", scene.Room, "buttons", buttons, "chanceImages", chances);
            go.SetActive(true);
            Enter(true);
            // Image 2 shows step 2's chance of 0.5.
            Assert.Equal(0.5f, chances[2].fillAmount);

            Tap("Roulette", "StartRoulette", 0);
            // Success adds 10 %: 500 × 1.1 = 550.
            Assert.Equal(550f, scene.GameController.GirlMood);
            // A success opens the next step.
            Assert.True(buttons[1].activeSelf);

            // Read before the tap, so the ban stored as an absolute time falls 300 to 302 s after
            // this.
            int now = SecondsNow;
            Tap("Roulette", "StartRoulette", 1);
            Assert.InRange(int.Parse(PlayerPrefs.GetString("0Ban")), now + 300, now + 302);
            Tap("Roulette", "EnterInRoom");
            // Going into the room hides every ladder button.
            Assert.All(buttons, b => Assert.False(b.activeSelf));

            // No phrase yet at 9.9 s, then one arrives without any tap.
            Run(9.9f);
            Assert.False(scene.PhraseBubble.activeSelf);
            RunUntil(() => scene.PhraseBubble.activeSelf);
            Assert.Equal("Line 1 Eng", scene.PhraseText.text);
        }

        [Fact]
        public void BaloonsBounceWhileSheIsAwayAndBurstIntoMoodDiamondsAndCoins()
        {
            Scene();
            WriteTable("0ThanksEng1", "Line 1 Thanks");
            Baloons(0.5f, 0.5f);
            // A fixed seed makes the kinds given to the ten balloons repeatable.
            Random.InitState(7);
            ControllerSaveLove.AddLove(50);
            scene.Purchaser.NecessaryThanks = true;
            // She is away, so the room shows no girl but does hold ten balloons.
            Enter(false);
            Assert.Equal(0, scene.Graphics.childCount);
            BaloonReward[] baloons = BaloonsInRoom();
            Assert.Equal(10, baloons.Length);

            // A hand tagged Player, placed below the balloons.
            GameObject hand = new GameObject("Hand") { tag = "Player" };
            hand.transform.position = new Vector3(0, -5, 0);
            // While she is away a press does not burst a balloon, and the hand's collision pushes
            // it upward.
            baloons[0].SendMessage("OnMouseDown");
            baloons[0].SendMessage("OnCollisionEnter2D", new Collision2D(hand));
            Run(3f);
            Assert.Equal(10, BaloonsInRoom().Length);
            Assert.True(baloons[0].GetComponent<Rigidbody2D>().velocity.y > 0);

            // In her room: the diamond and coin balloons first, the love one last.
            Tap("Room", "ShowRegime", true);
            // Entering her own room is what lets balloons burst.
            Enter(true);
            // Single throws unless exactly one balloon carries Mood.
            BaloonReward love = baloons.Single(b => b.BaloonRewardType == BaloonRewardType.Mood);
            int diamonds = baloons.Count(b => b.BaloonRewardType == BaloonRewardType.Diamonds);
            // With nine non-love balloons, 1 to 8 diamonds leaves at least one coin balloon.
            Assert.InRange(diamonds, 1, 8);
            foreach (BaloonReward baloon in baloons.Where(b => b != love))
                baloon.SendMessage("OnMouseDown");
            Run(3f);
            Assert.Equal(diamonds, scene.Purchaser.Diamond);
            // Each coin balloon pays 20 gold. For example, 4 diamond balloons leave 5 coin ones: 5
            // × 20 = 100 gold.
            Assert.Equal((9 - diamonds) * 20, scene.Purchaser.Gold);
            // Love is spent only by the love balloon.
            Assert.Equal(50, ControllerSaveLove.GetLove());

            love.SendMessage("OnMouseDown");
            Run(3f);
            Assert.Empty(BaloonsInRoom());
            // The love balloon turns the 50 love into mood, 500 to 550, and says the Thanks line
            // because NecessaryThanks was set.
            Assert.Equal(550f, scene.GameController.GirlMood);
            Assert.Equal(0, ControllerSaveLove.GetLove());
            Assert.Equal("Line 1 Thanks", scene.PhraseText.text);
            Assert.False(scene.Purchaser.NecessaryThanks);
        }

        [Fact]
        public void ASkinIsPreviewedBoughtAppliedAndReverted()
        {
            Scene();
            // The asset path prefix for the room, for example "0/Kitchen/".
            string path = "0/" + room + "/";
            // Her room's own bundle has no girl graphics; the skin's has them and a preview.
            WriteBundle(Path.Combine(bundles, "0" + room.ToLower()), path + "Clear");
            WriteBundle(Path.Combine(bundles, "skin1"), path + "preview", path + "middle1", path + "middle2", path + "middle3");
            Baloons(0, 0);
            GameObject group = Make("0" + room);
            GameObject buyWindow = Make("SkinBuyWindow"), buy = Make("BuySkin");
            Add<ButtonBuySkin>(buy, "windowBuySkin", buyWindow, "priceIndicator", Part<Text>("SkinPrice"));
            GameObject go = Make("Skins");
            SkinButtonsController skins = Add<SkinButtonsController>(go, "buttonGroups", new[] { group }, "buyEffectPrefab", Engine.Prefab("BuyEffect"),
                "windowShop", new GameObject("Shop"), "skinBuyWindow", buyWindow, "ButtonBuySkin", buy.GetComponent<ButtonBuySkin>());
            GameObject defaultFrame = new GameObject("DefaultFrame"), skinFrame = new GameObject("SkinFrame");
            // The default button and the Skin1 button share skinName "Skin1" and price 100. Each
            // lights its own frame and lists the other's frame to turn off.
            foreach (bool isDefault in new[] { true, false })
                Add<ButtonSkin>(Make(isDefault ? "DefaultSkin" : "Skin1", group), "skinButtonsController", skins, "skinName", "Skin1", "defaultSkin", isDefault,
                    "frame", isDefault ? defaultFrame : skinFrame, "framesOthers", new[] { isDefault ? skinFrame : defaultFrame },
                    "previewPath", path + "preview", "price", 100).gameObject.SetActive(true);
            go.SetActive(true);
            new GameObject("BundleSkins").AddComponent<BundleSkins>();
            // 150 gold covers one 100-gold skin.
            scene.Purchaser.Gold = 150;
            Enter(true);
            Tap("Skins", "SetSkinButtons");

            // Pressing an unbought skin loads its bundle's preview and offers the buy button.
            Tap("Skin1", "OnPress");
            RunUntil(() => scene.Graphics.childCount > 0);
            Assert.Equal("preview(Clone)", scene.Graphics.GetChild(0).name);
            Assert.True(buy.activeSelf);

            Tap("BuySkin", "OnPress");
            Assert.True(buyWindow.activeSelf);
            Tap("Skins", "PressPurchaseSkin");
            // 150 - 100 = 50.
            Assert.Equal(50, scene.Purchaser.Gold);
            Assert.False(buyWindow.activeSelf || buy.activeSelf);
            // After the purchase two balloons are in the room.
            Assert.Equal(2, BaloonsInRoom().Length);

            // Pressing the skin again once bought applies it: a "middle" graphic and the skin
            // frame.
            Tap("Skin1", "OnPress");
            Engine.Frame();
            Assert.StartsWith("middle", scene.Graphics.GetChild(0).name);
            Assert.True(skinFrame.activeSelf);

            // The default skin clears the girl graphics, because her room's bundle has none, and
            // swaps the frames back.
            Tap("DefaultSkin", "OnPress");
            Engine.Frame();
            Assert.Equal(0, scene.Graphics.childCount);
            Assert.True(defaultFrame.activeSelf && !skinFrame.activeSelf);
        }

        [Fact]
        public void DownloadAllFetchesEveryBundleAndRetriesAFailedOne()
        {
            Scene();
            GameObject complete = Make("Complete");
            GameObject go = Make("DownloadAll");
            Add<DownloaderAllRooms>(go, "loadingText", Add<Text>(Make("Loading")), "textLoadingIsComplete", complete,
                "bundleNameRooms", new[] { "Kitchen", "Library" }, "bundleGames", new[] { "Sushi" });
            go.SetActive(true);
            Engine.Frame();

            Tap("DownloadAll", "PressStartDownloadAll");
            RunUntil(() => complete.activeSelf);
            // Each room gets a text bundle with "eng" and a room bundle without it, both
            // lowercase.
            foreach (string name in new[] { "0kitcheneng", "0libraryeng", "0kitchen", "0library" })
                Assert.Equal(1, PlayerPrefs.GetInt("Download_" + name));
            // No "gamesushi" file exists yet, so the game bundle fails and its name is logged.
            Assert.False(PlayerPrefs.HasKey("Download_gameSushi"));
            Assert.Contains(Engine.Logs, l => l.Contains("gamesushi"));

            // With the file in place, a second download marks the game bundle done.
            WriteBundle(Path.Combine(bundles, "gamesushi"), "Sushi");
            Tap("DownloadAll", "PressStartDownloadAll");
            RunUntil(() => PlayerPrefs.HasKey("Download_gameSushi"));
        }
    }
}
