/// <summary>
/// Shop catalogue entry read from items2.xml.
/// </summary>
public interface IItemInfo
{
    ItemType Type { get; }
    string Id { get; }
    string Icon { get; }
    string Name { get; }
    float PriceGold { get; }
    float PriceGem { get; }
    int Lvl { get; }
}
