/*
 * Drives one shop item button through a select-then-buy cycle against a shared Purchaser. Start
 * subscribes to the Purchaser's selection events and fills the labels. A first press selects the
 * item if it is affordable, and a second press on the selected item buys it by type and id.
 * Resource, gacha and Mood goods play a flying-icon animation whose effect lands a second later in
 * ShowResult, and only the resource and Mood branches take gold here. Coin and diamond packs go to
 * the Purchaser's own buy methods, and another id reported through the events clears this button's
 * highlight.
 */
using UnityEngine;
using UnityEngine.UI;
using Core;

public class ButtonGoods : MonoBehaviour
{
    [SerializeField]
    private PriceType priceType;

    [SerializeField]
    private Purchaser purchaser;

    [SerializeField]
    private GameObject iconPrefab;
    [SerializeField]
    private GameObject icon;
    [SerializeField]
    private Text priceIndicator;
    [SerializeField]
    private Text countIndicator;
    [SerializeField]
    private Text currencyIndicator;
    [SerializeField]
    private Transform finishPosition;
    [SerializeField]
    private GameObject selected;
    [SerializeField]
    private GameObject infoObject;

    [SerializeField]
    private IconMoverType type;
    [SerializeField]
    private WishIndicator wishIndicator;
    [SerializeField]
    private EveryDayBonus everyDayBonus;

    /// <summary>
    /// Identifies the item to the Purchaser's selection events, the analytics event name and the
    /// id-based branches below: coin packs use 51 to 58, diamond packs 61 to 66 and gacha 41 to 43.
    /// </summary>
    [SerializeField]
    private int id = 123;
    [SerializeField]
    private int price = 10;
    /// <summary>
    /// Amount granted. Resource labels show ten times it, so count 10 shows "+100", and ShowResult
    /// passes it to the wish indicator or adds it to the girl's mood.
    /// </summary>
    [SerializeField]
    private int count = 10;

    private void Start()
    {
        // Both handlers are removed again in OnDestroy, so the Purchaser keeps no handler pointing
        // at a destroyed button.
        purchaser.OnSelectGoods += OnSelectGoods;
        purchaser.OnSetGroup += OnSetGroup;

        if (priceIndicator != null)
        {
            priceIndicator.text = price.ToString();
        }

        if (countIndicator != null)
        {
            // Resource goods show ten times the count with a plus sign, and Mood goods show the
            // count itself.
            if (type == IconMoverType.Resources)
            {
                countIndicator.text = "+" + (count * 10).ToString();
            }
            if (type == IconMoverType.Mood)
            {
                countIndicator.text = "+" + count.ToString();
            }
        }

        if (currencyIndicator != null)
        {
            // For packs the count is shown bare, and the price and currency strings come from the
            // Purchaser for the product constant matched to this id. An id with no branch keeps
            // the price text set above.
            if (type == IconMoverType.Coins)
            {
                countIndicator.text = count.ToString();

                if (id == 52)
                {
                    priceIndicator.text = purchaser.Amount(Purchaser.coins1000);

                    currencyIndicator.text = purchaser.Currency(Purchaser.coins1000);
                }
                if (id == 54)
                {
                    priceIndicator.text = purchaser.Amount(Purchaser.coins5000);

                    currencyIndicator.text = purchaser.Currency(Purchaser.coins5000);
                }
                if (id == 55)
                {
                    priceIndicator.text = purchaser.Amount(Purchaser.coins10000);

                    currencyIndicator.text = purchaser.Currency(Purchaser.coins10000);
                }
                if (id == 56)
                {
                    priceIndicator.text = purchaser.Amount(Purchaser.coins20000);

                    currencyIndicator.text = purchaser.Currency(Purchaser.coins20000);
                }
                if (id == 57)
                {
                    priceIndicator.text = purchaser.Amount(Purchaser.coins30000);

                    currencyIndicator.text = purchaser.Currency(Purchaser.coins30000);
                }
                if (id == 58)
                {
                    priceIndicator.text = purchaser.Amount(Purchaser.coins50000);

                    currencyIndicator.text = purchaser.Currency(Purchaser.coins50000);
                }


            }
            if (type == IconMoverType.Diamonds)
            {
                countIndicator.text = count.ToString();

                if (id == 61)
                {
                    priceIndicator.text = purchaser.Amount(Purchaser.diamond1);

                    currencyIndicator.text = purchaser.Currency(Purchaser.diamond1);
                }
                if (id == 62)
                {
                    priceIndicator.text = purchaser.Amount(Purchaser.diamond5);

                    currencyIndicator.text = purchaser.Currency(Purchaser.diamond5);
                }
                if (id == 63)
                {
                    priceIndicator.text = purchaser.Amount(Purchaser.diamond10);

                    currencyIndicator.text = purchaser.Currency(Purchaser.diamond10);
                }
                if (id == 64)
                {
                    priceIndicator.text = purchaser.Amount(Purchaser.diamond25);

                    currencyIndicator.text = purchaser.Currency(Purchaser.diamond25);
                }
                if (id == 65)
                {
                    priceIndicator.text = purchaser.Amount(Purchaser.diamond50);

                    currencyIndicator.text = purchaser.Currency(Purchaser.diamond50);
                }
                if (id == 66)
                {
                    priceIndicator.text = purchaser.Amount(Purchaser.diamond100);

                    currencyIndicator.text = purchaser.Currency(Purchaser.diamond100);
                }

            }
        }
    }

    private void OnDestroy()
    {
        purchaser.OnSelectGoods -= OnSelectGoods;
        purchaser.OnSetGroup -= OnSetGroup;
    }

    /// <summary>
    /// The selected object's active state serves as the selection flag: a press on a selected item
    /// buys, and any other press tries to select.
    /// </summary>
    public void OnPress()
    {
        if (selected.activeSelf)
        {
            TryBuy();
        }
        else
        {
            TrySelect();
        }
    }

    private void TrySelect()
    {
        // The id goes to the Purchaser before the affordability check, so it is reported even when
        // selection then fails.
        purchaser.SelectGoods(id);

        if (priceType == PriceType.Coin)
        {
            // A failed coin check opens the no-money window with the first flag set, while the
            // diamond branch below sets the second flag instead.
            if (purchaser.Gold >= price * (1 - purchaser.Discount / 100))
            {
                selected.SetActive(true);

                if (infoObject != null)
                {
                    infoObject.SetActive(true);
                }

                // The Animator needs both a Select trigger and the Normal trigger that ResetSelect
                // fires.
                GetComponent<Animator>().SetTrigger("Select");
            }
            else
            {
                purchaser.ShowWindowNoMoney(true, false, false);
            }
        }
        if (priceType == PriceType.Diamond)
        {
            if (purchaser.Diamond >= price)
            {
                selected.SetActive(true);

                if (infoObject != null)
                {
                    infoObject.SetActive(true);
                }

                GetComponent<Animator>().SetTrigger("Select");
            }
            else
            {
                purchaser.ShowWindowNoMoney(false, true, false);
            }
        }
    }

    /// <summary>
    /// Clears the highlight and info panel and returns the animator to Normal; it runs after every
    /// buy attempt and whenever another id is selected or grouped.
    /// </summary>
    private void ResetSelect()
    {
        selected.SetActive(false);

        if (infoObject != null)
        {
            infoObject.SetActive(false);
        }

        GetComponent<Animator>().SetTrigger("Normal");
    }

    private void TryBuy()
    {
        // Resource goods deduct gold here and then animate; when the check fails nothing happens
        // except the reset at the end.
        if (type == IconMoverType.Resources && purchaser.Gold >= price * (1 - purchaser.Discount / 100))
        {
            purchaser.Gold -= price;

            Buy();

        }
        // Gacha ids 41 and 42 are checked against gold and 43 against diamonds; this branch spends
        // nothing itself and leaves the bonus to EveryDayBonus in ShowResult.
        if (type == IconMoverType.Gacha)
        {
            if (id == 41 || id == 42)
            {
                if (purchaser.Gold >= price * (1 - purchaser.Discount / 100))
                {
                    Buy();
                }
            }
            if (id == 43)
            {
                if (purchaser.Diamond >= price)
                {
                    Buy();
                }
            }
        }
        // Packs skip Buy, so they get no flying icon and no analytics event; the Purchaser method
        // matched to the id handles the purchase.
        if (type == IconMoverType.Coins)
        {
            if (id == 51)
            {
                purchaser.Buy500();
            }
            if (id == 52)
            {
                purchaser.Buy1000();
            }
            if (id == 53)
            {
                purchaser.Buy2500();
            }
            if (id == 54)
            {
                purchaser.Buy5000();
            }
            if (id == 55)
            {
                purchaser.Buy10000();
            }
            if (id == 56)
            {
                purchaser.Buy20000();
            }
            if (id == 57)
            {
                purchaser.Buy30000();
            }
            if (id == 58)
            {
                purchaser.Buy50000();
            }

        }
        if (type == IconMoverType.Diamonds)
        {
            if (id == 61)
            {
                purchaser.BuyDiamond1();
            }
            if (id == 62)
            {
                purchaser.BuyDiamond5();
            }
            if (id == 63)
            {
                purchaser.BuyDiamond10();
            }
            if (id == 64)
            {
                purchaser.BuyDiamond25();
            }
            if (id == 65)
            {
                purchaser.BuyDiamond50();
            }
            if (id == 66)
            {
                purchaser.BuyDiamond100();
            }
        }
        if (type == IconMoverType.Mood)
        {
            // The Mood item also needs a ButtonGoodsTimer on this object, which it locks for the
            // day, and it sets the Purchaser's NecessaryThanks flag.
            if (purchaser.Gold >= price)
            {
                purchaser.Gold -= price;

                Buy();

                GetComponent<ButtonGoodsTimer>().Buy();

                purchaser.NecessaryThanks = true;
            }
        }

        // Runs on every path, so a press on a selected item always clears the selection, whether
        // or not anything was bought.
        ResetSelect();
    }

    private void Buy()
    {
        // ShowResult is named by string, so renaming that method breaks the delayed call; it
        // applies the effect and shows the icon again one second later.
        Invoke("ShowResult", 1f);
        icon.SetActive(false);

        CreateMovingIcon();

        // The design event name is "Shop. Buy" followed by the id, for example "Shop. Buy41".
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Shop. Buy" + id);
    }

    private void ShowResult()
    {
        if (type == IconMoverType.Resources)
        {
            wishIndicator.Buy(count);
        }
        if (type == IconMoverType.Gacha)
        {
            if (id == 41)
            {
                everyDayBonus.BuyRegular();
            }
            if (id == 42)
            {
                everyDayBonus.BuyVip();
            }
            if (id == 43)
            {
                everyDayBonus.BuyPremium();
            }
        }
        if (type == IconMoverType.Mood)
        {
            GameController gameController = FindObjectOfType<GameController>();
            gameController.GirlMood += count;
        }

        icon.SetActive(true);
    }

    /// <summary>
    /// Spawns the prefab at the icon, then MoveToPoint carries it from this button's position to
    /// finishPosition; it is parented under this button.
    /// </summary>
    private void CreateMovingIcon()
    {
        GameObject _icon = Instantiate(iconPrefab, icon.transform.position, Quaternion.identity);
        MoveToPoint moveToPoint = _icon.AddComponent<MoveToPoint>();
        moveToPoint.StartPosition = transform.position;
        moveToPoint.FinishPosition = finishPosition.position;
        _icon.transform.SetParent(transform);
    }

    /// <summary>
    /// Any other id deselects this button, and OnSetGroup below applies the same rule.
    /// </summary>
    private void OnSelectGoods(int _value)
    {
        if (_value != id)
        {
            ResetSelect();
        }
    }

    private void OnSetGroup(int _value)
    {
        if (_value != id)
        {
            ResetSelect();
        }
    }
}
