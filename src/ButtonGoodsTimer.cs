/*
 * Limits a shop item to one purchase per day for each girl. Buy stores today's date code under a
 * PlayerPrefs key built from the current girl's name and id, and Start disables the button when
 * the stored code matches today.
 */
using UnityEngine;
using UnityEngine.UI;
using Core;

public class ButtonGoodsTimer : MonoBehaviour
{
    [SerializeField]
    private GameObject iconOff;

    [SerializeField]
    private int id = 71;

    private void Start()
    {
        int currentData;

        System.DateTime dateTime = System.DateTime.Now;
        // Month * 31 + Day keeps the days of one year distinct, so March 5 gives 98; a missing key
        // reads 0, which no date reaches.
        currentData = dateTime.Month * 31 + System.DateTime.Now.Day;

        GameController gameController = FindObjectOfType<GameController>();
        string girl = gameController.GirlName;

        int savedData = PlayerPrefs.GetInt(girl + "Goods" + id.ToString());
        if (savedData == currentData)
        {
            Off();
        }
    }

    public void Buy()
    {
        int currentData;

        System.DateTime dateTime = System.DateTime.Now;
        currentData = dateTime.Month * 31 + System.DateTime.Now.Day;

        GameController gameController = FindObjectOfType<GameController>();
        string girl = gameController.GirlName;

        PlayerPrefs.SetInt(girl + "Goods" + id.ToString(), currentData);

        Off();
    }

    private void Off()
    {
        iconOff.SetActive(true);
        GetComponent<Button>().interactable = false;
    }
}
