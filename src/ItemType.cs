/// <summary>
/// Shop categories in tab order (Money first, Bow is tab 1); also the category types of items2.xml.
/// </summary>
public enum ItemType
{
    Money,
    Bow,
    Armour,
    Arrow,
    Potion
}
