/*
 * Tutorial version of the room button. A fixed inspector flag replaces the clock window for
 * showing the chibi, and purchases only hide the keyhole. A press loads the room without checking
 * locks, trysts or prices: the time window goes to PlayerPrefs, GameController loads the room, the
 * visit timer starts and the regime view is hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using Core;

/// <summary>
/// Кнопка перехода в комнату: с отключенной системой покупки комнат - тутор.
/// </summary>
public class ButtonRoomTutorial : MonoBehaviour
{
    [SerializeField] Image[] girlsChibi;
    [SerializeField] Sprite[] sprites;
    [SerializeField] string roomName = string.Empty;
    /// <summary>
    /// Set in the inspector; decides whether the current girl's chibi shows on this button,
    /// independent of the time of day.
    /// </summary>
    [SerializeField] bool showChib;
    [SerializeField] GameObject[] miniGameIcons;
    [SerializeField] GameObject keyhole;
    public Text TimeText;
    public string productId = "unlock_";
    GameController gameController;
    public float TimeIn = 0f;
    public float TimeOut = 24f;

    private Purchaser purchaser;

    void Awake()
    {
        gameController = FindObjectOfType<GameController>();
    }

    void OnEnable()
    {
        // Same subscription pattern as ButtonRoom: unsubscribing and then subscribing leaves one
        // handler after repeated enables.
        if (gameController.IsRoomLocked(roomName))
        {
            purchaser = FindObjectOfType<Purchaser>();
            purchaser.OnPurchase -= OnPurchase;
            purchaser.OnPurchase += OnPurchase;
            bool lockRoom = gameController.IsRoomLocked(roomName);
            keyhole.SetActive(lockRoom && !PlayerPrefs.HasKey(productId + gameController.GirlName));
        }
        SetSprite();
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
        foreach (var chibs in girlsChibi)
        {
            chibs.gameObject.SetActive(false);
        }
        girlsChibi[System.Convert.ToInt32(gameController.GirlName)].gameObject.SetActive(showChib);
        GetComponent<Image>().sprite = sprites[System.Convert.ToInt32(gameController.GirlName)];
        miniGameIcons[System.Convert.ToInt32(gameController.GirlName)].SetActive(true);
    }

    public void OnPress()
    {
        // Unlike ButtonRoom, the keyhole does not block entry here.
        ShowRoom();
    }

    void ShowRoom()
    {
        PlayerPrefs.SetFloat("TimeIn", TimeIn);
        PlayerPrefs.SetFloat("TimeOut", TimeOut);
        gameController.LoadRoom(roomName);
        Visit visit = FindObjectOfType<Visit>();
        visit.StartTimer();
        Room room = FindObjectOfType<Room>();
        room.ShowRegime(false);
    }

    void OnPurchase(string productName)
    {
        if (productName == productId + gameController.GirlName)
        {
            keyhole.SetActive(false);
        }
    }
}
