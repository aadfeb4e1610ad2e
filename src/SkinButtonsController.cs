/*
 * Manages the skin shop: Start subscribes to Purchaser.OnPurchase and collects skin names from
 * every ButtonSkin in its button groups. SetSkinButtons and HasSkins look for the group named
 * after GameController.GirlName followed by the "SelectedRoom" preference. PressPurchaseSkin
 * passes Price and SkinName to Purchaser and opens a 0.2-second window in which an OnPurchase
 * event closes the buy window, hides ButtonBuySkin, spawns the effect, adds love and rechecks
 * balloons.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkinButtonsController : MonoBehaviour
{

    [SerializeField]
    GameObject[] buttonGroups;
    [SerializeField]
    GameObject buyEffectPrefab;
    [SerializeField]
    GameObject windowShop;
    [SerializeField]
    GameObject skinBuyWindow;
    public ButtonBuySkin ButtonBuySkin;
    [HideInInspector]
    public int Price;
    [HideInInspector]
    public string SkinName = string.Empty;
    public List<string> SkinNames = new List<string>();

    private Core.GameController gamecontroller;
    private Purchaser purchaser;

    private bool waitPurchaserAnswer;

    void Start()
    {
        gamecontroller = FindObjectOfType<Core.GameController>();
        purchaser = FindObjectOfType<Purchaser>();
        purchaser.OnPurchase += OnPurchase;
        GetSkinNames();
    }

    void OnDestroy()
    {
        purchaser.OnPurchase -= OnPurchase;
    }

    public void SetSkinButtons()
    {
        // Without a saved SelectedRoom the groups keep their current visibility.
        if (PlayerPrefs.HasKey("SelectedRoom"))
        {
            gamecontroller = FindObjectOfType<Core.GameController>();


            foreach (var buttonGroup in buttonGroups)
            {
                // Only the group whose name equals girl name plus room is shown; with no match all
                // are hidden.
                buttonGroup.SetActive(buttonGroup.name == gamecontroller.GirlName + PlayerPrefs.GetString("SelectedRoom"));
            }

        }
    }

    public void PressPurchaseSkin()
    {
        // Only a purchase event raised while this flag is set, within 0.2 seconds of the press,
        // triggers the reward in OnPurchase.
        waitPurchaserAnswer = true;
        purchaser.SetPrice(Price);
        purchaser.BuySkin(SkinName);
        Invoke("EndWait", 0.2f);
    }

    void EndWait()
    {
        waitPurchaserAnswer = false;
    }

    void OnPurchase(string _productName)
    {
        if (waitPurchaserAnswer)
        {
            skinBuyWindow.SetActive(false);
            ButtonBuySkin.gameObject.SetActive(false);
            Instantiate(buyEffectPrefab);
            ControllerSaveLove.AddLove(10);
            BaloonsController baloonsController = FindObjectOfType<BaloonsController>();
            baloonsController.CheckBaloons();
        }
    }

    public bool HasSkins(string _roomName)
    {

        bool hasSkins = false;

        foreach (var buttonGroup in buttonGroups)
        {
            if (buttonGroup.name == gamecontroller.GirlName + PlayerPrefs.GetString("SelectedRoom"))
            {
                hasSkins = true;
            }
        }

        return hasSkins;
    }

    void GetSkinNames()
    {
        // FindObjectsOfType returns only active objects, so the shop window and every group are
        // switched on for the search and off again afterwards.
        windowShop.SetActive(true);

        foreach (var buttonGroup in buttonGroups)
        {
            buttonGroup.SetActive(true);
        }

        ButtonSkin[] buttons = FindObjectsOfType<ButtonSkin>();

        foreach (var button in buttons)
        {
            // Names already in SkinNames are skipped, so each skin name is added once even when
            // several buttons share it.
            bool hasName = false;
            foreach (var itemName in SkinNames)
            {
                if (button.SkinName == itemName)
                {
                    hasName = true;
                }
            }

            if (!hasName)
            {
                SkinNames.Add(button.SkinName);
            }
        }
        windowShop.SetActive(false);

        foreach (var buttonGroup in buttonGroups)
        {
            buttonGroup.SetActive(false);
        }
    }
}
