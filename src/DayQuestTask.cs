/// <summary>
/// What a daily quest asks for; the value also picks the quest's task icon.
/// </summary>
public enum DayQuestTask
{
    Play,       // play the quest's game
    BuyFood
}
