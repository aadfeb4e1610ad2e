/// <summary>
/// What a daily-gift prize gives. Saved as a number in the scene data, so new kinds go at the end.
/// </summary>
public enum EveryDayBonusType
{
    Coin,
    MoodMiniGame,
    Mood,
    Discount,
    TicketGachaRegular,
    TicketGachaVip,
    TicketGachaPremium,
    Diamond,
    Food,
    Cosmetic,
    Shampoo
}
