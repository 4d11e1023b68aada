/*
 * Holds the catalogue data for one armour item: identity, icon, gold and gem prices, a level, and
 * a separate defence value for head, body and legs. ItemsXmlParser builds these from the item
 * elements of an Armour category, and Type is fixed to Armour.
 */
using System;

public class ArmourInfo : IItemInfo
{
    /// <summary>
    /// Public fields, set once by the constructor, with one value per body zone.
    /// </summary>
    public int HeadDefence;
    public int BodyDefence;
    public int LegsDefence;

    public ArmourInfo(string id, string name, string icon, float priceGold, float priceGem, int headDefence, int bodyDefence, int legsDefence, int lvl)
    {
        Id = id;
        Name = name;
        Icon = icon;
        PriceGold = priceGold;
        PriceGem = priceGem;
        HeadDefence = headDefence;
        BodyDefence = bodyDefence;
        LegsDefence = legsDefence;
        Lvl = lvl;
    }

    public ItemType Type
    {
        get
        {
            return ItemType.Armour;
        }
    }


    public string Id
    {
        get;
        set;
    }

    public string Icon
    {
        get;
        set;
    }

    public string Name
    {
        get;
        set;
    }

    public float PriceGold
    {
        get;
        set;
    }

    public float PriceGem
    {
        get;
        set;
    }

    public int Lvl
    {
        get;
        set;
    }
}
