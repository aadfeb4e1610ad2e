using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using Core;

/// <summary>
/// The player's coins and diamonds, the shop window and the store's real-money packs.
/// </summary>
public class Purchaser : MonoBehaviour
{
    // Store product ids of the real-money packs.
    public static string coins500 = "coins500";
    public static string coins1000 = "coins1000";
    public static string coins2500 = "coins2500";
    public static string coins5000 = "coins5000";
    public static string coins10000 = "coins10000";
    public static string coins20000 = "coins20000";
    public static string coins30000 = "coins30000";
    public static string coins50000 = "coins50000";
    public static string diamond1 = "diamond1";
    public static string diamond5 = "diamond5";
    public static string diamond10 = "diamond10";
    public static string diamond25 = "diamond25";
    public static string diamond50 = "diamond50";
    public static string diamond100 = "diamond100";

    // Shown instead of a price when the store has no data for the product.
    private const string NoStorePrice = "not available";

    [SerializeField]
    private GameObject windowShop;
    [SerializeField]
    private GameObject[] groups;
    [SerializeField]
    private GameObject windowNoMoney;
    [SerializeField]
    private GameObject noMoneyGold;
    [SerializeField]
    private GameObject noMoneyDiamond;
    [SerializeField]
    private Text goldIndicator;
    [SerializeField]
    private Text diamondIndicator;

    private int skinPrice;

    public event Action<string> OnPurchase;
    public event Action<int> OnSelectGoods;
    public event Action<int> OnSetGroup;
    public event Action OnShowShop;

    /// <summary>
    /// Set when the girl was bought something; the room reads it to thank the player.
    /// </summary>
    public bool NecessaryThanks { get; set; }

    /// <summary>
    /// The saved coins, in the three-key format that Blackjack's Controller reads: "Gold" holds the
    /// value, "LastPlaceId" gold*12+1861 and "CurrentPlaceId" gold*14+1961. The value is taken from
    /// LastPlaceId; a copy that disagrees is logged.
    /// </summary>
    public static int SavedGold
    {
        get
        {
            if (!PlayerPrefs.HasKey("Gold"))
            {
                return 0;
            }

            int prefsGold = PlayerPrefs.GetInt("Gold");
            int lastPlaceId = PlayerPrefs.GetInt("LastPlaceId");
            int currentPlaceId = PlayerPrefs.GetInt("CurrentPlaceId");
            int gold = (lastPlaceId - 1861) / 12;

            if (prefsGold * 12 + 1861 != lastPlaceId || prefsGold * 14 + 1961 != currentPlaceId)
            {
                Debug.LogWarning("Saved gold copies disagree. On Purchaser: Gold = " + gold + "; PrefsGold = " + prefsGold
                    + "; LastPlaceId = " + lastPlaceId + "; CurrentPlaceId = " + currentPlaceId);
            }

            return gold;
        }
        set
        {
            PlayerPrefs.SetInt("Gold", value);
            PlayerPrefs.SetInt("LastPlaceId", value * 12 + 1861);
            PlayerPrefs.SetInt("CurrentPlaceId", value * 14 + 1961);
        }
    }

    public static int SavedDiamond
    {
        get { return PlayerPrefs.GetInt("Diamond"); }
        set { PlayerPrefs.SetInt("Diamond", value); }
    }

    public int Gold
    {
        get { return SavedGold; }
        set
        {
            SavedGold = value;
            UpdateIndicators();
        }
    }

    public int Diamond
    {
        get { return SavedDiamond; }
        set
        {
            SavedDiamond = value;
            UpdateIndicators();
        }
    }

    /// <summary>
    /// Shop discount in percent.
    /// </summary>
    public int Discount
    {
        get { return PlayerPrefs.GetInt("Discount"); }
        set { PlayerPrefs.SetInt("Discount", value); }
    }

    private void Start()
    {
        UpdateIndicators();
    }

    private void UpdateIndicators()
    {
        if (goldIndicator != null)
        {
            goldIndicator.text = Gold.ToString();
        }
        if (diamondIndicator != null)
        {
            diamondIndicator.text = Diamond.ToString();
        }
    }

    public void PressShow(bool show)
    {
        windowShop.SetActive(show);

        if (show)
        {
            UpdateIndicators();

            if (OnShowShop != null)
            {
                OnShowShop();
            }
        }
    }

    public void SetGroup(int group)
    {
        for (int i = 0; i < groups.Length; i++)
        {
            groups[i].SetActive(i == group);
        }

        if (OnSetGroup != null)
        {
            OnSetGroup(group);
        }
    }

    public void SelectGoods(int id)
    {
        if (OnSelectGoods != null)
        {
            OnSelectGoods(id);
        }
    }

    /// <summary>
    /// Opens the no-money window with the mark of each currency that is short.
    /// </summary>
    public void ShowWindowNoMoney(bool gold, bool diamond, bool third)
    {
        windowNoMoney.SetActive(true);

        noMoneyGold.SetActive(gold);
        noMoneyDiamond.SetActive(diamond);
    }

    public void SetPrice(int price)
    {
        skinPrice = price;
    }

    /// <summary>
    /// Buys a skin for the price given by SetPrice; the skin's name is its saved key.
    /// </summary>
    public void BuySkin(string skinName)
    {
        if (Gold >= skinPrice)
        {
            Gold -= skinPrice;
            CompletePurchase(skinName);
        }
        else
        {
            ShowWindowNoMoney(true, false, false);
        }
    }

    /// <summary>
    /// Saves the product's key and tells the listeners that it was bought.
    /// </summary>
    public void CompletePurchase(string productId)
    {
        PlayerPrefs.SetInt(productId, 1);

        if (OnPurchase != null)
        {
            OnPurchase(productId);
        }
    }

    /// <summary>
    /// The product's price from the store's product data.
    /// </summary>
    public string Amount(string productId)
    {
        Product product = Billing.GetProduct(productId);
        if (product == null)
        {
            return NoStorePrice;
        }
        return product.Price;
    }

    /// <summary>
    /// The currency of the product's price from the store's product data.
    /// </summary>
    public string Currency(string productId)
    {
        Product product = Billing.GetProduct(productId);
        if (product == null)
        {
            return string.Empty;
        }
        return product.Currency;
    }

    public void Buy500()
    {
        BuyProductID(coins500);
    }

    public void Buy1000()
    {
        BuyProductID(coins1000);
    }

    public void Buy2500()
    {
        BuyProductID(coins2500);
    }

    public void Buy5000()
    {
        BuyProductID(coins5000);
    }

    public void Buy10000()
    {
        BuyProductID(coins10000);
    }

    public void Buy20000()
    {
        BuyProductID(coins20000);
    }

    public void Buy30000()
    {
        BuyProductID(coins30000);
    }

    public void Buy50000()
    {
        BuyProductID(coins50000);
    }

    public void BuyDiamond1()
    {
        BuyProductID(diamond1);
    }

    public void BuyDiamond5()
    {
        BuyProductID(diamond5);
    }

    public void BuyDiamond10()
    {
        BuyProductID(diamond10);
    }

    public void BuyDiamond25()
    {
        BuyProductID(diamond25);
    }

    public void BuyDiamond50()
    {
        BuyProductID(diamond50);
    }

    public void BuyDiamond100()
    {
        BuyProductID(diamond100);
    }

    /// <summary>
    /// Asks the store for the product; push messages are held back while the purchase is open.
    /// </summary>
    private void BuyProductID(string productId)
    {
        PushNotificator pushNotificator = FindObjectOfType<PushNotificator>();
        if (pushNotificator != null)
        {
            pushNotificator.OnStartTryPurchase();
        }

        Billing.Purchase(productId, OnPurchaseGranted, OnPurchaseFailed);
    }

    private void OnPurchaseGranted(string productId)
    {
        if (productId == coins500) Gold += 500;
        else if (productId == coins1000) Gold += 1000;
        else if (productId == coins2500) Gold += 2500;
        else if (productId == coins5000) Gold += 5000;
        else if (productId == coins10000) Gold += 10000;
        else if (productId == coins20000) Gold += 20000;
        else if (productId == coins30000) Gold += 30000;
        else if (productId == coins50000) Gold += 50000;
        else if (productId == diamond1) Diamond += 1;
        else if (productId == diamond5) Diamond += 5;
        else if (productId == diamond10) Diamond += 10;
        else if (productId == diamond25) Diamond += 25;
        else if (productId == diamond50) Diamond += 50;
        else if (productId == diamond100) Diamond += 100;

        CompletePurchase(productId);
        EndTryPurchase();
    }

    private void OnPurchaseFailed(string productId)
    {
        Debug.LogWarning("Purchase of " + productId + " failed: nothing was granted");
        EndTryPurchase();
    }

    private void EndTryPurchase()
    {
        PushNotificator pushNotificator = FindObjectOfType<PushNotificator>();
        if (pushNotificator != null)
        {
            pushNotificator.OnEndTryPurchase();
        }
    }
}
