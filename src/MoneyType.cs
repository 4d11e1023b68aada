/// <summary>
/// Payment kinds; Gold and Gems match the catalogue's PriceGold and PriceGem.
/// </summary>
public enum MoneyType
{
    Gold,
    Gems,
    Real
}
