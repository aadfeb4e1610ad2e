/// <summary>
/// Holds one achievement identifier as a compile-time string constant for lookup.
/// </summary>
public static class GPGSIds
{
    public const string achievement_open_gaming_room = "ACHIEVEMENT_ID_PLACEHOLDER_2";
}
