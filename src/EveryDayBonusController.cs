/*
 * Declares serializable settings for inspector use: a daily-bonus entry with type, icon, amount,
 * prize prefab, basket position, weight and text ids; a day indicator's active and passive
 * objects; and a buy window with its price.
 */
using System;
using UnityEngine;

[Serializable]
public class EdbPropetries {
    public string Name = "Coins1";
    public EveryDayBonusType EveryDayBonusType;
    public GameObject Icon;
    public int Count = 50;
    public GameObject PrizePrefab;
    public Transform BasketPosition;
    public int Weight = 25;
    public int TitleId = 100;
    public int DescriptionId = 100;
}

[Serializable]
public class DayIndicator {
    public GameObject Active;
    public GameObject Passive;
}

[Serializable]
public class WindowBuySettings {
    public GameObject Ui;
    public int Price = 100;
}
