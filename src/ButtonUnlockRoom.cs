using UnityEngine;
using UnityEngine.UI;
using Core;

/// <summary>
/// Unlock button of the room info window: shows what the room costs this girl and buys it.
/// </summary>
public class ButtonUnlockRoom : MonoBehaviour
{
    [SerializeField] RegimeScroll regimeScroll;
    [SerializeField] Purchaser purchaser;
    [SerializeField] Text priceIndicatorCoins;
    [SerializeField] Text priceIndicatorRelationLevel;
    [SerializeField] Text priceIndicatorDiamonds;
    [SerializeField] GameObject notEnough;// shown when coins, diamonds or the relation level fall short

    int priceCoins;
    int priceRelationLevel;
    int priceDiamonds;

    /// <summary>
    /// Reads the prices of the room the info window shows ("SelectedRoom") at this girl's index.
    /// </summary>
    public void UpdateState()
    {
        GameController gameController = FindObjectOfType<GameController>();
        int girlNumber = System.Convert.ToInt32(gameController.GirlName);
        string roomName = PlayerPrefs.GetString("SelectedRoom");
        priceCoins = 0;
        priceRelationLevel = 0;
        priceDiamonds = 0;
        foreach (var roomsPropety in gameController.roomPropetries)
        {
            if (roomsPropety.RoomName == roomName)
            {
                priceCoins = roomsPropety.Price[girlNumber];
                priceRelationLevel = roomsPropety.RelationLevel[girlNumber];
                priceDiamonds = roomsPropety.PriceInDiamonds[girlNumber];
            }
        }
        ShowPrice(priceIndicatorCoins, priceCoins);
        ShowPrice(priceIndicatorRelationLevel, priceRelationLevel);
        ShowPrice(priceIndicatorDiamonds, priceDiamonds);
        bool canAfford = gameController.CurrentLevel >= priceRelationLevel && purchaser.Gold >= priceCoins && purchaser.Diamond >= priceDiamonds;
        notEnough.SetActive(!canAfford);
    }

    /// <summary>
    /// Takes the coins and diamonds (the relation level is only required) and grants the room's
    /// unlock key, which hides the keyhole of its button.
    /// </summary>
    public void OnPress()
    {
        UpdateState();
        GameController gameController = FindObjectOfType<GameController>();
        if (gameController.CurrentLevel < priceRelationLevel)
        {
            return;
        }
        bool goldShort = purchaser.Gold < priceCoins;
        bool diamondShort = purchaser.Diamond < priceDiamonds;
        if (goldShort || diamondShort)
        {
            purchaser.ShowWindowNoMoney(goldShort, diamondShort, false);
            return;
        }
        if (priceCoins > 0)
        {
            purchaser.Gold -= priceCoins;
        }
        if (priceDiamonds > 0)
        {
            purchaser.Diamond -= priceDiamonds;
        }
        // Without a pressed room button (the tutorial's window) the key follows ButtonRoom's "unlock_" + room.
        ButtonRoom buttonRoom = regimeScroll.ButtonRoomInfo;
        string productId = buttonRoom != null ? buttonRoom.productId : "unlock_" + PlayerPrefs.GetString("SelectedRoom").ToLower();
        purchaser.CompletePurchase(productId + gameController.GirlName);
        regimeScroll.HideInfoWindow();
    }

    void ShowPrice(Text indicator, int price)
    {
        indicator.text = price.ToString();
        indicator.transform.parent.gameObject.SetActive(price > 0);
    }
}
