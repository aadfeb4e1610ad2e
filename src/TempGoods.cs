/*
 * Sells a mood boost for Gold: when Purchaser.Gold covers price, it deducts it, adds addMood to
 * the "AddLove" preference and hides itself and secondButton; otherwise nothing happens.
 */
using UnityEngine;

public class TempGoods : MonoBehaviour
{

    [SerializeField]
    Purchaser purchaser;
    [SerializeField]
    int price = 5;
    [SerializeField]
    int addMood = 5;
    [SerializeField]
    GameObject secondButton;

    int addLove = 0;

    public void OnPress()
    {
        addLove = 0;

        if (purchaser.Gold >= price)
        {
            purchaser.Gold -= price;
            if (PlayerPrefs.HasKey("AddLove"))
            {
                // Example: a stored 10 with addMood 5 saves 15.
                addLove = PlayerPrefs.GetInt("AddLove");
            }
            addLove += addMood;
            PlayerPrefs.SetInt("AddLove", addLove);
            secondButton.SetActive(false);
            gameObject.SetActive(false);
        }
    }
}
