/// <summary>
/// Currency of a price. Serialized in ButtonGoods, so Coin stays 0 and Diamond 1.
/// </summary>
public enum PriceType
{
    Coin,
    Diamond
}
