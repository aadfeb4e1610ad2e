/*
 * Tests for the daily quest window and the everyday bonus balloon game. Each test seeds
 * PlayerPrefs with the saved state it needs, builds a scene from named GameObjects whose
 * serialized fields are set by name, then drives it by calling handlers through Tap or Press and
 * advancing time with Run. Scene runs first because Quests and Bonus look up its food, cosmetic
 * and shampoo indicators with GameObject.Find. The tests check shown texts, which objects are
 * active, and the gold and diamonds saved by Purchaser.
 */
using System;
using System.Linq;
using Core;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class DailyTests : GameTest
    {
        // Local midnight in the saved format: whole seconds since 2018-01-01 UTC.
        private static int Midnight => (int)(DateTime.Today.ToUniversalTime() - new DateTime(2018, 1, 1)).TotalSeconds;

        /// <summary>
        /// Throws if the object is inactive or missing, because GameObject.Find returns null for
        /// it.
        /// </summary>
        private static string Shown(string name) => GameObject.Find(name).GetComponent<Text>().text;

        /// <summary>
        /// GameObject.Find skips inactive objects, so a window that has been hidden counts as not
        /// visible.
        /// </summary>
        private static bool Visible(string name) => GameObject.Find(name) != null;

        private static BaloonGacha[] Balloons() => UnityEngine.Object.FindObjectsOfType<BaloonGacha>();

        /// <summary>
        /// Every EveryDayBonus handler is called on the object named Bonus.
        /// </summary>
        private static void Press(string button) => Tap("Bonus", button);

        // GameController, Purchaser and the three need bars.
        private static void Scene()
        {
            // The seven Purchaser groups are kept because the ticket test expects Group6 to open
            // with the shop.
            Make("GameController").AddComponent<GameController>().gameObject.SetActive(true);
            Purchaser purchaser = Add<Purchaser>(Make("Purchaser"), "windowShop", Make("Shop"), "windowNoMoney", Make("NoMoney"),
                "noMoneyGold", Make("NoGold"), "noMoneyDiamond", Make("NoDiamond"), "goldIndicator", Part<Text>("Gold"),
                "groups", Enumerable.Range(0, 7).Select(i => Make("Group" + i)).ToArray());
            purchaser.gameObject.SetActive(true);
            // The keys give the object names that Quests and Bonus find later. The bar, text and
            // animator parts are named from the same key.
            foreach (string key in new[] { "food", "cosmetic", "shampoo" })
                Add<WishIndicator>(Make(key), "key", key, "purchaser", purchaser, "filled", Part<Image>(key + "Bar"), "addText", Part<Text>(key + "Add"),
                    "addTextAnimator", Part<Animator>(key + "Anim"), "zeroIndicator", new GameObject(key + "Zero")).gameObject.SetActive(true);
        }

        private DayQuestController Quests(params DayQuestParams[] settings) => Quests(false, settings);

        /// <summary>
        /// buttonFirst decides whether ButtonShowDayQuest is activated before or after
        /// DayQuestController. This lets a theory check both start orders.
        /// </summary>
        private DayQuestController Quests(bool buttonFirst, params DayQuestParams[] settings)
        {
            Scene();
            Action addButton = () => Add<ButtonShowDayQuest>(Make("DayQuestButton"), "exclamationMark", new GameObject("Mark"), "border", new GameObject("Border")).gameObject.SetActive(true);
            if (buttonFirst) addButton();
            // Quest i uses settings[i] through ParamIndex. The settings order is therefore what
            // ties a quest to its Count, Current, Done and Reward objects with suffix i.
            DayQuest[] quests = settings.Select((p, i) => new DayQuest
            {
                ThisName = "DQ" + i, ParamIndex = i, CountIndicator = Part<Text>("Count" + i), CurrentCountIndicator = Part<Text>("Current" + i),
                Completed = Make("Done" + i), ButtonReward = Part<Button>("Reward" + i)
            }).ToArray();
            DayQuestController controller = Add<DayQuestController>(Make("DayQuest"), "window", Make("QuestWindow"), "dayQuests", quests,
                "dayQuestParams", settings, "foodIndicator", GameObject.Find("food"));
            controller.gameObject.SetActive(true);
            if (!buttonFirst) addButton();
            Run(0.1f);
            return controller;
        }

        private static DayQuestParams Quest(DayQuestTask task, int count, int reward, DayQuestGame game = DayQuestGame.Racing) =>
            new DayQuestParams { DayQuestTask = task, DayQuestGame = game, Count = count, Reward = reward };

        /// <summary>
        /// The icon name joins type and count, for example CoinIcon40, which the one-shot test
        /// looks for. TitleId 1 and DescriptionId 2 point at the two Interface table lines that
        /// Bonus writes.
        /// </summary>
        private static EdbPropetries Prize(int count, int weight, EveryDayBonusType type = EveryDayBonusType.Coin) => new EdbPropetries
        {
            EveryDayBonusType = type, Count = count, Weight = weight, Icon = Make(type + "Icon" + count),
            PrizePrefab = Engine.Prefab("Prize"), BasketPosition = new GameObject("Basket").transform, TitleId = 1, DescriptionId = 2
        };

        private void Bonus(params EdbPropetries[] prizes)
        {
            Scene();
            // Each line is id;Rus;Eng;Chi. With no saved language the tests expect the Eng column.
            WriteTable("Interface", "1;Line 1 Rus;Line 1 Eng;Line 1 Chi", "2;Line 2 Rus;Line 2 Eng;Line 2 Chi");
            Make("Interface").AddComponent<InterfaceLocalization>().gameObject.SetActive(true);
            GameObject balloon = Engine.Prefab("Baloon");
            balloon.AddComponent<Animator>();
            balloon.AddComponent<AudioSource>();
            Add<BaloonGacha>(balloon, "thisRigidbody2D", balloon.AddComponent<Rigidbody2D>(), "maxSpeed", 5f);
            // The three windowBuySettings prices go in the order regular, VIP, premium. The ticket
            // test shows this: two VIP tickets cost 400 gold and a premium ticket costs 1 diamond.
            // triesCount is indexed by the streak, and the last entry is reused once the streak
            // passes it.
            Add<EveryDayBonus>(Make("Bonus"), "windowGame", Make("Game"), "windowPrize", Make("PrizeWindow"), "windowBuyTickets", new GameObject("BuyTickets"),
                "prefabBaloonRegular", balloon, "prefabBaloonVip", balloon, "prefabBaloonPremium", balloon,
                "prizeIconsRegular", Make("Icons0"), "prizeIconsVip", Make("Icons1"), "prizeIconsPremium", Make("Icons2"),
                "textTriesCount", Part<Text>("Tries"), "textTriesCountRegular", Part<Text>("Regular"),
                "textTriesCountVip", Part<Text>("Vip"), "textTriesCountPremium", Part<Text>("Premium"), "textPrizeTitle", Part<Text>("Title"),
                "textPrizeDescription", Part<Text>("Description"), "textCountMarker", Part<Text>("Marker"),
                "wishIndicatorFood", GameObject.Find("food"), "wishIndicatorCosmetic", GameObject.Find("cosmetic"), "wishIndicatorShampoo", GameObject.Find("shampoo"),
                "triesCount", new[] { 1, 2, 3 }, "windowBuyPriceIndicator", Part<Text>("Price"), "windowBuyCountIndicator", Part<Text>("Count"),
                "prizesRegular", prizes, "prizesVip", prizes, "prizesPremium", prizes,
                "dayIndicators", Enumerable.Range(0, 3).Select(i => new DayIndicator { Active = new GameObject("Day" + i), Passive = new GameObject("Off" + i) }),
                "windowBuySettings", new[] { new WindowBuySettings { Price = 100 }, new WindowBuySettings { Price = 200 }, new WindowBuySettings { Price = 1 } }).gameObject.SetActive(true);
            Run(0.1f);
        }

        // Taps a balloon and waits for the prize window.
        private static void Shoot(BaloonGacha balloon)
        {
            // SendMessage stands in for a click on the balloon. The 2.1 s wait lets the prize
            // window come up before the next assertion.
            balloon.gameObject.SendMessage("OnMouseDown");
            Run(2.1f);
        }

        [Fact]
        public void DayQuestsShowProgressCompleteAndPayTheirRewardOnce()
        {
            PlayerPrefs.SetInt("TutorialCompleted", 1);
            PlayerPrefs.SetString("LastMiniGame", "Sushi");
            PlayerPrefs.SetInt("LastMiniGameTimeStart", 12);
            // Quest 0 needs two food buys and pays 30 gold. Quest 1 is already done on open
            // because the last mini game saved is Sushi. Quest 2 asks for Racing, so it stays at
            // 0.
            DayQuestController controller = Quests(Quest(DayQuestTask.BuyFood, 2, 30), Quest(DayQuestTask.Play, 1, 50, DayQuestGame.Sushi), Quest(DayQuestTask.Play, 1, 50));
            int foodRewards = 0, closed = 0;
            controller.OnTakeRewardFood += () => foodRewards++;
            controller.OnCloseWindow += () => closed++;

            Tap("DayQuestButton", "OnPress");
            Assert.True(Visible("QuestWindow") && !Visible("Reward0") && Visible("Reward1") && Visible("Done1"));
            // The expected "/2 0 1 0" reads as quest 0's target, then the current counts of quests
            // 0, 1 and 2.
            Assert.Equal("/2 0 1 0", Shown("Count0") + " " + Shown("Current0") + " " + Shown("Current1") + " " + Shown("Current2"));

            Tap("food", "Buy", 10);
            Assert.Equal("1", Shown("Current0"));
            Tap("food", "Buy", 10);
            Assert.True(Visible("Reward0") && Visible("Done0"));

            // The second PressTakeReward on the same quest must pay nothing. So 30 gold, one food
            // reward event and one close event are expected.
            Tap("DayQuest", "PressTakeReward", 0);
            Tap("DayQuest", "PressTakeReward", 0);
            Tap("DayQuest", "ShowWindow", false);
            Tap("DayQuestButton", "OnPress");
            Assert.True(!Visible("Reward0") && Visible("Reward1"));
            Assert.Equal("30 1 1", Purchaser.SavedGold + " " + foodRewards + " " + closed);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TheGameJustPlayedCompletingTheLastQuestHidesTheButtonsMarkWhicheverStartsFirst(bool buttonFirst)
        {
            PlayerPrefs.SetString("LastMiniGame", "Sushi");
            // With a single Sushi quest already done by the last game, neither the mark nor the
            // border may stay active, in either start order.
            Quests(buttonFirst, Quest(DayQuestTask.Play, 1, 50, DayQuestGame.Sushi));
            Assert.False(Visible("Mark") || Visible("Border"));
        }

        [Fact]
        public void YesterdaysQuestStartsAgainAndPaysAgainWhenDoneToday()
        {
            DateTime day = DateTime.Now.AddDays(-1);
            // Saved days use Month * 31 + Day, so the 3rd of month 3 gives 96. Days near a month
            // change can share values, but never in this test.
            int yesterday = day.Month * 31 + day.Day;
            PlayerPrefs.SetInt("TutorialCompleted", 1);
            // Saved quest keys are the prefix "0" plus the quest name DQ0. Yesterday's count,
            // completion day and paid flag must all be reset when the window opens today.
            PlayerPrefs.SetInt("0DayQuestDay", yesterday);
            PlayerPrefs.SetInt("0DQ0CurrentCount", 1);
            PlayerPrefs.SetInt("0DQ0DayCompleted", yesterday);
            PlayerPrefs.SetInt("0DQ0IsRewardTaken", 1);
            Quests(Quest(DayQuestTask.BuyFood, 1, 30));

            Tap("DayQuestButton", "OnPress");
            Assert.Equal("0", Shown("Current0"));
            Assert.False(Visible("Reward0") || Visible("Done0"));
            Tap("food", "Buy", 10);
            Tap("DayQuest", "PressTakeReward", 0);
            Assert.Equal(30, Purchaser.SavedGold);
        }

        [Fact]
        public void NewDayGivesStreakTicketsAndOneShotPaysItsPrizeWithItsTitle()
        {
            // One hour before local midnight is yesterday, so the streak of 1 grows to 2.
            // triesCount[2] then grants 3 regular tickets, and the third day indicator becomes the
            // active one.
            PlayerPrefs.SetString("EDB_LastVisit", (Midnight - 3600).ToString());
            PlayerPrefs.SetInt("EDB_Evereday", 1);
            // The diamond prize has weight 0, so only the 40-coin prize can come out.
            Bonus(Prize(5, 0, EveryDayBonusType.Diamond), Prize(40, 1));
            Assert.Equal("3 3", Shown("Regular") + " " + Shown("Marker"));

            Press("PressStartGame");
            Assert.True(Visible("Game") && Visible("Day2") && !Visible("Day0") && !Visible("Off2"));
            Press("PressRegular");
            BaloonGacha[] balloons = Balloons();
            // A regular round spends one ticket, 3 to 2, and puts up 3 balloons with one shot.
            Assert.Equal("3 2 1", balloons.Length + " " + Shown("Regular") + " " + Shown("Tries"));

            Shoot(balloons[0]);
            // The second balloon pays nothing because the round's single shot is spent. Gold stays
            // at 40.
            Shoot(balloons[1]);
            Assert.Equal("40 0", Purchaser.SavedGold + " " + Purchaser.SavedDiamond);
            Assert.Equal("Line 1 Eng / Line 2 Eng", Shown("Title") + " / " + Shown("Description"));
            Assert.True(Visible("CoinIcon40") && !Visible("DiamondIcon5"));
            Press("PressOk");
            Run(0.1f);
            Assert.True(Balloons().Length == 0 && !Visible("PrizeWindow"));
        }

        [Fact]
        public void TicketsBoughtWithTheCountButtonsOrRefusedWithoutMoneyStartVipAndPremiumRounds()
        {
            // 500 gold is enough for two VIP tickets at 200 each, leaving 100.
            Purchaser.SavedGold = 500;
            Bonus(Prize(40, 1));
            Press("PressVip");
            Assert.True(Visible("Shop") && Visible("Group6"));
            Press("PressAdd");
            Press("PressAdd");
            Press("PressAdd");
            // After three PressAdd presses the window expects 2 tickets for 400 gold.
            Assert.Equal("400 2", Shown("Price") + " " + Shown("Count"));
            Press("PressBuyGachaOk");
            Assert.Equal(100, Purchaser.SavedGold);
            Assert.True(Shown("Vip") == "2" && !Visible("BuyTickets"));

            Press("PressVip");
            BaloonGacha[] balloons = Balloons();
            // A VIP round shows 6 balloons and allows 2 shots. Two 40-coin prizes bring the 100
            // gold left to 180.
            Assert.Equal("6 2", balloons.Length + " " + Shown("Tries"));
            Shoot(balloons[0]);
            Press("PressOk");
            Shoot(balloons[1]);
            Assert.Equal(180, Purchaser.SavedGold);
            Press("PressOk");

            Press("PressPremium");
            // There are no diamonds yet, so buying premium must open the no-money window on its
            // diamond part only.
            Press("PressBuyGachaOk");
            Assert.True(Visible("NoMoney") && Visible("NoDiamond") && !Visible("NoGold"));
            Billing.AllowNextPurchase("diamond1");
            Tap("Purchaser", "BuyDiamond1");
            Press("PressRemove");
            Assert.Equal("1", Shown("Price"));
            Press("PressBuyGachaOk");
            Assert.Equal("0 1", Purchaser.SavedDiamond + " " + Shown("Premium"));
            Press("PressPremium");
            Run(0.1f);
            // A premium round shows 9 balloons and allows 3 shots.
            Assert.Equal("9 3", Balloons().Length + " " + Shown("Tries"));
        }

        [Theory]
        [InlineData(10, 4, 1)]
        [InlineData(-10, 5, 4)] // the last entry repeats, added to the ticket kept
        [InlineData(-86400 + 10, 5, 4)]
        [InlineData(-86400 - 10, 0, 2)] // a broken streak grants the first entry
        public void StreakGrowsOnlyForAVisitTheDayBefore(int fromMidnight, int streak, int tickets)
        {
            PlayerPrefs.SetString("EDB_LastVisit", (Midnight + fromMidnight).ToString());
            // A streak of 4 with a visit today keeps both values. After a visit yesterday it
            // becomes 5, and the last triesCount entry, 3, is added to the 1 kept.
            PlayerPrefs.SetInt("EDB_Evereday", 4);
            PlayerPrefs.SetInt("GachaRegular", 1);
            Bonus(Prize(40, 1));
            Assert.Equal(streak, PlayerPrefs.GetInt("EDB_Evereday"));
            Assert.Equal(tickets, PlayerPrefs.GetInt("GachaRegular"));
        }

        [Theory]
        [InlineData(1, 0, 0, 1)]
        [InlineData(0, 1, 0, 10)]
        [InlineData(0, 0, 1, 100)]
        public void OnlyAPrizeWithWeightCanBeWon(int first, int second, int third, int gold)
        {
            PlayerPrefs.SetInt("GachaRegular", 1);
            // Exactly one prize has weight 1 per case, so a single shot must pay that prize's
            // gold.
            Bonus(Prize(1, first), Prize(10, second), Prize(100, third));
            Press("PressRegular");
            Shoot(Balloons()[0]);
            Assert.Equal(gold, Purchaser.SavedGold);
        }
    }
}
