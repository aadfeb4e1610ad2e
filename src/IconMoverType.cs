/// <summary>
/// Enumerates five kinds: resources, coins, diamonds, gacha and mood, in order.
/// </summary>
public enum IconMoverType
{
	Resources,
	Coins,
	Diamonds,
	Gacha,
	Mood
}
