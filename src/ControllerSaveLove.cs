using UnityEngine;

/// <summary>
/// The saved love pool that mini-games and gifts add to and mood balloons drain, and the saved
/// coins and diamonds for scenes without a Purchaser.
/// </summary>
public static class ControllerSaveLove
{
    public static int Diamond
    {
        get { return Purchaser.SavedDiamond; }
        set { Purchaser.SavedDiamond = value; }
    }

    public static void AddCoins(int coins)
    {
        Purchaser.SavedGold += coins;
    }

    public static int GetLove()
    {
        return PlayerPrefs.GetInt("AddLove");
    }

    public static void SaveLove(int love)
    {
        PlayerPrefs.SetInt("AddLove", love);
    }

    public static void AddLove(int love)
    {
        SaveLove(GetLove() + love);
    }
}
