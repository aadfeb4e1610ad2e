/*
 * Runs a daily ticket bonus and a balloon-shooting gacha with three tiers. Init, called from
 * Start, compares the saved last-visit time with the current day to advance, hold or reset a
 * streak day, and grants that day's regular tickets. Ticket counts live in PlayerPrefs behind the
 * Count properties, whose setters also refresh the labels and the total marker. A tier button
 * spends one ticket, sets the shots for the round and spawns balloons. PrizePrefab rolls a
 * weighted prize into currentPrize, and ShootBaloon schedules WindowPrizeShow to display and award
 * it. gachaType, set by the tier buttons, picks the prize table, prefab, price and currency
 * everywhere else.
 */
using System.Collections.Generic;
using System;
using Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EveryDayBonus : MonoBehaviour
{
    private GameController gameController;
    [SerializeField]
    private GameObject windowGame;
    [SerializeField]
    private GameObject windowPrize;
    [SerializeField]
    private GameObject windowBuyTickets;
    [HideInInspector]
    public int MoodMiniGameFactor = 0;
    [HideInInspector]
    public int Discount = 0; //Скидка

    [SerializeField] private GameObject prefabBaloonRegular;
    [SerializeField] private GameObject prefabBaloonVip;
    [SerializeField] private GameObject prefabBaloonPremium;

    [SerializeField] private GameObject prizeIconsRegular;
    [SerializeField] private GameObject prizeIconsVip;
    [SerializeField] private GameObject prizeIconsPremium;

    [SerializeField] private Purchaser purchaser;
    [SerializeField] private Button buttonStart;
    [SerializeField] private Text textTriesCount;
    [SerializeField] private Text textTriesCountRegular;
    [SerializeField] private Text textTriesCountVip;
    [SerializeField] private Text textTriesCountPremium;
    [SerializeField] private Text textPrizeTitle;
    [SerializeField] private Text textPrizeDescription;
    [SerializeField] private Text textCountMarker;
    [SerializeField] private Core.WishIndicator wishIndicatorFood;
    [SerializeField] private Core.WishIndicator wishIndicatorCosmetic;
    [SerializeField] private Core.WishIndicator wishIndicatorShampoo;
    /// <summary>
    /// Regular tickets granted per streak day, indexed by everyday; its length caps the streak
    /// index.
    /// </summary>
    [SerializeField] [Tooltip("Количество попыток в день")] private int[] triesCount;
    [SerializeField] [Tooltip("Цена билетов")] private Text windowBuyPriceIndicator;
    [SerializeField] private Text windowBuyCountIndicator;
    [SerializeField] private EdbPropetries[] prizesRegular;
    [SerializeField] private EdbPropetries[] prizesVip;
    [SerializeField] private EdbPropetries[] prizesPremium;
    [SerializeField] private DayIndicator[] dayIndicators;
    /// <summary>
    /// CanShoot is cleared by ShootBaloon and set again only by PressOk, so it stays false while a
    /// prize is pending.
    /// </summary>
    [HideInInspector] public bool IsPlaying, CanShoot = true;
    /// <summary>
    /// x and y are the minimum coordinates and width and height the maximum coordinates for spawned
    /// balloons, not a size.
    /// </summary>
    [SerializeField] private Rect border = new Rect();
    private List<GameObject> baloons = new List<GameObject>();
    private List<GameObject> prizeIcons = new List<GameObject>();
    private InterfaceLocalization interfaceLocalization;
    /// <summary>
    /// Streak day used as the index into triesCount and dayIndicators; it is clamped to the last
    /// triesCount entry, while the stored counter may grow beyond it.
    /// </summary>
    [SerializeField] private int everyday;
    [SerializeField] private WindowBuySettings[] windowBuySettings;
    /// <summary>
    /// Index into the active prize table; each read of PrizePrefab writes it, and BasketPosition,
    /// WindowPrizeShow and AddBonus read it.
    /// </summary>
    private int currentPrize;
    private string keyNameRegular = "GachaRegular";
    private string keyNameVip = "GachaVip";
    private string keyNamePremium = "GachaPremium";
    private int countRegular;
    private int countVip;
    private int countPremium;
    /// <summary>
    /// 0 is regular, 1 VIP and 2 premium; the tier buttons set it before any table, prefab or price
    /// lookup.
    /// </summary>
    private int gachaType;
    /// <summary>
    /// Shots remaining in the current round.
    /// </summary>
    [SerializeField] private int countTries;
    /// <summary>
    /// Number of tickets to buy in the purchase window; PressRemove keeps it at least 1.
    /// </summary>
    private int buyCount = 1;

    /// <summary>
    /// Reads always come from PlayerPrefs, so a missing key gives 0, and the countRegular field
    /// only mirrors the last value written. The setter saves the value and updates the tier label
    /// and the total marker.
    /// </summary>
    public int CountRegular
    {
        get { return PlayerPrefs.GetInt(keyNameRegular); }
        set { countRegular = value; PlayerPrefs.SetInt(keyNameRegular, countRegular); textTriesCountRegular.text = countRegular.ToString(); SetCountMarker(); }
    }

    private int CountVip
    {
        get { return PlayerPrefs.GetInt(keyNameVip); }
        set { countVip = value; PlayerPrefs.SetInt(keyNameVip, countVip); textTriesCountVip.text = countVip.ToString(); SetCountMarker(); }
    }

    private int CountPremium
    {
        get { return PlayerPrefs.GetInt(keyNamePremium); }
        set { countPremium = value; PlayerPrefs.SetInt(keyNamePremium, countPremium); textTriesCountPremium.text = countPremium.ToString(); SetCountMarker(); }
    }

    /// <summary>
    /// The setter recomputes the shown price as the current tier's unit price times the count, e.g.
    /// 3 tickets at 100 shows 300, so gachaType must be set first.
    /// </summary>
    private int BuyCount
    {
        get { return buyCount; }
        set
        {
            buyCount = value;
            windowBuyPriceIndicator.text = (windowBuySettings[gachaType].Price * buyCount).ToString();
            windowBuyCountIndicator.text = buyCount.ToString();
        }
    }

    public int CountTries
    {
        get
        {
            return countTries;
        }
        set
        {
            countTries = value;
            textTriesCount.text = countTries.ToString();
        }
    }

    /// <summary>
    /// Shows the total tickets of all three tiers, or nothing when that total is zero or less.
    /// </summary>
    private void SetCountMarker()
    {
        int c = CountRegular + CountVip + CountPremium;
        textCountMarker.text = c <= 0 ? string.Empty : c.ToString();
    }

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        gameController = FindObjectOfType<GameController>();
        purchaser = FindObjectOfType<Purchaser>();
        interfaceLocalization = FindObjectOfType<InterfaceLocalization>();
        
        // On the very first run there is no saved visit, so no tickets are granted, the wish
        // indicators are not started here, and only the visit time is stored below.
        if (PlayerPrefs.HasKey("EDB_LastVisit"))
        {
            // Seconds elapsed since a fixed epoch in UTC; the last visit is stored on the same
            // scale, so the comparisons below line up.
            int totalsecs = (int)(DateTime.UtcNow - new DateTime(2018, 1, 1)).TotalSeconds;
            int lastVisit = gameController.ConvertPlayerPrefs("EDB_LastVisit");

            // Subtracting the local clock's hours, minutes and seconds leaves the start of the
            // current day; a last visit after that point means the player already came today.
            int currentTime = totalsecs - (DateTime.Now.Hour * 3600) - (DateTime.Now.Minute * 60) - (DateTime.Now.Second);
            bool canPlay = currentTime < lastVisit;
            // A visit before today but after the start of yesterday (86400 seconds earlier)
            // continues the streak. For example, a last visit yesterday evening makes canPlay
            // false and isNewDay true.
            bool isNewDay = !canPlay && (totalsecs - DateTime.Now.Hour * 3600 - DateTime.Now.Minute * 60 - DateTime.Now.Second - 86400) < lastVisit;

            if (canPlay)
            {
                // Same day: the stored streak day is reused and no tickets are granted again.
                everyday = Mathf.Clamp(PlayerPrefs.GetInt("EDB_Evereday"), 0, triesCount.Length - 1);

            }

            if (isNewDay)
            {
                // The stored counter keeps growing while the index is clamped; with seven entries,
                // a stored 9 still uses index 6.
                everyday = PlayerPrefs.GetInt("EDB_Evereday") + 1;
                PlayerPrefs.SetInt("EDB_Evereday", everyday);
                everyday = Mathf.Clamp(everyday, 0, triesCount.Length - 1);
                // Added to the regular tickets, so bought or unused ones are kept.
                CountRegular += triesCount[everyday];
            }

            // Neither the same day nor the next day means the streak is broken, so the stored day
            // goes back to 0 and that day's tickets are granted.
            if(!(canPlay || isNewDay))
            {
                everyday = 0;
                PlayerPrefs.SetInt("EDB_Evereday", everyday);
                CountRegular += triesCount[everyday];
            }

            SetCountMarker();
            wishIndicatorFood.Start();
            wishIndicatorCosmetic.Start();
            wishIndicatorShampoo.Start();
        }

        // Saved after the checks, so the next launch compares against this visit.
        int secs = (int)(DateTime.UtcNow - new DateTime(2018, 1, 1)).TotalSeconds;
        PlayerPrefs.SetString("EDB_LastVisit", secs.ToString());
    }

    private void ShowButton(bool _state)
    {
        buttonStart.gameObject.SetActive(_state);
    }

    private void ShowGame()
    {
        IsPlaying = true;
        windowGame.SetActive(true);
        // Only the indicator of the current streak day shows its active state.
        for (int i = 0; i < dayIndicators.Length; i++)
        {
            dayIndicators[i].Active.SetActive(i == everyday);
            dayIndicators[i].Passive.SetActive(!(i == everyday));
        }
        textTriesCountRegular.text = CountRegular.ToString();
        textTriesCountVip.text = CountVip.ToString();
        textTriesCountPremium.text = CountPremium.ToString();
    }

    private void CreateBaloon()
    {
        float posX = UnityEngine.Random.Range(border.x, border.width);
        float posY = UnityEngine.Random.Range(border.y, border.height);
        Vector3 pos = new Vector3(posX, posY, 0);
        GameObject prefab = null;

        if (gachaType == 0)
        {
            prefab = prefabBaloonRegular;
        }

        if (gachaType == 1)
        {
            prefab = prefabBaloonVip;
        }

        if (gachaType == 2)
        {
            prefab = prefabBaloonPremium;
        }

        GameObject go = Instantiate(prefab, pos, Quaternion.identity);
        // Gives each spawned balloon a reference to this component.
        go.GetComponent<BaloonGacha>().EveryDayBonus = this;
        baloons.Add(go);
    }

    private void ClearBaloons()
    {
        foreach (var go in baloons)
        {
            Destroy(go);
        }
        baloons.Clear();
    }

    public void PressStartGame()
    {
        ShowGame();
    }

    public void PressRegular()
    {
        // A new round starts only when no balloons remain. After a round, that happens once
        // PressOk clears them with no shots left, or after PressExit.
        if (baloons.Count == 0)
        {
            prizeIcons.Clear();
            gachaType = 0;
            if (CountRegular > 0)
            {
                ClearBaloons();
                CountRegular -= 1;
                // Regular rounds give 1 shot among 3 balloons; VIP gives 2 among 6 and premium 3
                // among 9.
                CountTries = 1;
                for (int i = 0; i < 3; i++)
                {
                    CreateBaloon();
                }
                prizeIconsRegular.SetActive(true);
            }
            else
            {
                // Without tickets, the shop opens only when no shots are left in the current
                // round.
                if (CountTries == 0)
                    ShowWindowBuyTickets();
            }
        }
    }

    public void PressVip()
    {
        if (baloons.Count == 0)
        {
            gachaType = 1;
            if (CountVip > 0)
            {
                ClearBaloons();
                CountVip -= 1;
                CountTries = 2;
                for (int i = 0; i < 6; i++)
                {
                    CreateBaloon();
                }
                prizeIconsVip.SetActive(true);
            }
            else
            {
                if (CountTries == 0)
                    ShowWindowBuyTickets();
            }
        }
    }

    public void PressPremium()
    {
        if (baloons.Count == 0)
        {
            gachaType = 2;
            if (CountPremium > 0)
            {
                ClearBaloons();
                CountPremium -= 1;
                CountTries = 3;
                for (int i = 0; i < 9; i++)
                {
                    CreateBaloon();
                }
                prizeIconsPremium.SetActive(true);
            }
            else
            {
                if (CountTries == 0)
                    ShowWindowBuyTickets();
            }
        }
    }

    public void PressRegButton()
    {
        // Stores the last visit as one day back. The next Init then sees a visit before today but
        // after yesterday's start, treats it as a new day and advances the streak.
        int secs = (int)(DateTime.UtcNow - new DateTime(2018, 1, 1)).TotalSeconds - 86400;
        PlayerPrefs.SetString("EDB_LastVisit", secs.ToString());
    }

    public void PressOk()
    {
        // Balloons and tier icons are cleared only after the last shot; otherwise the round
        // continues with the remaining balloons.
        if (CountTries == 0)
        {
            ClearBaloons();
            prizeIconsRegular.SetActive(false);
            prizeIconsVip.SetActive(false);
            prizeIconsPremium.SetActive(false);
        }
        CanShoot = true;
        // Hides every prize icon of the current tier that WindowPrizeShow may have activated.
        foreach (var prize in getPrizes)
        {
            prize.Icon.SetActive(false);
        }
        windowPrize.SetActive(false);
    }

    public void PressBuyGachaOk()
    {
        // The tier chosen earlier decides which purchase runs; the window closes whether or not
        // the purchase succeeded.
        if (gachaType == 0)
            BuyRegular();
        if (gachaType == 1)
            BuyVip();
        if (gachaType == 2)
            BuyPremium();

        windowBuyTickets.SetActive(false);
    }

    public void PressAdd()
    {
        if (gachaType == 2)
        {
            // Raises the count only if the balance covers one more ticket: diamonds for premium,
            // gold otherwise. For example, with price 100, count 2 and 250 gold, the step to 3 is
            // blocked.
            if (purchaser.Diamond >= windowBuySettings[gachaType].Price * (BuyCount + 1))
            {
                BuyCount++;
            }
        }
        else
        {
            if (purchaser.Gold >= windowBuySettings[gachaType].Price * (BuyCount + 1))
            {
                BuyCount++;
            }
        }
    }

    public void PressRemove()
    {
        if(BuyCount > 1)
        BuyCount--;
    }

    public void PressExit()
    {
        windowGame.SetActive(false);
        windowPrize.SetActive(false);
        ClearBaloons();
        prizeIconsRegular.SetActive(false);
        prizeIconsVip.SetActive(false);
        prizeIconsPremium.SetActive(false);
        // Resetting tries to 0 lets a later tier press without tickets open the shop; setting
        // BuyCount to 1 also refreshes the price label.
        CountTries = 0;
        BuyCount = 1;
    }

    private void ShowWindowBuyTickets()
    {
        // Opens the purchaser's shop on group 6 rather than the local windowBuyTickets object.
        purchaser.PressShow(true);
        purchaser.SetGroup(6);
    }

    public void BuyRegular()
    {
        // Checks and charges the unit price times BuyCount; on shortage nothing is charged and the
        // no-money window is shown.
        if (purchaser.Gold >= windowBuySettings[0].Price * BuyCount)
        {
            Debug.LogWarning("Buy regular gacha");
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Buy Regular gacha");
            purchaser.Gold -= windowBuySettings[0].Price * BuyCount;
            CountRegular += BuyCount;
        }
        else
        {
            purchaser.ShowWindowNoMoney(true, false, false);
        }
    }

    public void BuyVip()
    {
        if (purchaser.Gold >= windowBuySettings[1].Price * BuyCount)
        {
            Debug.LogWarning("Buy vip gacha");
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Buy V.I.P. gacha");
            purchaser.Gold -= windowBuySettings[1].Price * BuyCount;
            CountVip += BuyCount;
        }
        else
        {
            purchaser.ShowWindowNoMoney(true, false, false);
        }
    }

    public void BuyPremium()
    {
        // Premium is paid in diamonds, and its shortage path passes a different flag to the
        // no-money window than gold does.
        if (purchaser.Diamond >= windowBuySettings[2].Price * BuyCount)
        {
            Debug.LogWarning("Buy premium gacha");
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Buy premium gacha");
            purchaser.Diamond -= windowBuySettings[2].Price * BuyCount;
            CountPremium += BuyCount;
        }
        else
        {
            purchaser.ShowWindowNoMoney(false, true, false);
        }
    }

    /// <summary>
    /// Weighted roll: sums all weights, draws an integer from 0 up to but not including the sum,
    /// and returns the first index whose running weight exceeds it. For example, weights 3 and 1
    /// give a sum of 4; rolls 0 to 2 pick index 0 and roll 3 picks index 1. With a zero total the
    /// roll is 0 and index 0 is returned.
    /// </summary>
    private int bonusId
    {
        get
        {
            
            EdbPropetries[] prizes = getPrizes;
            int sumWeight = 0;
            foreach (var edb in prizes)
            {
                sumWeight += edb.Weight;
            }
            float weight = UnityEngine.Random.Range(0, sumWeight);
            int randomprize = 0;
            //Находим выигранный приз
            int curSumWeight = 0;
            for (int i = 0; i < prizes.Length; i++)
            {
                curSumWeight += prizes[i].Weight;
                if (curSumWeight > weight)
                {
                    randomprize = i;
                    break;
                }
            }
            
            return randomprize;
        }
    }

    /// <summary>
    /// Returns the regular table unless gachaType is 1 or 2.
    /// </summary>
    private EdbPropetries[] getPrizes
    {
        get {
            EdbPropetries[] prizes = prizesRegular;
            if (gachaType == 1)
            {
                prizes = prizesVip;
            }
            if (gachaType == 2)
            {
                prizes = prizesPremium;
            }
            return prizes; 
        }
    }

    /// <summary>
    /// Called by name through Invoke in ShootBaloon, so renaming it breaks the delayed call. It
    /// shows the prize stored in currentPrize and awards it once.
    /// </summary>
    private void WindowPrizeShow()
    {
        EdbPropetries[] prizes = getPrizes;
        windowPrize.SetActive(true);
        textPrizeTitle.text = interfaceLocalization.GetWords(prizes[currentPrize].TitleId);
        textPrizeDescription.text = interfaceLocalization.GetWords(prizes[currentPrize].DescriptionId);
        
        // Activates only the won prize's icon within this tier's table.
        for (int i = 0; i < prizes.Length; i++)
        {
            if(prizes[i].Icon == null){ Debug.LogError("FAILED ICON: " + prizes[i].Name);}
            prizes[i].Icon.SetActive(currentPrize == i);
        }
        
        AddBonus();
    }

    /// <summary>
    /// Adds the prize Count to the target chosen by its type; ticket prizes go through the Count
    /// setters, so they are saved and the marker is refreshed.
    /// </summary>
    private void AddBonus() // Накинуть приз игроку
    {
        EdbPropetries[] prizes = getPrizes;
        if (prizes[currentPrize].EveryDayBonusType == EveryDayBonusType.Coin)
        {
            Debug.LogWarning("Prize coins: " + prizes[currentPrize].Count);
            purchaser.Gold += prizes[currentPrize].Count;
        }
        if (prizes[currentPrize].EveryDayBonusType == EveryDayBonusType.MoodMiniGame)
        {
            MoodMiniGameFactor += prizes[currentPrize].Count;
        }
        if (prizes[currentPrize].EveryDayBonusType == EveryDayBonusType.Mood)
        {
            gameController.GirlMood += prizes[currentPrize].Count;
            Debug.LogWarning("Prize mood: " + prizes[currentPrize].Count);
        }
        if (prizes[currentPrize].EveryDayBonusType == EveryDayBonusType.Discount)
        {
            purchaser.Discount += prizes[currentPrize].Count;
            Debug.LogWarning("Prize discount: " + prizes[currentPrize].Count);
        }
        if (prizes[currentPrize].EveryDayBonusType == EveryDayBonusType.TicketGachaRegular)
        {
            CountRegular += prizes[currentPrize].Count;
        }
        if (prizes[currentPrize].EveryDayBonusType == EveryDayBonusType.TicketGachaVip)
        {
            CountVip += prizes[currentPrize].Count;
        }
        if (prizes[currentPrize].EveryDayBonusType == EveryDayBonusType.TicketGachaPremium)
        {
            CountPremium += prizes[currentPrize].Count;
        }
        if (prizes[currentPrize].EveryDayBonusType == EveryDayBonusType.Diamond)
        {
            purchaser.Diamond += prizes[currentPrize].Count;
        }
        if (prizes[currentPrize].EveryDayBonusType == EveryDayBonusType.Food)
        {
            wishIndicatorFood.AddValue(prizes[currentPrize].Count);
        }
        if (prizes[currentPrize].EveryDayBonusType == EveryDayBonusType.Cosmetic)
        {
            wishIndicatorCosmetic.AddValue(prizes[currentPrize].Count);
        }
        if (prizes[currentPrize].EveryDayBonusType == EveryDayBonusType.Shampoo)
        {
            wishIndicatorShampoo.AddValue(prizes[currentPrize].Count);
        }
    }

    /// <summary>
    /// Every read rolls a new prize and overwrites currentPrize, so it must be read once per shot,
    /// before BasketPosition or the prize window use that index.
    /// </summary>
    public GameObject PrizePrefab
    {
        get
        {
            currentPrize = bonusId;
            return getPrizes[currentPrize].PrizePrefab;
        }
    }

    public void ShootBaloon()
    {
        // The prize window opens two seconds later, and CanShoot stays false until PressOk.
        CountTries--;
        Invoke("WindowPrizeShow", 2f);
        CanShoot = false;  
    }

    public Transform BasketPosition
    {
        get {
            // Uses the prize last rolled by PrizePrefab.
            return getPrizes[currentPrize].BasketPosition;
        }
    }
}
