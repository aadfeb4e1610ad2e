namespace Core
{
    /// <summary>
    /// Where LoadBundle.CreateFromPrefab puts an asset: the girl's graphics or the room's weather view.
    /// </summary>
    public enum PrefabType
    {
        Graphics,
        Weather
    }
}
