/*
 * Builds the rooms scene in code and writes the zip bundles it loads. WriteBundles writes two
 * archives per room, one of graphics and weather entries and one of sound entries, all empty.
 * Create builds the UI under an active Canvas and puts each scene script on an inactive holder. It
 * fills each script's fields through Inspector.Set and only then activates the holders in a fixed
 * order, so each wakes with its references already set. The schedule, zones, room and girl data
 * and the prefabs all come from RoomNames and Zones, so a room or zone name must match in every
 * place it appears, bundle names included.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using UnityEngine;
using UnityEngine.UI;
using Core;

namespace Example
{
    /// <summary>
    /// The main parts of the rooms scene that MainScene.Create builds.
    /// </summary>
    public class MainSceneParts
    {
        public GameController GameController;
        public Configurator Configurator;
        public RegimeConfigurator RegimeConfigurator;
        public QuestionAndAnswersCsv QuestionAndAnswers;
        public Purchaser Purchaser;
        public LoadBundle LoadBundle;
        public Room Room;
        public Mood Mood;
        /// <summary>
        /// The three need bars come from NeedBar and share the scene's Purchaser; they differ only
        /// in their object names and the keys "food", "cosmetic" and "shampoo".
        /// </summary>
        public WishIndicator Food;
        public WishIndicator Cosmetic;
        public WishIndicator Shampoo;
        public RegimeScroll RegimeScroll;
        public ButtonUnlockRoom ButtonUnlockRoom;
        public Visit Visit;
        public Tryst Tryst;

        public GameObject Canvas;
        public GameObject RegimeView;
        public GameObject RoomView;
        public GameObject WindowShop;
        public GameObject WindowNoMoney;
        public GameObject WindowRoomInfo;
        public GameObject VisitWindow;
        public GameObject VisitBuyWindow;
        public GameObject PhraseBubble;
        public Text PhraseText;
        public Text TimerText;
        public Text GoldText;
        public Text DiamondText;
        /// <summary>
        /// Graphics and Weather both sit under RoomView and are handed to LoadBundle as its
        /// graphicsParent and weatherParent, so whatever appears under them is what the room shows.
        /// </summary>
        public Transform Graphics;
        public Transform Weather;

        // Room button prefabs by room name, and the zone label prefab.
        public Dictionary<string, GameObject> RoomButtonPrefabs = new Dictionary<string, GameObject>();
        /// <summary>
        /// Built once in Create and given to RegimeScroll as zonaTimePrefab.
        /// </summary>
        public GameObject ZonaTimePrefab;
    }

    /// <summary>
    /// Builds the rooms scene (2_Rooms) from the game's classes as the scene file holds it: one
    /// girl ("0"), her day in four zones, seven rooms, one of them locked.
    /// </summary>
    public static class MainScene
    {
        /// <summary>
        /// The prefix of every bundle file and asset path: "0" + "Kitchen" lowercased gives the
        /// bundle "0kitchen", and asset paths start with "0/Kitchen/".
        /// </summary>
        public const string Girl = "0";
        /// <summary>
        /// The only room whose Price entry in RoomPropetries is not 0; it costs LockedRoomPrice
        /// there.
        /// </summary>
        public const string LockedRoom = "Garden";
        public const int LockedRoomPrice = 750;

        /// <summary>
        /// The order matters: Zone reads a zone's name as Zones[number], and ZonaTimePrefab makes
        /// its icons in this order, so "NightIcon" is icons[0].
        /// </summary>
        public static readonly string[] Zones = { "Night", "Morning", "Day", "Evening" };
        /// <summary>
        /// Each name is used as a dictionary key for its button prefab and as a literal in Regimes
        /// and GirlZones; a name missing from this array makes RoomPropetries throw a
        /// KeyNotFoundException when it looks up a prefab.
        /// </summary>
        public static readonly string[] RoomNames = { "Bedroom", "Bathroom", "Kitchen", "Living", "Garden", "Balcony", "Library" };

        // Graphics of the girl per mood band (Room.moodGraphics) and their variants.
        static readonly string[] moodGraphics = { "angry", "sad", "middle", "fun", "happy" };
        /// <summary>
        /// Variants are numbered from 1, so each room bundle holds 5 moods × 3 = 15 graphics
        /// entries plus 7 weather entries, 22 in all.
        /// </summary>
        const int graphicsVariants = 3;
        // Weather groups Location gives GameController.WeatherPath.
        static readonly string[] weatherGroups = { "Clear", "Clouds", "Rain", "Drizzle", "Snow", "Thunderstorm", "Atmosphere" };
        /// <summary>
        /// The same count sets the sound entries in each language bundle and CountOfQa in each
        /// room's properties, so the two stay equal.
        /// </summary>
        const int countOfQa = 5;

        /// <summary>
        /// Writes the room bundles LoadBundle and DownloaderAllRooms fetch: girl + room and girl +
        /// room + language ("0kitchen", "0kitcheneng"), zip archives of blank entries named as
        /// Room.UpdateWindow asks for them ("0/Kitchen/happy2", "0/Kitchen/Clear").
        /// </summary>
        public static void WriteBundles(string folder)
        {
            // CreateDirectory does nothing if the folder already exists, so writing again into the
            // same folder works.
            Directory.CreateDirectory(folder);
            foreach (string room in RoomNames)
            {
                // For "Kitchen" this gives "0/Kitchen/". Entry names keep their case while the
                // file names below are lowercased.
                string path = Girl + "/" + room + "/";
                List<string> assets = new List<string>();
                foreach (string mood in moodGraphics)
                {
                    for (int i = 1; i <= graphicsVariants; i++)
                    {
                        // Gives "0/Kitchen/angry1" through "0/Kitchen/happy3".
                        assets.Add(path + mood + i);
                    }
                }
                foreach (string weather in weatherGroups)
                {
                    assets.Add(path + weather);
                }
                // Uses the same expression as BundleName in RoomPropetries, so the file "0kitchen"
                // (no extension) is the one the room names; change both together.
                WriteBundle(Path.Combine(folder, (Girl + room).ToLower()), assets);

                List<string> sounds = new List<string>();
                for (int i = 1; i <= countOfQa; i++)
                {
                    // Gives "0/Kitchen/Sounds/Eng1" to "Eng5" inside the file "0kitcheneng".
                    sounds.Add(path + "Sounds/Eng" + i);
                }
                WriteBundle(Path.Combine(folder, (Girl + room + "Eng").ToLower()), sounds);
            }
        }

        static void WriteBundle(string file, List<string> assets)
        {
            // ZipFile.Open in Create mode throws an IOException if the file already exists, so an
            // earlier copy is removed first.
            if (File.Exists(file))
            {
                File.Delete(file);
            }
            using (ZipArchive zip = ZipFile.Open(file, ZipArchiveMode.Create))
            {
                foreach (string asset in assets)
                {
                    // Each entry is created with no content; the archive is written out when the
                    // using block disposes it.
                    zip.CreateEntry(asset);
                }
            }
        }

        /// <summary>
        /// Creates the scene; its LoadBundle fetches bundles from bundleFolder (a folder or an
        /// address). The schedule is built on the first frame (RegimeScroll.Start).
        /// </summary>
        public static MainSceneParts Create(string bundleFolder)
        {
            // The order below matters: button prefabs exist before RoomPropetries reads them, and
            // each script gets all of its fields before the activation block at the end.
            MainSceneParts parts = new MainSceneParts();

            // Room button prefabs and the zone label prefab.
            foreach (string room in RoomNames)
            {
                // Every name in RoomNames gets a prefab here, which guarantees the lookup in
                // RoomPropetries finds each room.
                parts.RoomButtonPrefabs[room] = RoomButtonPrefab(room);
            }
            parts.ZonaTimePrefab = ZonaTimePrefab();

            // GameController with its configurators.
            GameObject controllerObject = Make("GameController", null);
            parts.GameController = controllerObject.AddComponent<GameController>();
            // Field names are passed as strings, so the compiler does not check them against the
            // components; a renamed field breaks only when this runs.
            Inspector.Set(parts.GameController, "scoreForLevel", new List<int> { 0, 100, 250, 500, 1000, 2000 });
            Inspector.Set(parts.GameController, "regimes", Regimes());
            Inspector.Set(parts.GameController, "roomPropetries", RoomPropetries(parts.RoomButtonPrefabs));
            // Index 1 selects "Everyday" in the array Regimes returns.
            Inspector.Set(parts.GameController, "currentRegime", 1);
            Inspector.Set(parts.GameController, "music", controllerObject.AddComponent<AudioSource>());
            parts.Configurator = controllerObject.AddComponent<Configurator>();
            // One entry, for the single girl the scene holds.
            Inspector.Set(parts.Configurator, "girlPropetries", new[] { GirlPropetries() });
            Inspector.Set(parts.Configurator, "trystTime", 4f);
            parts.RegimeConfigurator = controllerObject.AddComponent<RegimeConfigurator>();
            Inspector.Set(parts.RegimeConfigurator, "girlZones", new[] { GirlZones() });

            // No fields are set on this component.
            GameObject qaObject = Make("QuestionAndAnswers", null);
            parts.QuestionAndAnswers = qaObject.AddComponent<QuestionAndAnswersCsv>();

            // Unlike Make, this object starts active, so plain Ui children under it are live at
            // once, while the script holders made with Make stay inactive until the end.
            GameObject canvas = new GameObject("Canvas");
            parts.Canvas = canvas;

            // Shop and money.
            GameObject purchaserObject = Make("Purchaser", canvas);
            parts.GoldText = Ui<Text>("GoldText", canvas);
            parts.DiamondText = Ui<Text>("DiamondText", canvas);
            parts.WindowShop = Window("WindowShop", canvas);
            // The groups are passed in this order: coins, diamonds, goods.
            GameObject[] groups = new[] { Ui("ShopCoins", parts.WindowShop), Ui("ShopDiamonds", parts.WindowShop), Ui("ShopGoods", parts.WindowShop) };
            parts.WindowNoMoney = Window("WindowNoMoney", canvas);
            // Both labels are visible objects inside the hidden WindowNoMoney, so they appear only
            // when that window is shown.
            GameObject noMoneyGold = Label("NoMoneyGold", parts.WindowNoMoney, "Not enough coins");
            GameObject noMoneyDiamond = Label("NoMoneyDiamond", parts.WindowNoMoney, "Not enough diamonds");
            CloseButton("CloseNoMoney", parts.WindowNoMoney);
            parts.Purchaser = purchaserObject.AddComponent<Purchaser>();
            Inspector.Set(parts.Purchaser, "windowShop", parts.WindowShop);
            Inspector.Set(parts.Purchaser, "groups", groups);
            Inspector.Set(parts.Purchaser, "windowNoMoney", parts.WindowNoMoney);
            Inspector.Set(parts.Purchaser, "noMoneyGold", noMoneyGold);
            Inspector.Set(parts.Purchaser, "noMoneyDiamond", noMoneyDiamond);
            Inspector.Set(parts.Purchaser, "goldIndicator", parts.GoldText);
            Inspector.Set(parts.Purchaser, "diamondIndicator", parts.DiamondText);

            // The two views: the day schedule and the room.
            parts.RegimeView = Ui("Regime", canvas);
            parts.RoomView = Window("RoomView", canvas);
            parts.Graphics = Ui("Graphics", parts.RoomView).transform;
            parts.Weather = Ui("Weather", parts.RoomView).transform;
            parts.PhraseBubble = Window("PhraseBubble", parts.RoomView);
            parts.PhraseText = Ui<Text>("PhraseText", parts.PhraseBubble);

            // This holder has no parent, so it is outside the Canvas; it reaches the room only
            // through the two parents set below.
            GameObject loadBundleObject = Make("LoadBundle", null);
            parts.LoadBundle = loadBundleObject.AddComponent<LoadBundle>();
            Inspector.Set(parts.LoadBundle, "bundlesAddress", bundleFolder);
            Inspector.Set(parts.LoadBundle, "bundleVersion", 1);
            Inspector.Set(parts.LoadBundle, "graphicsParent", parts.Graphics);
            Inspector.Set(parts.LoadBundle, "weatherParent", parts.Weather);

            GameObject roomObject = Make("Room", canvas);
            parts.Room = roomObject.AddComponent<Room>();
            Inspector.Set(parts.Room, "regimeView", parts.RegimeView);
            Inspector.Set(parts.Room, "roomView", parts.RoomView);
            Inspector.Set(parts.Room, "phraseBubble", parts.PhraseBubble);
            Inspector.Set(parts.Room, "phraseText", parts.PhraseText);

            // Heart meter and relation level.
            GameObject moodObject = Make("Mood", canvas);
            Animator heart = Ui<Animator>("Heart", moodObject);
            GameObject addMoodText = Ui("AddMoodText", moodObject);
            addMoodText.AddComponent<Text>();
            // The Text and the Animator sit on the same object, so the animator plays on the
            // object that shows the added mood.
            Animator addMoodTextAnimator = addMoodText.AddComponent<Animator>();
            Text relationLevelText = Ui<Text>("RelationLevelText", moodObject);
            Image relation = Ui<Image>("Relation", moodObject);
            GameObject effectObject = Ui("LevelEffect", moodObject);
            ParticleSystem effect = effectObject.AddComponent<ParticleSystem>();
            effectObject.AddComponent<AudioSource>();
            // WindowDayLimit is made with Label and is active itself, but it shows only while its
            // hidden parent, WindowLevelInfo, is shown.
            GameObject windowInfo = Window("WindowLevelInfo", moodObject);
            GameObject textAboutLevels = Label("TextAboutLevels", windowInfo, "Raise her mood to gain relation points");
            GameObject windowDayLimit = Label("WindowDayLimit", windowInfo, "Today's relation limit is reached");
            parts.Mood = moodObject.AddComponent<Mood>();
            Inspector.Set(parts.Mood, "addMoodTextAnimator", addMoodTextAnimator);
            Inspector.Set(parts.Mood, "heartAnimator", heart);
            Inspector.Set(parts.Mood, "relationLevelText", relationLevelText);
            Inspector.Set(parts.Mood, "windowInfo", windowInfo);
            Inspector.Set(parts.Mood, "windowDayLimit", windowDayLimit);
            Inspector.Set(parts.Mood, "relation", relation);
            Inspector.Set(parts.Mood, "effect", effect);
            Inspector.Set(parts.Mood, "textAboutLevels", textAboutLevels);

            // Need bars.
            parts.Food = NeedBar("FoodBar", "food", canvas, parts.Purchaser);
            parts.Cosmetic = NeedBar("CosmeticBar", "cosmetic", canvas, parts.Purchaser);
            parts.Shampoo = NeedBar("ShampooBar", "shampoo", canvas, parts.Purchaser);

            // Date booking, on the schedule.
            GameObject trystObject = Make("Tryst", parts.RegimeView);
            Slider trystProgress = Ui<Slider>("TrystProgress", trystObject);
            GameObject trystPrice = Ui("TrystBuy", trystObject);
            Text trystPriceText = Ui<Text>("TrystPriceText", trystPrice);
            GameObject windowProgress = Window("WindowTrystProgress", trystObject);
            Text necessaryLevelText = Ui<Text>("NecessaryLevelText", windowProgress);
            CloseButton("CloseTrystProgress", windowProgress);
            GameObject windowSetTryst = Window("WindowSetTryst", trystObject);
            Text setTrystTimeText = Ui<Text>("SetTrystTimeText", windowSetTryst);
            GameObject windowTrystHasSet = Window("WindowTrystHasSet", trystObject);
            Text trystHasSetTimeText = Ui<Text>("TrystHasSetTimeText", windowTrystHasSet);
            // Made with Window, so the reverse button starts hidden until Tryst shows it.
            GameObject buttonReverse = Window("TrystReverse", trystObject);
            GameObject setTrystBubble = Window("SetTrystBubble", trystObject);
            Ui<Text>("SetTrystBubbleText", setTrystBubble).text = "Choose the time of the date";
            parts.Tryst = trystObject.AddComponent<Tryst>();
            Inspector.Set(parts.Tryst, "sliderProgress", trystProgress);
            Inspector.Set(parts.Tryst, "windowProgress", windowProgress);
            Inspector.Set(parts.Tryst, "windowSetTryst", windowSetTryst);
            Inspector.Set(parts.Tryst, "buttonReverse", buttonReverse);
            Inspector.Set(parts.Tryst, "timeIndicatorSetTryst", setTrystTimeText);
            Inspector.Set(parts.Tryst, "windowTrystHasSet", windowTrystHasSet);
            Inspector.Set(parts.Tryst, "timeIndicatorTrystHasSet", trystHasSetTimeText);
            Inspector.Set(parts.Tryst, "necessaryLevelIndicator", necessaryLevelText);
            Inspector.Set(parts.Tryst, "setTrystBubble", setTrystBubble);
            Inspector.Set(parts.Tryst, "priceIndicator", trystPriceText);
            // One price, 3.
            Inspector.Set(parts.Tryst, "price", new[] { 3 });

            // The schedule and the window of a locked room.
            GameObject scrollObject = Make("RegimeScroll", parts.RegimeView);
            GameObject content = Ui("Content", scrollObject);
            RectTransform contentRect = content.AddComponent<RectTransform>();
            Transform path = Ui("Path", content).transform;
            Scrollbar scrollbar = Ui<Scrollbar>("Scrollbar", scrollObject);
            parts.WindowRoomInfo = Window("WindowRoomInfo", parts.RegimeView);
            Image roomIcon = Ui<Image>("RoomIcon", parts.WindowRoomInfo);
            // The unlock button lives inside the hidden WindowRoomInfo, so activating it at the
            // end marks it active but it is not active in the hierarchy until the window opens.
            GameObject unlockObject = Make("ButtonUnlock", parts.WindowRoomInfo);
            Text unlockCoins = PriceText("PriceCoins", unlockObject);
            Text unlockRelationLevel = PriceText("PriceRelationLevel", unlockObject);
            Text unlockDiamonds = PriceText("PriceDiamonds", unlockObject);
            GameObject notEnough = Label("NotEnough", unlockObject, "Not enough to unlock");
            // Label objects start visible, so this one is hidden explicitly.
            notEnough.SetActive(false);
            CloseButton("CloseRoomInfo", parts.WindowRoomInfo);
            // RegimeScroll and ButtonUnlockRoom point at each other: both components must exist
            // before either reference is set, which is why buttonUnlockRoom is given to
            // RegimeScroll only after the button is built.
            parts.RegimeScroll = scrollObject.AddComponent<RegimeScroll>();
            Inspector.Set(parts.RegimeScroll, "contentRect", contentRect);
            Inspector.Set(parts.RegimeScroll, "scrollbar", scrollbar);
            Inspector.Set(parts.RegimeScroll, "path", path);
            Inspector.Set(parts.RegimeScroll, "zonaTimePrefab", parts.ZonaTimePrefab);
            Inspector.Set(parts.RegimeScroll, "windowRoomInfo", parts.WindowRoomInfo);
            Inspector.Set(parts.RegimeScroll, "roomIcon", roomIcon);
            parts.ButtonUnlockRoom = unlockObject.AddComponent<ButtonUnlockRoom>();
            Inspector.Set(parts.ButtonUnlockRoom, "regimeScroll", parts.RegimeScroll);
            Inspector.Set(parts.ButtonUnlockRoom, "purchaser", parts.Purchaser);
            Inspector.Set(parts.ButtonUnlockRoom, "priceIndicatorCoins", unlockCoins);
            Inspector.Set(parts.ButtonUnlockRoom, "priceIndicatorRelationLevel", unlockRelationLevel);
            Inspector.Set(parts.ButtonUnlockRoom, "priceIndicatorDiamonds", unlockDiamonds);
            Inspector.Set(parts.ButtonUnlockRoom, "notEnough", notEnough);
            Inspector.Set(parts.RegimeScroll, "buttonUnlockRoom", parts.ButtonUnlockRoom);

            // Visit timer: the component stays active on both views, its window is in the room.
            GameObject visitObject = Make("Visit", canvas);
            parts.VisitWindow = Window("VisitWindow", parts.RoomView);
            parts.TimerText = Ui<Text>("TimerText", parts.VisitWindow);
            parts.VisitBuyWindow = Window("VisitBuyWindow", parts.VisitWindow);
            Text visitPrice = Ui<Text>("VisitPriceText", parts.VisitBuyWindow);
            // Both price icons are built; they sit inside the hidden VisitBuyWindow.
            GameObject visitDiamond = Ui("VisitPriceDiamond", parts.VisitBuyWindow);
            GameObject visitCoins = Ui("VisitPriceCoins", parts.VisitBuyWindow);
            parts.Visit = visitObject.AddComponent<Visit>();
            Inspector.Set(parts.Visit, "window", parts.VisitWindow);
            Inspector.Set(parts.Visit, "windowBuy", parts.VisitBuyWindow);
            Inspector.Set(parts.Visit, "timerText", parts.TimerText);
            Inspector.Set(parts.Visit, "priceIndicator", visitPrice);
            Inspector.Set(parts.Visit, "priceIconDiamond", visitDiamond);
            Inspector.Set(parts.Visit, "priceIconCoins", visitCoins);
            Inspector.Set(parts.Visit, "purchaser", parts.Purchaser);
            Inspector.Set(parts.Visit, "regimeScroll", parts.RegimeScroll);

            // Loaded in the order the scene wakes them: the controller first, the schedule last.
            controllerObject.SetActive(true);
            qaObject.SetActive(true);
            purchaserObject.SetActive(true);
            loadBundleObject.SetActive(true);
            roomObject.SetActive(true);
            moodObject.SetActive(true);
            // The need bars are reached through their components, since NeedBar returns the
            // component rather than the holder.
            parts.Food.gameObject.SetActive(true);
            parts.Cosmetic.gameObject.SetActive(true);
            parts.Shampoo.gameObject.SetActive(true);
            trystObject.SetActive(true);
            // Its parent WindowRoomInfo stays hidden, so this only sets the button's own active
            // flag.
            unlockObject.SetActive(true);
            visitObject.SetActive(true);
            scrollObject.SetActive(true);
            // The caller keeps the returned parts to reach the views and texts; nothing else holds
            // them.
            return parts;
        }

        #region Scene data

        /// <summary>
        /// The hours rise from 0 to 21 and each of the seven rooms appears once; the 15:00 Garden
        /// entry is the locked room.
        /// </summary>
        static Regimes[] Regimes()
        {
            GirlRegime[] day =
            {
                Entry(0f, "Bedroom"),
                Entry(7f, "Bathroom"),
                Entry(8.5f, "Kitchen"),
                Entry(12f, "Living"),
                Entry(15f, "Garden"),
                Entry(18f, "Balcony"),
                Entry(21f, "Library"),
            };
            // GameController.currentRegime and Visit read regime 1; regime 0 is not used here.
            return new[]
            {
                new Regimes { regimName = "Weekend", regimes = new[] { new GirlsRegime { girlsRegimes = day } } },
                new Regimes { regimName = "Everyday", regimes = new[] { new GirlsRegime { girlsRegimes = day } } },
            };
        }

        /// <summary>
        /// The hour is a float in hours, so 8.5f is half past eight.
        /// </summary>
        static GirlRegime Entry(float hour, string room)
        {
            return new GirlRegime { Hour = hour, RoomName = room };
        }

        /// <summary>
        /// The four zones cover 0 to 24 with no gap, each TimeOut equal to the next TimeIn, and
        /// each day entry falls in the zone that lists its room; Garden at 15 falls in zone 2, from
        /// 12 to 18.
        /// </summary>
        static GirlZones GirlZones()
        {
            return new GirlZones
            {
                Zones = new[]
                {
                    Zone(0, 0f, 7f, "Bedroom"),
                    Zone(1, 7f, 12f, "Bathroom", "Kitchen"),
                    Zone(2, 12f, 18f, "Living", "Garden"),
                    Zone(3, 18f, 24f, "Balcony", "Library"),
                }
            };
        }

        /// <summary>
        /// number must be from 0 to 3, or Zones[number] throws an IndexOutOfRangeException. Called
        /// with no rooms, it gives an empty ZonaRooms array.
        /// </summary>
        static Zona Zone(int number, float timeIn, float timeOut, params string[] rooms)
        {
            ZonaRoom[] zonaRooms = new ZonaRoom[rooms.Length];
            for (int i = 0; i < rooms.Length; i++)
            {
                zonaRooms[i] = new ZonaRoom { Name = rooms[i] };
            }
            return new Zona { Number = number, Name = Zones[number], TimeIn = timeIn, TimeOut = timeOut, ZonaRooms = zonaRooms };
        }

        /// <summary>
        /// Every price field is a one-element array; only LockedRoom gets a nonzero Price. For
        /// "Garden" this gives BundleName "0garden", Price { 750 } and CountOfQa { 5 }.
        /// </summary>
        static RoomPropetries[] RoomPropetries(Dictionary<string, GameObject> buttonPrefabs)
        {
            RoomPropetries[] rooms = new RoomPropetries[RoomNames.Length];
            for (int i = 0; i < RoomNames.Length; i++)
            {
                string room = RoomNames[i];
                rooms[i] = new RoomPropetries
                {
                    RoomName = room,
                    BundleName = (Girl + room).ToLower(),
                    Price = new[] { room == LockedRoom ? LockedRoomPrice : 0 },
                    RelationLevel = new[] { 0 },
                    PriceInDiamonds = new[] { 0 },
                    PriceDonate = new[] { 0 },
                    buttonPrefab = buttonPrefabs[room],
                    CountOfQa = new[] { countOfQa },
                };
            }
            return rooms;
        }

        /// <summary>
        /// Five bands, as many as the moodGraphics entries, each with four chances and four
        /// actions. Down each column the chances rise from the first band to the last, e.g. 0.3,
        /// 0.5, 0.7, 0.8, 0.9, and only the last band has MoodFactor 0.5.
        /// </summary>
        static GirlPropetries GirlPropetries()
        {
            return new GirlPropetries
            {
                LevelForTryst = 3,
                BanTimes = new[] { 60, 300, 900, 1800 },
                MoodPropetries = new[]
                {
                    Band(new[] { 0.3f, 0.2f, 0.1f, 0.05f }, new[] { 5f, 5f, 10f, 10f }, 1f),
                    Band(new[] { 0.5f, 0.3f, 0.2f, 0.1f }, new[] { 5f, 10f, 10f, 15f }, 1f),
                    Band(new[] { 0.7f, 0.5f, 0.3f, 0.2f }, new[] { 5f, 10f, 15f, 20f }, 1f),
                    Band(new[] { 0.8f, 0.6f, 0.4f, 0.3f }, new[] { 5f, 10f, 15f, 20f }, 1f),
                    Band(new[] { 0.9f, 0.7f, 0.5f, 0.4f }, new[] { 5f, 10f, 15f, 20f }, 0.5f),
                }
            };
        }

        /// <summary>
        /// The arrays are stored as passed, not copied, so each band keeps the array its caller
        /// built.
        /// </summary>
        static MoodPropetries Band(float[] chances, float[] actions, float moodFactor)
        {
            return new MoodPropetries { Chances = chances, Actions = actions, MoodFactor = moodFactor };
        }

        #endregion

        #region Prefabs

        /// <summary>
        /// A room button: the button picture, the girl's chibi, the hour, the date mark, the
        /// mini-game mark, the keyhole of a locked room and its prices.
        /// </summary>
        static GameObject RoomButtonPrefab(string room)
        {
            // The prefab is named after the room, e.g. "Kitchen".
            GameObject prefab = Engine.Prefab(room);
            prefab.AddComponent<Image>();
            Image chibi = Ui<Image>("Chibi", prefab);
            // The chibi starts hidden, as do the marks and the price boxes below, which are built
            // with Window or PriceText.
            chibi.gameObject.SetActive(false);
            GameObject timeBox = Ui("TimeBox", prefab);
            Text timeText = Ui<Text>("Time", timeBox);
            GameObject trystIcon = Window("TrystIcon", prefab);
            GameObject miniGameIcon = Window("MiniGameIcon", prefab);
            GameObject keyhole = Window("Keyhole", prefab);
            GameObject selectedLight = Window("SelectedLight", prefab);
            // The three price texts have different names, so their boxes and texts stay distinct
            // under the same prefab, e.g. "PriceCoins" holds "PriceCoinsText".
            Text priceCoins = PriceText("PriceCoins", prefab);
            Text priceRelationLevel = PriceText("PriceRelationLevel", prefab);
            Text priceDiamonds = PriceText("PriceDiamonds", prefab);

            ButtonRoom button = prefab.AddComponent<ButtonRoom>();
            Inspector.Set(button, "girlsChibi", new[] { chibi });
            // One sprite, named after the room and built without a texture.
            Inspector.Set(button, "sprites", new[] { new Sprite { name = room } });
            Inspector.Set(button, "TimeText", timeText);
            Inspector.Set(button, "roomName", room);
            // The room name is lowercased, e.g. "unlock_kitchen".
            Inspector.Set(button, "productId", "unlock_" + room.ToLower());
            Inspector.Set(button, "trystIcon", trystIcon);
            // The button gets one-element arrays here: one chibi, one sprite and one mini-game
            // mark.
            Inspector.Set(button, "miniGameIcons", new[] { miniGameIcon });
            Inspector.Set(button, "keyhole", keyhole);
            Inspector.Set(button, "selectedLight", selectedLight);
            Inspector.Set(button, "priceIndicatorCoins", priceCoins);
            Inspector.Set(button, "priceIndicatorRelationLevel", priceRelationLevel);
            Inspector.Set(button, "priceIndicatorDiamonds", priceDiamonds);
            return prefab;
        }

        /// <summary>
        /// A zone label: its hours and one icon per zone.
        /// </summary>
        static GameObject ZonaTimePrefab()
        {
            GameObject prefab = Engine.Prefab("ZonaTime");
            Ui<Text>("ZonaTimeText", prefab);
            GameObject[] icons = new GameObject[Zones.Length];
            for (int i = 0; i < Zones.Length; i++)
            {
                // One hidden icon per zone, named from Zones, e.g. "NightIcon" to "EveningIcon",
                // in the order ZonaTime receives them.
                icons[i] = Window(Zones[i] + "Icon", prefab);
            }
            ZonaTime zonaTime = prefab.AddComponent<ZonaTime>();
            Inspector.Set(zonaTime, "icons", icons);
            return prefab;
        }

        #endregion

        #region Building

        /// <summary>
        /// name is the prefix of every child: "FoodBar" gives "FoodBarFill", "FoodBarAddText" and
        /// "FoodBarEmpty". key is passed through as it is.
        /// </summary>
        static WishIndicator NeedBar(string name, string key, GameObject parent, Purchaser purchaser)
        {
            GameObject bar = Make(name, parent);
            Image filled = Ui<Image>(name + "Fill", bar);
            GameObject addTextObject = Ui(name + "AddText", bar);
            // The Text and Animator share one object, as in the Mood setup.
            Text addText = addTextObject.AddComponent<Text>();
            Animator addTextAnimator = addTextObject.AddComponent<Animator>();
            // The empty mark starts hidden.
            GameObject zeroIndicator = Window(name + "Empty", bar);
            WishIndicator indicator = bar.AddComponent<WishIndicator>();
            Inspector.Set(indicator, "purchaser", purchaser);
            Inspector.Set(indicator, "key", key);
            Inspector.Set(indicator, "filled", filled);
            Inspector.Set(indicator, "addText", addText);
            Inspector.Set(indicator, "addTextAnimator", addTextAnimator);
            Inspector.Set(indicator, "zeroIndicator", zeroIndicator);
            return indicator;
        }

        // A price label inside its box, which the scripts show or hide.
        static Text PriceText(string name, GameObject parent)
        {
            // The box is hidden, so the text inside it shows only once a script activates the box.
            GameObject box = Window(name, parent);
            return Ui<Text>(name + "Text", box);
        }

        // An inactive object holding a script; it wakes when its fields are set and it is activated.
        static GameObject Make(string name, GameObject parent)
        {
            GameObject go = new GameObject(name);
            // The object is set inactive before it gets a parent, so it is never active in the
            // hierarchy while its fields are unset.
            go.SetActive(false);
            if (parent != null)
            {
                // Passing false keeps the local position, rotation and scale rather than the world
                // ones when parenting.
                go.transform.SetParent(parent.transform, false);
            }
            return go;
        }

        // A plain object of the UI.
        static GameObject Ui(string name, GameObject parent)
        {
            GameObject go = new GameObject(name);
            // parent must not be null here, or parent.transform throws a NullReferenceException;
            // only Make accepts a null parent.
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        static T Ui<T>(string name, GameObject parent) where T : Component
        {
            // The component goes on a new child named name, not on parent itself.
            return Ui(name, parent).AddComponent<T>();
        }

        // A window or mark hidden until a script shows it.
        static GameObject Window(string name, GameObject parent)
        {
            GameObject go = Ui(name, parent);
            go.SetActive(false);
            return go;
        }

        // A button that hides its window when pressed.
        static void CloseButton(string name, GameObject window)
        {
            GameObject button = Make(name, window);
            DeactivateOnPress deactivate = button.AddComponent<DeactivateOnPress>();
            // The button is a child of the window it hides, so hiding the window hides the button
            // with it. Pressing it sets only this one window inactive.
            Inspector.Set(deactivate, "deactiveObjects", new[] { window });
            Inspector.Set(deactivate, "state", false);
            // Activated at once because it needs no more fields; it shows only while its window is
            // shown.
            button.SetActive(true);
        }

        static GameObject Label(string name, GameObject parent, string text)
        {
            // The label starts active and shows only while its parent is active in the hierarchy.
            Text label = Ui<Text>(name, parent);
            label.text = text;
            return label.gameObject;
        }

        #endregion
    }
}
