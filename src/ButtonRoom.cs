/*
 * Drives one room button in the schedule scroll. On enable it sets whether the room shows as
 * locked, which chibi, background sprite and mini-game icon appear for the current girl, and which
 * prices are shown. One frame later it checks whether the button's start hour is a tryst. A press
 * starts a tryst scene, opens the tryst time dialog, shows the info window for a locked room, or
 * loads the room. RegimeScroll assigns TimeIn, TimeOut and the Number fields right after
 * instantiating each button. GameController supplies the girl index, lock state and prices, and
 * Purchaser reports purchases that clear the keyhole.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Core;

/// <summary>
/// Кнопка перехода в комнату: отображение спрайтов, цены и проверка покупки комнаты
/// </summary>
public class ButtonRoom : MonoBehaviour
{
    /// <summary>
    /// One chibi image per girl, indexed by GirlName parsed as an integer; sprites and
    /// miniGameIcons use the same index.
    /// </summary>
    [SerializeField] Image[] girlsChibi;
    [SerializeField] Sprite[] sprites;
    public Text TimeText;
    [SerializeField] string roomName = string.Empty;
    /// <summary>
    /// Prefix of both the purchase product id and the PlayerPrefs key; the girl's name is appended,
    /// e.g. "unlock_" + "2" gives "unlock_2".
    /// </summary>
    public string productId = "unlock_";
    [SerializeField] GameObject trystIcon;
    [SerializeField] GameObject[] miniGameIcons;
    [SerializeField] GameObject keyhole;
    /// <summary>
    /// Highlight shown while the player picks a tryst time; while it is active, a press opens the
    /// tryst dialog instead of the room.
    /// </summary>
    [SerializeField] GameObject selectedLight;
    [SerializeField] Text priceIndicatorCoins;//стоимость комнаты монетами
    [SerializeField] Text priceIndicatorRelationLevel;//стоимость комнаты опытом
    [SerializeField] Text priceIndicatorDiamonds;//стоимость комнаты алмазами
    /// <summary>
    /// Index of this room in the girl's regime list, or -1 when the room has no hour in its zone;
    /// it is compared with the saved VisitButtonNumber.
    /// </summary>
    public int NumberInRegime;
    /// <summary>
    /// Row index in the scroll; it is copied to GameController.ChibRoomInScroll when the chibi is
    /// shown, and RegimeScroll.SetScroll scrolls to that row.
    /// </summary>
    public int NumberInScroll;
    public int NumberZona;
    GameController gameController;
    /// <summary>
    /// Hours of the day as fractions from 0 to 24; RegimeScroll sets TimeIn to -1 for rooms without
    /// a scheduled hour.
    /// </summary>
    public float TimeIn = 0f;
    public float TimeOut = 24f;
    Purchaser purchaser;
    Tryst tryst;
    public bool IsTryst = false;

    void Awake()
    {
        gameController = FindObjectOfType<GameController>();
        tryst = FindObjectOfType<Tryst>();
    }

    void OnEnable()
    {
        // Only locked rooms subscribe to purchases; removing the handler before adding it keeps a
        // re-enabled button from being called twice per purchase.
        if (gameController.IsRoomLocked(roomName))
        {
            purchaser = FindObjectOfType<Purchaser>();
            purchaser.OnPurchase -= OnPurchase;
            purchaser.OnPurchase += OnPurchase;
            bool lockRoom = gameController.IsRoomLocked(roomName);
            // The keyhole stays hidden once this girl's unlock product key exists in PlayerPrefs,
            // even while GameController still reports the room as locked.
            keyhole.SetActive(lockRoom && !PlayerPrefs.HasKey(productId + gameController.GirlName));
        }
        if (PlayerPrefs.HasKey("TutorialCompleted"))
        {
            SetSprite();
        }
        // SetPrice reads keyhole.activeSelf, so it must run after the keyhole state has been set
        // above.
        SetPrice();
        // The zero-second delay runs CheckTryst after RegimeScroll has assigned TimeIn to a
        // just-instantiated button, because OnEnable fires during Instantiate.
        Invoke("AfterOnEnable", 0);
    }

    void AfterOnEnable()
    {
        CheckTryst();
    }

    public void CheckTryst()
    {
        // A match lights the tryst icon and routes later presses to the tryst branch of OnPress;
        // nothing here clears IsTryst again.
        if (tryst.IsTryst(TimeIn))
        {
            tryst.SetTimeInticators(TimeText.text);
            trystIcon.SetActive(true);
            Debug.LogWarning ("tryst.TrystState " + tryst.TrystState + "; butt: " + gameObject.name);
            IsTryst = true;
        }
    }

    void OnDestroy()
    {
        if (purchaser != null)
        {
            purchaser.OnPurchase -= OnPurchase;
        }
    }

    public void SetSprite()
    {
        // The current local time as fractional hours, e.g. 14:30:00 gives 14 + 30/60 + 0 = 14.5.
        float _time = (float)System.DateTime.Now.Hour + (float)System.DateTime.Now.Minute / 60 + (float)System.DateTime.Now.Second / 3600;
        foreach (var chibs in girlsChibi)
        {
            chibs.gameObject.SetActive(false);
        }
        // With a bought visit, the chibi is pinned to the button whose NumberInRegime matches the
        // saved VisitButtonNumber, whatever the clock says.
        bool visitButton = gameController.IsVisitHasBought && PlayerPrefs.GetInt(gameController.GirlName + "VisitButtonNumber") == NumberInRegime;
        // Both bounds are exclusive, so at exactly TimeIn the chibi is not shown.
        bool showChib = _time > TimeIn && _time < TimeOut;
        if (gameController.FolderName == roomName)
        {
            // The chibi only appears on the button for the room GameController has open
            // (FolderName), either inside its time window without a bought visit or on the pinned
            // visit button.
            if ((showChib && !gameController.IsVisitHasBought) || visitButton)
            {
                girlsChibi[System.Convert.ToInt32(gameController.GirlName)].gameObject.SetActive(true);
                gameController.ChibRoomInScroll = NumberInScroll;
            }
        }
        GetComponent<Image>().sprite = sprites[System.Convert.ToInt32(gameController.GirlName)];
        miniGameIcons[System.Convert.ToInt32(gameController.GirlName)].SetActive(true);
    }

    public void OnPress()
    {
        // The checks run in order: an active tryst comes first, then the tryst-time highlight,
        // then normal entry; in SelectTime state without the highlight, a press does nothing.
        if (IsTryst)
        {
            float _time = (float)System.DateTime.Now.Hour + (float)System.DateTime.Now.Minute / 60 + (float)System.DateTime.Now.Second / 3600;
            // Inside the window the tryst scene at build index 3 loads; outside it, only a log
            // entry is written.
            if (_time > TimeIn && _time < TimeOut)
            {
                Debug.LogWarning ("Стартуем свидание");
                SceneManager.LoadScene (3);
            }
            else
            {
                Debug.LogWarning ("Заходим в комнату свидания");
            }
        }
        else if (selectedLight.activeSelf)
        {
            tryst.ShowSetTrustDialog(TimeIn, TimeOut);
            tryst.SetTimeInticators(TimeText.text);
        }
        else if (tryst.TrystState!= TrystState.SelectTime)
        {
            if (keyhole.activeSelf)
            {
                ShowRoomInfo();
            }
            else
            {
                LoadRoom();
            }
        }
    }

    void ShowRoomInfo()
    {
        // Remembers which locked room was picked, then hands this button to RegimeScroll so its
        // info window can later call LoadRoom on it.
        PlayerPrefs.SetString("SelectedRoom", roomName);
        RegimeScroll regimeScroll = FindObjectOfType<RegimeScroll>();
        regimeScroll.ShowRoomInfoWindow(GetComponent<Image>().sprite, this);
    }

    public void LoadRoom()
    {
        // The room's time window is stored in PlayerPrefs before GameController loads the room.
        PlayerPrefs.SetFloat("TimeIn", TimeIn);
        PlayerPrefs.SetFloat("TimeOut", TimeOut);
        gameController.LoadRoom(roomName);
        // OpenedRoomInRegime is read by RegimeScroll.SetScroll while the tutorial is not yet
        // completed.
        gameController.OpenedRoomInRegime = NumberInRegime;
        gameController.OpenedRoomInScroll = NumberInScroll;
        gameController.OpenedRoomZonaNumber = NumberZona;
        Visit visit = FindObjectOfType<Visit>();
        visit.StartTimer();
        Room room = FindObjectOfType<Room>();
        room.ShowRegime(false);
    }

    void OnPurchase(string productName)
    {
        // Only the product for this room and the current girl clears the keyhole; SetPrice then
        // hides every price label, since each one depends on the keyhole.
        if (productName == productId + gameController.GirlName)
        {
            keyhole.SetActive(false);
            SetSprite();
            SetPrice();
        }
    }
    public bool TryLight()
    {
        float _time = (float)System.DateTime.Now.Hour + (float)System.DateTime.Now.Minute / 60 + (float)System.DateTime.Now.Second / 3600;
        // Only the end of the window is checked, so a room whose window is still ahead or running
        // can be highlighted; e.g. TimeOut 18 at 17.5 returns true.
        if (TimeOut > _time)
        {
            selectedLight.SetActive(true);
            return true;
        }
        return false;
    }
    public void LightOff()
    {
        selectedLight.SetActive(false);
    }

    void SetPrice()
    {
        // Each matching entry overwrites the labels, so with duplicate room names the last one
        // wins.
        foreach (var roomsPropety in gameController.roomPropetries)
        {
            if (roomsPropety.RoomName == roomName)
            {
                int girlNumber = System.Convert.ToInt32(gameController.GirlName);
                //устанавливаем цену в монетах
                int priceCoin = roomsPropety.Price[girlNumber];
                priceIndicatorCoins.text = priceCoin.ToString();
                // A price label's parent shows only for a positive price on a locked room; a price
                // of 0 hides that currency.
                priceIndicatorCoins.transform.parent.gameObject.SetActive(priceCoin > 0 && keyhole.activeSelf);
                //устанавливаем цену в опыте
                int priceRelationLevel = roomsPropety.RelationLevel[girlNumber];
                priceIndicatorRelationLevel.transform.parent.gameObject.SetActive(priceRelationLevel > 0 && keyhole.activeSelf);
                priceIndicatorRelationLevel.text = priceRelationLevel.ToString();
                //устанавливаем цену в алмазах
                int priceDiamonds = roomsPropety.PriceInDiamonds[girlNumber];
                priceIndicatorDiamonds.text = priceDiamonds.ToString();
                priceIndicatorDiamonds.transform.parent.gameObject.SetActive(priceDiamonds > 0 && keyhole.activeSelf);
            }
        }
    }

}
