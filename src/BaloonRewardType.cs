/// <summary>
/// Enumerates four reward kinds: mood, diamonds, coins, or none at all.
/// </summary>
public enum BaloonRewardType
{
	Mood,
	Diamonds,
	Coins,
	None
}
