/// <summary>
/// Holds a single achievement identifier as a compile-time string constant.
/// </summary>
public static class GPGSID
{
    public const string achievement_achiv1 = "ACHIEVEMENT_ID_PLACEHOLDER_1";
}
