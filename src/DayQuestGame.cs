/// <summary>
/// The mini-game a daily quest is about. A game counts when its name is the one saved under
/// "LastMiniGame" when it starts; the value also picks the quest's game icon.
/// </summary>
public enum DayQuestGame
{
    Racing,
    Duck,
    Blackjack,
    Sushi,
    TicTacToe,
    Airhockey
}
