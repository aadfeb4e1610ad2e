/*
 * Exercises the mini-games through xUnit tests. Each test builds its objects with Make, fills
 * their inspector fields by name through Inspector.Set, activates them, and then advances time
 * with Run or RunUntil while Tap calls handlers by object and method name. Room, Table and Field
 * are builders that several tests share. Table and Field keep the Text, Animator and Place
 * references in fields so that the test body can read the results after play. Outcomes are read
 * back from loaded scenes, PlayerPrefs, analytics design events and fired animator triggers.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Airhockey;
using Blackjack;
using Core;
using GameAnalyticsSDK;
using Sushi;
using TicTacToe;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class MiniGameTests : GameTest
    {
        /// <summary>
        /// Set by Table to the score and coin texts it builds, so a blackjack test can read them
        /// after a round; they hold nothing until Table has run.
        /// </summary>
        private Text youScore, girlScore, girlCoins;
        /// <summary>
        /// The girl's Animator, whose fired triggers and State integer show her removing and
        /// dressing.
        /// </summary>
        private Animator girlLook;
        /// <summary>
        /// The 16 cells built by Field, row by row, which Board reads back.
        /// </summary>
        private Place[] cells;

        // Sets inspector fields from name/value pairs.
        private static T Fill<T>(T target, params object[] fields)
        {
            // Walks the arguments two at a time, a field name and then its value, so an odd count
            // leaves the last name without a value and fails on fields[i + 1].
            for (int i = 0; i < fields.Length; i += 2)
                Inspector.Set(target, (string)fields[i], fields[i + 1]);
            return target;
        }

        /// <summary>
        /// GameObject.Find only sees active objects, so this also proves the object was switched
        /// on.
        /// </summary>
        private static void AssertShown(string name) => Assert.NotNull(GameObject.Find(name));

        // A child that comes alive with its parent.
        private static GameObject Child(string name, GameObject parent)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return child;
        }

        // A room; the games' bundles are zips in a local folder.
        private void Room()
        {
            // Each bundle is an empty archive named game followed by its name, with no extension;
            // the Duck, Cards, Toe and Racing scenes loaded later each have one here.
            string folder = Path.Combine(StreamingAssets, "bundles");
            Directory.CreateDirectory(folder);
            foreach (string game in "cards toe racing duck".Split())
                ZipFile.Open(Path.Combine(folder, "game" + game), ZipArchiveMode.Create).Dispose();

            GameObject room = Make("Room");
            Add<GameController>(room);
            Add<LoadBundle>(room, "bundlesAddress", folder);
            // Kitchen has Sushi for girl 0 and Cards for any girl, and Bath has Toe for girl 1;
            // with GirlName 1 in the Kitchen only the Cards and Toe entries can match.
            Add<MiniGameButton>(Child("MiniGame", room), "shadowGame", Make("Shadow"), "heart", new GameObject("Heart"),
                "roomAndGames", new[] { Entry("Kitchen", "0", "Sushi"), Entry("Kitchen", "all", "Cards"), Entry("Bath", "1", "Toe") });
            // Every component is filled before the room becomes active, so their start-up code
            // sees the folder and the entries.
            room.SetActive(true);
            Run(0.1f);
        }

        /// <summary>
        /// Builds one room-to-game mapping from its three inspector fields.
        /// </summary>
        private static RoomAndGame Entry(string room, string girl, string game) =>
            Fill(new RoomAndGame(), "room", room, "girlName", girl, "game", game);

        [Fact]
        public void MiniGame_StartsFromTheRoomAnotherRoomAndAsWork_AndIsReportedOnReturn()
        {
            // Girl 1 in the Kitchen selects Cards from the entries, and Bath later selects Toe.
            PlayerPrefs.SetString("GirlName", "1");
            PlayerPrefs.SetString("SelectedRoom", "Kitchen");
            Room();

            // Before the tutorial ends the tutorial's game starts.
            Tap("MiniGame", "OnPress");
            // With the tutorial unfinished, the press shows the Shadow object and hides the Heart,
            // which was created active.
            AssertShown("Shadow");
            Assert.Null(GameObject.Find("Heart"));
            // The first scene loaded is the tutorial's Duck, not an entry's game.
            RunUntil(() => SceneManager.LoadedScenes.Count == 1);
            // Marking the tutorial complete lets the next press use the room's entry.
            PlayerPrefs.SetInt("TutorialCompleted", 1);
            Tap("MiniGame", "OnPress");
            RunUntil(() => SceneManager.LoadedScenes.Count == 2);
            // Pressing from another room passes the room name, so Bath's entry for girl 1 is used.
            Tap("MiniGame", "PressFromOtherRoom", "Bath");
            RunUntil(() => SceneManager.LoadedScenes.Count == 3);
            Assert.Equal(new[] { "Duck", "Cards", "Toe" }, SceneManager.LoadedScenes);
            // Only the latest game is kept under LastMiniGame.
            Assert.Equal("Toe", PlayerPrefs.GetString("LastMiniGame"));

            GameObject window = Make("Work");
            // Three job buttons that all load Racing; their transforms are passed again as
            // xTransforms.
            ButtonWork[] jobs = Enumerable.Range(0, 3).Select(i => Add<ButtonWork>(Child("Job" + i, window), "scene", "Racing")).ToArray();
            Add<WindowWork>(window, "buttonsWors", jobs, "xTransforms", jobs.Select(j => j.transform).ToArray());
            window.SetActive(true);
            Run(5f);
            Tap("Job0", "OnPress");
            RunUntil(() => SceneManager.LoadedScenes.LastOrDefault() == "Racing");
            // The work value depends on the day of the month: on the 14th, 14 % 3 = 2, so 1 + 2 *
            // 0.5 = 2.0; on the 15th it is 1.0.
            Assert.Equal(1f + DateTime.Now.Day % 3 * 0.5f, PlayerPrefs.GetFloat("Work"));

            // Back in the room after three seconds of play.
            Run(3f);
            // AddLove becomes the score that the returning button reports.
            PlayerPrefs.SetInt("AddLove", 4);
            // A MiniGameButton with no fields, coming alive after the game, sends the report of
            // the last mini-game.
            Add<MiniGameButton>(Make("Back")).gameObject.SetActive(true);
            Run(0.1f);
            // The time may read 3 or 4 after three seconds of Racing, the score is 4 from AddLove,
            // and no other design event may be present.
            Assert.Matches("^MiniGame Time Racing:[34] MiniGame Score Racing:4$", string.Join(" ", GameAnalytics.DesignEvents));
        }

        [Theory]
        [InlineData(false, "2")]
        [InlineData(true, "2_Rooms")]
        public void ExitMiniGame_ByButtonAndEscape_ReturnsToTheRooms(bool byName, string scene)
        {
            // byName switches the target scene between 2 and 2_Rooms, as the inline data pairs
            // them.
            Add<ExitMiniGame>(Make("Exit"), "byName", byName).gameObject.SetActive(true);
            // A paused time scale checks that leaving the game unpauses it.
            Time.timeScale = 0f;

            Tap("Exit", "OnPress");
            Assert.Equal(1f, Time.timeScale);
            // Escape leaves as well, so the same scene is loaded twice in all.
            Input.PressKey(KeyCode.Escape);
            Run(0.02f);
            Assert.Equal(new[] { scene, scene }, SceneManager.LoadedScenes);
        }

        [Fact]
        public void Puck_CountsGoalsOnTheGoalLayer_ByTheGoalsName()
        {
            GameObject puck = Make("Puck");
            Rigidbody body = puck.AddComponent<Rigidbody>();
            PuckController controller = puck.AddComponent<PuckController>();
            puck.SetActive(true);
            string goals = "";
            controller.enemyMadeGoal += () => goals += "enemy ";
            controller.playerMadeGoal += () => goals += "player ";

            foreach (string name in new[] { "GoalPlayer", "GoalEnemy", "PlayerBorder" })
            {
                GameObject other = new GameObject(name);
                // Only names starting with Goal go on layer 9, so PlayerBorder on layer 0 counts
                // nothing even though it is hit.
                other.layer = name.StartsWith("Goal") ? 9 : 0;
                puck.SendMessage("OnCollisionEnter", new Collision(other));
            }
            // Hitting GoalPlayer credits the enemy and hitting GoalEnemy credits the player, in
            // the order they were hit.
            Assert.Equal("enemy player ", goals);

            // A nonzero velocity shows that ResetVelocity zeroes all three axes.
            body.velocity = new Vector3(3f, 1f, 0f);
            controller.ResetVelocity();
            Assert.Equal(Vector3.zero, body.velocity);
        }

        // A table whose cards are all worth the given points; the girl has 100 coins.
        private void Table(int points)
        {
            // Removes the table of an earlier call, so a second call, as after leaving and
            // returning, builds a fresh one.
            Object.Destroy(GameObject.Find("Table"));
            new GameObject("GameController").AddComponent<GameController>();
            GameObject table = Make("Table");
            GameObject girlObject = Child("Girl", table);
            girlLook = girlObject.AddComponent<Animator>();
            girlObject.AddComponent<AudioSource>();
            // Eleven shoe prices of 10 each, so her coins change in steps of 10 when she dresses.
            Blackjack.Girl girl = Add<Blackjack.Girl>(girlObject, "ShoePrices", Enumerable.Repeat(10, 11).ToArray());
            Controller controller = table.AddComponent<Controller>();
            Inspector.Set(girl, "controller", controller);

            GameObject card = Engine.Prefab("Card");
            card.AddComponent<SpriteRenderer>();
            card.AddComponent<Card>();
            Transform spot = new GameObject("Spot").transform;
            // One spot serves for every card position and for the deck; the four entries give each
            // hand four card slots, so two dealt cards leave room for two hits.
            Transform[] spots = { spot, spot, spot, spot };
            // Every card sprite is worth the same points, so a hand totals points times its card
            // count, aces aside.
            Fill(controller, "config", Fill(new Config(), "cardSpeed", 2f, "girlsCoins", 100, "maximumBid", 20), "card", card, "girl", girl,
                "coins", Add<Coins>(Child("Coins", table), "controller", controller), "deckTransform", spot, "girlCardPositions", spots, "youCardPositions", spots,
                "youScoreIndicator", youScore = Part<Text>("YouScore"), "girlScoreIndicator", girlScore = Part<Text>("GirlScore"),
                "youCoinsIndicator", Part<Text>("YouCoins"), "girlsCoinsIndicator", girlCoins = Part<Text>("GirlCoins"),
                "windowWin", Make("Win"), "windowLose", Make("Lose"), "windowDraw", Make("Draw"),
                "CardSprites", Enumerable.Range(0, 13).Select(i => Fill(new CardSprites(), "points", points)).ToArray());
            // Each button field is named button plus its label, and Find later locates Hit and
            // Stand by that label.
            foreach (string button in "Hit Stand Bet1 Bet5 Bet20 Deal".Split())
                Inspector.Set(controller, "button" + button, Part<Button>(button));
            table.SetActive(true);
            Run(0.1f);
        }

        /// <summary>
        /// The bet ends at the maximum of 20 after the 5: a win turns 50 gold into 70 and the
        /// girl's 100 coins into 80, which is 150 - 70; a loss gives 30 and 120; a draw leaves 50
        /// and 100.
        /// </summary>
        [Theory]
        [InlineData(8, 0, "16", "24", "Win", 70)]   // she draws on the tie below 17 and busts
        [InlineData(9, 0, "18", "18", "Draw", 50)]  // a tie from 17 up is a draw
        [InlineData(11, 1, "13", "14", "Lose", 30)] // aces count 1 past 21
        [InlineData(2, 2, "8", "8", "Draw", 50)]    // the last slots end hitting and her tie draws
        public void Blackjack_RoundIsBetDealtHitStoodAndSettled(int points, int hits, string you, string girl, string window, int gold)
        {
            // The player's gold starts at 50 so that the settled amount shows the sign of the
            // outcome.
            Purchaser.SavedGold = 50;
            Table(points);
            Tap("Table", "PressBid", 5);
            Tap("Table", "PressMaxBet");
            Tap("Table", "PressDeal");
            Run(3.5f);
            Button hit = GameObject.Find("Hit").GetComponent<Button>(), stand = GameObject.Find("Stand").GetComponent<Button>();
            for (int i = 0; i < hits; i++)
            {
                Tap("Table", "PressHit");
                // Stand stays disabled during the hit and is enabled again 1.2 seconds later.
                Assert.False(stand.interactable);
                Run(1.2f);
                Assert.True(stand.interactable);
            }
            // Hit stays enabled only below two hits, since the fourth card fills the last of the
            // four slots.
            Assert.Equal(hits < 2, hit.interactable);
            Tap("Table", "PressStand");
            Run(3f);
            Assert.Equal(you, youScore.text);
            Assert.Equal(girl, girlScore.text);
            AssertShown(window);
            Assert.Equal(gold, Purchaser.SavedGold);
            // Whatever the player gains the girl loses, so her coins plus the player's gold stay
            // 150.
            Assert.Equal((150 - gold).ToString(), girlCoins.text);

            Tap("Table", "PressNext");
            Run(0.1f);
            // Next clears every card from the table.
            Assert.Empty(Object.FindObjectsOfType<Card>());
        }

        [Fact]
        public void Blackjack_GirlRemovesAndDresses_AndHerStateIsRestoredOnReturn()
        {
            Table(5);
            // She removes a piece, dresses once she can pay for it, and removes it again.
            Input.PressKey(KeyCode.R);
            Run(0.02f);
            Tap("Table", "PressNext");
            Input.PressKey(KeyCode.R);
            Run(0.02f);
            Assert.Equal(new[] { "Remove", "Dress", "Remove" }, girlLook.FiredTriggers);

            Tap("Table", "PressExit");
            Assert.Equal("2", SceneManager.LoadedScenes.Single());
            // Rebuilding the table shows that her coins and her State come back from what was
            // saved on exit.
            Table(5);
            // She returns with 110 coins, 10 above the 100 in the config.
            Assert.Equal("110", girlCoins.text);
            Assert.Equal(1, girlLook.GetInteger("State"));
            Input.PressKey(KeyCode.D);
            Run(0.02f);
            // Dressing with D pays one price of 10, taking her from 110 to 100.
            Assert.Equal("100", girlCoins.text);
        }

        private static void Click(Component target)
        {
            // The click lands at the target's world position, so the dishes must be far enough
            // apart that each click reaches only one.
            Input.mousePosition = target.transform.position;
            Input.PressMouseButton(0);
            Run(0.02f);
        }

        // The level's dishes, paired by their picture.
        private static Dish[] Dishes() => Object.FindObjectsOfType<Dish>().OrderBy(d => d.SkinIndex).ToArray();

        /// <summary>
        /// One letter per dish in picture order, o for open and - for closed.
        /// </summary>
        private static string Shown(Dish[] dishes) => string.Concat(dishes.Select(d => d.IsOpened ? "o" : "-"));

        [Fact]
        public void Sushi_LevelShowsMatchesPenalisesWinsAndIsRepeatedForADiamond()
        {
            new GameObject("Camera").AddComponent<Camera>();
            GameObject dish = Engine.Prefab("Dish");
            dish.AddComponent<Collider>();
            dish.AddComponent<Dish>();
            Transform[] places = Enumerable.Range(0, 4).Select(i => new GameObject("Place").transform).ToArray();
            // Places 10 units apart keep each dish separate for the clicks.
            for (int i = 0; i < 4; i++)
                places[i].position = new Vector3(i * 10f, 0f, 0f);

            GameObject game = Make("Sushi");
            SushiScreenController screen = Add<SushiScreenController>(game, "dishPrefab", dish, "placeholders", places, "difficulties",
                new[] { 1, 0, 3 }.Select((p, i) => new Difficulty { showTimeout = 2f, availablePenalties = p, dishes = 2, reward = 5 + 2 * i }).ToArray());
            Text penalties = Part<Text>("Penalties"), won = Part<Text>("Won");
            Add<UIController>(Child("UI", game), "screenController", screen, "timerText", Part<Text>("Timer"), "availablePenaltiesText", penalties, "winScoreText", won,
                "loseScoreText", Part<Text>("Lost"), "playWindow", new GameObject("Play"), "winWindow", Make("WinWindow"), "loseWindow", Make("LoseWindow"));
            game.SetActive(true);
            Run(0.1f);
            Dish[] dishes = Dishes();
            // Every dish is open while the level is shown.
            Assert.Equal("oooo", Shown(dishes));

            // After the 2-second show timeout, all the dishes are closed.
            Run(2f);
            Assert.Equal("----", Shown(dishes));
            Click(dishes[0]);
            Click(dishes[2]);
            // Two dishes from different pairs stay open together.
            Assert.Equal("o-o-", Shown(dishes));
            // That mismatch used the first level's only penalty, leaving 0.
            Assert.Equal("0", penalties.text);
            Run(1.1f);
            // The mismatched dishes close again within 1.1 seconds.
            Assert.Equal("----", Shown(dishes));
            // A matched dish takes no click, so the next one starts a pair.
            foreach (int i in new[] { 0, 1, 0, 2, 3 })
                Click(dishes[i]);
            // The first level's reward of 5 is both shown and added to the saved gold.
            AssertShown("WinWindow");
            Assert.Equal("5", won.text);
            Assert.Equal(5, Purchaser.SavedGold);

            // The next level allows no mistake; repeating it costs a diamond.
            Tap("UI", "NextLevel");
            // 2.1 seconds covers the next level's 2-second show.
            Run(2.1f);
            dishes = Dishes();
            Click(dishes[0]);
            // With no penalty allowed, the first mismatch loses the level.
            Click(dishes[3]);
            AssertShown("LoseWindow");
            Assert.Null(GameObject.Find("Play"));
            // One diamond pays for the repeat and is used up.
            ControllerSaveLove.Diamond = 1;
            Tap("UI", "RepeatLevel");
            Run(0.1f);
            AssertShown("Play");
            Assert.Equal(0, ControllerSaveLove.Diamond);
            // The repeat starts again with the second level's 0 penalties.
            Assert.Equal("0", penalties.text);
        }

        // A 4x4 field from rows of '.', 'X' (the player's) and 'O' (the girl's).
        private void Field(string board)
        {
            // Spaces only group the rows, so they are dropped before the 16 characters are read.
            board = board.Replace(" ", "");
            GameObject game = Make("Field");
            TicTacToeField field = game.AddComponent<TicTacToeField>();
            cells = new Place[16];
            for (int i = 0; i < 16; i++)
                cells[i] = Add<Place>(Child("Cell" + i, game), "field", field, "state", ".XO".IndexOf(board[i]));
            // Rows are taken four cells at a time, cells 0 to 3 first, matching the Cell names
            // that the taps use.
            Inspector.Set(field, "ToeFields", Enumerable.Range(0, 4).Select(r => Fill(new ToeField(), "placeLine", cells.Skip(r * 4).Take(4).ToArray())).ToArray());
            foreach (string prefab in "tic tac finishLineHor finishLineVer finishLineDiagDown finishLineDiagUp".Split())
                Inspector.Set(field, prefab + "Prefab", Engine.Prefab(prefab).AddComponent<TextureScale>().gameObject);
            Fill(field, "winUI", Make("Won"), "loseUI", Make("Lost"), "bothUI", Make("Even"),
                "addLoveIndicatorWin", Part<Text>("WinLove"), "addLoveIndicatorBoth", Part<Text>("EvenLove"));
            game.SetActive(true);
            Run(0.1f);
        }

        private string Board() =>
            string.Join(" ", Enumerable.Range(0, 4).Select(r => string.Concat(cells.Skip(r * 4).Take(4).Select(c => ".XO"[(int)c.State]))));

        private static string Shown(string name) => GameObject.Find(name).GetComponent<Text>().text;

        [Fact]
        public void TicTacToe_PlayerLineOfFourWinsAndAddsLove_AndRestartClears()
        {
            // AddLove of 2 goes into the love shown for the win.
            PlayerPrefs.SetInt("AddLove", 2);
            Field("XXX. .... .... ....");
            // Cell3 completes the first row.
            Tap("Cell3", "OnMouseDown");
            Run(2.1f);
            AssertShown("Won");
            Assert.Equal("5", Shown("WinLove"));
            // The win leaves two spawned objects, which Restart removes along with the marks.
            Assert.Equal(2, Object.FindObjectsOfType<TextureScale>().Length);

            Tap("Field", "Restart");
            Run(0.1f);
            Assert.Empty(Object.FindObjectsOfType<TextureScale>());
            Assert.Equal(".... .... .... ....", Board());
        }

        [Fact]
        public void TicTacToe_GirlBlocksThePlayersThree_ThenCompletesHerOwn()
        {
            Field(".... XX.. .... OOO.");
            // Cell6 gives the player three in the second row, and the girl blocks at Cell7 rather
            // than completing her bottom row.
            Tap("Cell6", "OnMouseDown");
            Run(1.2f);
            Assert.Equal(".... XXXO .... OOO.", Board());
            // Her next move completes the bottom row at Cell15, and the game is lost.
            Tap("Cell0", "OnMouseDown");
            Run(3.5f);
            Assert.Equal("X... XXXO .... OOOO", Board());
            AssertShown("Lost");
        }

        [Fact]
        public void TicTacToe_GirlsBlockThatCompletesHerOwnLine_Wins()
        {
            Field("...O XX.. ...O ...O");
            // Blocking at Cell7 also completes her right column of cells 3, 7, 11 and 15, so one
            // move both blocks and wins.
            Tap("Cell6", "OnMouseDown");
            Run(3.5f);
            Assert.Equal("...O XXXO ...O ...O", Board());
            AssertShown("Lost");
        }

        [Fact]
        public void TicTacToe_FullBoardIsADraw_TheGirlsRandomStepsTakingOnlyFreeCells()
        {
            Field(".... .... .... ....");
            // Eight taps before the girl answers; no line can be completed.
            foreach (int i in new[] { 0, 1, 6, 7, 8, 9, 14, 15 })
                Tap("Cell" + i, "OnMouseDown");
            Run(3f);
            // The taps put X at 0, 1, 6, 7, 8, 9, 14 and 15, and her steps land only on the eight
            // free cells, leaving no line of four.
            Assert.Equal("XXOO OOXX XXOO OOXX", Board());
            AssertShown("Even");
            Assert.Equal("1", Shown("EvenLove"));
        }
    }
}
