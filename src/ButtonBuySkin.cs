/*
 * Shows a skin price and, on press, opens the buy window if the scene's Purchaser holds at least
 * that much gold, or else its no-money window.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonBuySkin : MonoBehaviour
{
    [SerializeField]
    private GameObject windowBuySkin;
    [SerializeField]
    private Text priceIndicator;

    private int price;

    public int Price
    {
        get { return price; }
        set
        {
            // Assigning Price also rewrites the label, so priceIndicator must already be set.
            price = value;
            priceIndicator.text = price.ToString();
        }
    }

    public void OnPress()
    {
        Purchaser purchaser = FindObjectOfType<Purchaser>();
        if (purchaser.Gold >= Price)
        {
            windowBuySkin.SetActive(true);
        }
        else
        {
            purchaser.ShowWindowNoMoney(true, false, false);
        }
    }
}
