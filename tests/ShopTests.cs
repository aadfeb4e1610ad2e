/*
 * Exercises the shop through the Purchaser: tiles built by Tile are tapped with Tap, where a first
 * press selects a tile and a second press buys it. The asserts then read the coin and diamond
 * counts, PlayerPrefs keys, and which named objects GameObject.Find can see. Shop must run first
 * in each test, because Tile and the other helpers wire the purchaser field it sets. The tests
 * cover coin and diamond goods, daily mood goods, store packs granted through Billing, temporary
 * goods, offers, the rate window, Blackjack's coin view, and how Discount changes the coins
 * needed.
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
    public class ShopTests : GameTest
    {
        /// <summary>
        /// Set by Shop and handed to every tile, bar and bonus built afterwards, so it is null
        /// until Shop has run.
        /// </summary>
        private Purchaser purchaser;

        /// <summary>
        /// GameObject.Find returns null for a missing or inactive object, so this throws in that
        /// case; check with Visible first when the object may be hidden.
        /// </summary>
        private static string Shown(string name) => GameObject.Find(name).GetComponent<Text>().text;

        /// <summary>
        /// GameObject.Find skips inactive objects, so anything made with Make counts as hidden
        /// until something activates it.
        /// </summary>
        private static bool Visible(string name) => GameObject.Find(name) != null;

        /// <summary>
        /// Uses the same seconds count as the saved timestamps, so a test can write FirstStartTime
        /// a set number of seconds back.
        /// </summary>
        private static int SecondsNow => (int)(DateTime.UtcNow - new DateTime(2018, 1, 1)).TotalSeconds;

        // GameController and the Purchaser with its no-money window.
        private GameController Shop()
        {
            // Added with no inspector fields, so the controller starts from its field defaults.
            GameController controller = Make("GameController").AddComponent<GameController>();
            controller.gameObject.SetActive(true);
            // Each name/value pair fills the matching inspector field, so the asserts can look up
            // NoMoney, NoGold and NoDiamond by name and read the counts through the Gold and
            // Diamonds texts.
            purchaser = Add<Purchaser>(Make("Purchaser"), "windowNoMoney", Make("NoMoney"), "noMoneyGold", Make("NoGold"),
                "noMoneyDiamond", Make("NoDiamond"), "goldIndicator", Part<Text>("Gold"), "diamondIndicator", Part<Text>("Diamonds"));
            // Make leaves the object inactive, so it is activated only after every field is set.
            purchaser.gameObject.SetActive(true);
            return controller;
        }

        // A shop tile; a daily one carries its ButtonGoodsTimer and Button.
        private ButtonGoods Tile(string name, IconMoverType type, int id, int price, int count, bool daily = false, params object[] more)
        {
            GameObject go = Make(name);
            go.AddComponent<Animator>();
            // Only daily tiles get a Button and a ButtonGoodsTimer; the timer's iconOff child is
            // looked up as name + "Off" to see whether the tile is locked.
            if (daily)
            {
                go.AddComponent<Button>();
                Add<ButtonGoodsTimer>(go, "iconOff", Make(name + "Off", go), "id", id);
            }
            // The fixed pairs come first and the pairs in more are appended after them, so
            // wishIndicator, priceType or everyDayBonus are set last. The selected object is a
            // child of the tile, while the Price and Count texts are read back as name + "Price"
            // and name + "Count".
            ButtonGoods goods = Add<ButtonGoods>(go, new object[] { "type", type, "id", id, "price", price, "count", count, "purchaser", purchaser,
                "iconPrefab", Engine.Prefab("FlyingIcon"), "icon", new GameObject(name + "Icon"), "finishPosition", new GameObject("Finish").transform,
                "selected", Make(name + "Selected", go), "priceIndicator", Part<Text>(name + "Price"), "countIndicator", Part<Text>(name + "Count") }
                .Concat(more).ToArray());
            // Activated last, so the tile starts with all of its fields already in place.
            go.SetActive(true);
            return goods;
        }

        /// <summary>
        /// The first press selects the tile and the second press buys it, as the FoodSelected
        /// asserts in the first test show.
        /// </summary>
        private static void Buy(string tile)
        {
            Tap(tile, "OnPress");
            Tap(tile, "OnPress");
        }

        [Fact]
        public void ResourceGoodsAreSelectedThenBoughtForCoinsAndFillTheNeedBar()
        {
            Shop();
            // 100 coins cover the Food price of 30 but leave no diamonds for the Ticket.
            purchaser.Gold = 100;
            GameObject bar = Make("food");
            WishIndicator food = Add<WishIndicator>(bar, "key", "food", "purchaser", purchaser, "filled", Part<Image>("FoodBar"),
                "addText", Part<Text>("FoodAdd"), "addTextAnimator", Part<Animator>("FoodAnim"), "zeroIndicator", new GameObject("FoodZero"));
            bar.SetActive(true);
            // Costs 30 coins for 10 units and is tied to the food bar through wishIndicator.
            Tile("Food", IconMoverType.Resources, 11, 30, 10, false, "wishIndicator", food);
            Tile("Ticket", IconMoverType.Gacha, 43, 5, 1, false, "priceType", PriceType.Diamond);
            Run(0.1f);
            // The count of 10 is shown as +100, the same text the bar's add indicator shows once
            // the units land.
            Assert.Equal("+100", Shown("FoodCount"));

            Tap("Food", "OnPress");
            Assert.True(Visible("FoodSelected"));
            // No diamonds: the window marks that currency, and selecting another tile drops the first.
            Tap("Ticket", "OnPress");
            Assert.True(Visible("NoMoney") && Visible("NoDiamond"));
            Assert.False(Visible("NoGold") || Visible("FoodSelected") || Visible("TicketSelected"));

            Buy("Food");
            // 100 − 30 = 70, and the Gold indicator shows the new count at once.
            Assert.Equal(70, purchaser.Gold);
            Assert.Equal("70", Shown("Gold"));
            // The selection is cleared and the tile's icon is hidden until the flying icon lands;
            // after Run(1.1f) the icon is found again.
            Assert.False(Visible("FoodSelected") || Visible("FoodIcon"));
            Run(1.1f);
            // The 10 units reach PlayerPrefs key 0food, and the bar fills to 0.1 for those 10
            // units.
            Assert.Equal(10f, PlayerPrefs.GetFloat("0food"));
            Assert.Equal(0.1f, GameObject.Find("FoodBar").GetComponent<Image>().fillAmount, 3);
            Assert.Equal("+100", Shown("FoodAdd"));
            Assert.True(Visible("FoodIcon") && purchaser.NecessaryThanks);

            // Coins spent elsewhere after selecting: the second press buys nothing and clears the selection.
            Tap("Food", "OnPress");
            // 20 coins is below the price of 30, so the second press finds too few coins.
            purchaser.Gold = 20;
            Tap("Food", "OnPress");
            Run(1.1f);
            Assert.Equal(20, purchaser.Gold);
            Assert.False(PlayerPrefs.GetFloat("0food") != 10f || Visible("FoodSelected"));
        }

        [Fact]
        public void MoodGoodsLockForTheDayAndGachaTicketsAreBoughtThroughTheDailyGift()
        {
            GameController controller = Shop();
            // 300 coins cover the 50-coin gift and still leave the 100 that the daily gift charges
            // for a ticket.
            purchaser.Gold = 300;
            // The first WindowBuySettings entry has Price 100, which is the ticket price the daily
            // gift charges.
            EveryDayBonus bonus = Add<EveryDayBonus>(Make("Bonus"), "purchaser", purchaser,
                "windowBuySettings", new[] { new WindowBuySettings { Price = 100 }, new WindowBuySettings(), new WindowBuySettings() },
                "textTriesCountRegular", Part<Text>("Regular"), "textCountMarker", Part<Text>("Marker"));
            // A daily mood tile that costs 50 coins for 20 mood.
            ButtonGoods gift = Tile("Gift", IconMoverType.Mood, 71, 50, 20, true);
            Tile("Tickets", IconMoverType.Gacha, 41, 100, 1, false, "everyDayBonus", bonus);
            Run(0.1f);
            Assert.False(Visible("GiftOff"));

            Buy("Gift");
            // 300 − 50 = 250.
            Assert.Equal(250, purchaser.Gold);
            Assert.True(Visible("GiftOff"));
            // Once bought, the daily tile's Button turns non-interactable and its Off icon
            // appears.
            Assert.False(gift.GetComponent<Button>().interactable);
            // The ticket tile only checks the coins; the daily gift charges its own ticket price.
            Buy("Tickets");
            Assert.Equal(250, purchaser.Gold);
            Run(1.1f);
            // GirlMood reaches 520 only after the flying icon lands, which takes the 1.1 s run.
            Assert.Equal(520f, controller.GirlMood);
            // 250 − 100: the daily gift charges its ticket price only once the run has passed.
            Assert.Equal(150, purchaser.Gold);
            // One regular gacha try is saved and shown on the Regular text.
            Assert.Equal(1, PlayerPrefs.GetInt("GachaRegular"));
            Assert.Equal("1", Shown("Regular"));

            // Shown again the same day, the mood goods start locked.
            Tile("GiftAgain", IconMoverType.Mood, 71, 50, 20, true);
            Run(0.1f);
            // The lock is read back on start, so a new tile with the same id 71 opens already
            // locked.
            Assert.True(Visible("GiftAgainOff"));
        }

        [Fact]
        public void RealMoneyPackIsUnpaidUntilTheStoreGrantsIt()
        {
            Shop();
            // Records the last id passed to OnPurchase, and stays null if no purchase completes.
            string bought = null;
            purchaser.OnPurchase += id => bought = id;
            // A price of 0 and a count of 1000 make this a real-money pack sold through the store.
            Tile("Pack", IconMoverType.Coins, 52, 0, 1000, false, "currencyIndicator", Part<Text>("PackCurrency"));
            Run(0.1f);
            // With no store price, the tile shows not available and an empty currency text.
            Assert.Equal("not available", Shown("PackPrice"));
            Assert.Equal("", Shown("PackCurrency"));
            Assert.Equal("1000", Shown("PackCount"));

            Buy("Pack");
            // Until Billing.AllowNextPurchase is called for coins1000, the purchase is refused: no
            // coins arrive, no key is saved, OnPurchase is not raised, and a log line containing
            // failed is written.
            Assert.False(purchaser.Gold != 0 || PlayerPrefs.HasKey(Purchaser.coins1000));
            Assert.Null(bought);
            Assert.Contains(Engine.Logs, l => l.Contains("failed"));

            Billing.AllowNextPurchase(Purchaser.coins1000);
            Buy("Pack");
            // Once granted, 1000 coins are added, the product key is saved, and OnPurchase
            // receives that product id.
            Assert.Equal(1000, purchaser.Gold);
            Assert.True(PlayerPrefs.HasKey(Purchaser.coins1000));
            Assert.Equal(Purchaser.coins1000, bought);
        }

        [Fact]
        public void TempGoodsAddLoveOnceWhenTheCoinsSuffice()
        {
            Shop();
            // 4 coins against a price of 5, with the saved love pool starting at 3.
            purchaser.Gold = 4;
            PlayerPrefs.SetInt("AddLove", 3);
            Add<TempGoods>(Make("Temp"), "purchaser", purchaser, "price", 5, "addMood", 7, "secondButton", new GameObject("Second")).gameObject.SetActive(true);

            Tap("Temp", "OnPress");
            Assert.Equal(4, purchaser.Gold);
            // With too few coins nothing is spent, and both the goods and the second button stay
            // visible.
            Assert.True(Visible("Temp") && Visible("Second"));

            purchaser.Gold = 5;
            Tap("Temp", "OnPress");
            // 5 − 5 = 0 coins, and love rises to 3 + 7 = 10.
            Assert.Equal(0, purchaser.Gold);
            Assert.Equal(10, ControllerSaveLove.GetLove());
            // After the purchase both the goods and the second button are hidden.
            Assert.False(Visible("Temp") || Visible("Second"));
        }

        /// <summary>
        /// HasBought comes from Make and so starts inactive; it is only found once the offer marks
        /// the product as bought.
        /// </summary>
        private static ElementsOfferButton Offer(string product) => new ElementsOfferButton
        {
            Button = Part<Button>(product + "Button"), Title = new GameObject(product + "Title"), HasBought = Make(product + "Bought"), ProductName = product
        };

        [Fact]
        public void OfferCountsDownFromTheFirstStartAndMarksBoughtProducts()
        {
            Shop();
            // OfferSkins is already saved as bought, so its button is expected to be locked and
            // its Bought mark shown.
            PlayerPrefs.SetInt("OfferSkins", 1);
            ElementsOfferButton premium = Offer("HasBoughtOfferPremium");
            Add<Offers>(Make("Offers"), "purchaser", purchaser, "offerStart", Make("OfferStart"), "offerSkinsNaoko", Make("Naoko"),
                "offerSkinsUna", Make("Una"), "offerSkinsIzumi", Make("Izumi"), "timer", Part<Text>("Timer"),
                "elementsOfferButtons", new[] { premium, Offer("OfferSkins") }).gameObject.SetActive(true);
            Tap("Offers", "ShowOfferStart");
            Run(0.1f);
            // A fresh first start leaves 24 hours; 23:59:59 allows for one second passing before
            // the read.
            Assert.Contains(Shown("Timer"), new[] { "24:00:00", "23:59:59" });
            Assert.True(Visible("OfferSkinsBought"));
            Assert.False(GameObject.Find("OfferSkinsButton").GetComponent<Button>().interactable);

            // Moving the first start 3600 s back shows one hour less, which shows the countdown
            // runs from FirstStartTime.
            PlayerPrefs.SetString("FirstStartTime", (SecondsNow - 3600).ToString());
            Run(0.1f);
            Assert.Contains(Shown("Timer"), new[] { "23:00:00", "22:59:59" });

            // Completing the purchase by product name marks that offer's elements: the button is
            // locked, the title is hidden and the Bought mark is shown.
            purchaser.CompletePurchase("HasBoughtOfferPremium");
            Assert.False(premium.Button.interactable || Visible("HasBoughtOfferPremiumTitle"));
            Assert.True(Visible("HasBoughtOfferPremiumBought"));
        }

        private static void RateWindow(string name)
        {
            // The window starts active, and the 0.1 s run gives RateApp the chance to hide it.
            Add<RateApp>(Make(name), "window", new GameObject(name + "Window")).gameObject.SetActive(true);
            Run(0.1f);
        }

        [Fact]
        public void RateWindowShowsFromTheThirdStartAndGivesADiamondAfterReturningFromTheStore()
        {
            // NumberStart is saved as 1 before the first controller, and on this start the window
            // stays hidden.
            PlayerPrefs.SetInt("NumberStart", 1);
            GameController controller = Shop();
            RateWindow("Second");
            Assert.False(Visible("SecondWindow"));

            UnityEngine.Object.Destroy(controller.gameObject);
            Engine.Frame();
            // A controller made again after the first is destroyed brings the window up, matching
            // the test's third start.
            Make("GameController").AddComponent<GameController>().gameObject.SetActive(true);
            RateWindow("Rate");
            Assert.True(Visible("RateWindow"));

            // Back after the 120 s allowed: not counted.
            Tap("Rate", "PressRateApp");
            Assert.Equal("http://play.google.com/store/apps/details?id=" + Application.identifier, Application.OpenedUrls.Last());
            // 121 s away is more than the 120 s allowed, so the return does not count and the
            // window stays.
            Run(121f);
            Tap("Rate", "OnApplicationFocus", true);
            Assert.True(Visible("RateWindow"));

            Tap("Rate", "PressRateApp");
            // A focus loss followed by a quick return counts, so the window closes.
            Tap("Rate", "OnApplicationFocus", false);
            Assert.True(Visible("RateWindow"));
            Tap("Rate", "OnApplicationFocus", true);
            Assert.False(Visible("RateWindow"));
            // The diamond does not reach Diamond at once; the Diamonds text shows 1 only after 1.1
            // s.
            Assert.Equal(0, purchaser.Diamond);
            Run(1.1f);
            Assert.Equal("1", Shown("Diamonds"));

            RateWindow("Later");
            // After rating, later rate windows stay hidden.
            Assert.False(Visible("LaterWindow"));

            // On the iPhone platform the rate button opens the App Store address built from
            // iOSAppID instead of the Play Store one.
            Application.platform = RuntimePlatform.IPhonePlayer;
            Add<RateApp>(Make("Ios"), "window", new GameObject("IosWindow"), "iOSAppID", "123").gameObject.SetActive(true);
            Run(0.1f);
            Tap("Ios", "PressRateApp");
            Assert.Equal("itms://itunes.apple.com/us/app/apple-store/123?mt=8", Application.OpenedUrls.Last());
        }

        [Fact]
        public void CoinsUseBlackjacksThreeKeysAndATamperedKeyIsNoticed()
        {
            Shop();
            purchaser.Gold = 1234;
            // 1234 + 6 = 1240, the total Blackjack's YouCoins text shows.
            ControllerSaveLove.AddCoins(6);
            Blackjack.Controller blackjack = Add<Blackjack.Controller>(Make("Blackjack"), "config", new Blackjack.Config(),
                "girlsCoinsIndicator", Part<Text>("GirlCoins"), "youCoinsIndicator", Part<Text>("YouCoins"));
            blackjack.gameObject.SetActive(true);
            Run(0.1f);
            Assert.Equal("1240", Shown("YouCoins"));
            blackjack.YouCoins = 2000;
            // Setting YouCoins writes straight through to purchaser.Gold.
            Assert.Equal(2000, purchaser.Gold);
            Assert.DoesNotContain(Engine.Logs, l => l.Contains("chitering") || l.Contains("disagree"));

            // A value written straight to the Gold key is not taken up: Gold stays 2000 and a
            // message containing disagree is logged.
            PlayerPrefs.SetInt("Gold", 99999);
            Assert.Equal(2000, purchaser.Gold);
            Assert.Contains(Engine.Logs, l => l.Contains("disagree"));
        }

        // Discount / 100 is integer division: below 100 % the full price is still needed.
        [Theory]
        [InlineData(0, 99, false)]
        [InlineData(50, 99, false)]
        [InlineData(50, 100, true)]
        [InlineData(100, 0, true)]
        public void DiscountLowersTheNeededCoinsOnlyAtAHundredPercent(int discount, int gold, bool selected)
        {
            Shop();
            purchaser.Discount = discount;
            purchaser.Gold = gold;
            Tile("Food", IconMoverType.Resources, 11, 100, 10);
            Run(0.1f);
            Tap("Food", "OnPress");
            // With a price of 100, a 50 % discount still needs all 100 coins, so 99 fails; at 100
            // % the need drops to zero, so even 0 coins select the tile.
            Assert.Equal(selected, Visible("FoodSelected"));
            Assert.Equal(!selected, Visible("NoGold"));
        }
    }
}
