/// <summary>
/// Where the date booking stands: waiting for super mood, choosing a slot, booked, or on now.
/// </summary>
public enum TrystState
{
    WaitSuperMood,
    SelectTime,
    WaitTryst,
    TrystNow
}
