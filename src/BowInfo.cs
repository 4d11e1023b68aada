/*
 * Catalogue record for one bow, read by ItemsXmlParser from a Bow category: prices in gold and
 * gems, a level, a damage range and a critical-hit chance. Type always reports Bow.
 */
using System;

public class BowInfo : IItemInfo
{
    /// <summary>
    /// MinDamage and MaxDamage bound the bow's damage; CriticalDamageChance is stored as parsed
    /// from the XML, with no range check.
    /// </summary>
    public int MinDamage;
    public int MaxDamage;
    public float CriticalDamageChance;

    public BowInfo(string id, string name, string icon, float priceGold, float priceGem, int min, int max, float criticalChance, int lvl)
    {
        Id = id;
        Name = name;
        Icon = icon;
        PriceGold = priceGold;
        PriceGem = priceGem;
        MinDamage = min;
        MaxDamage = max;
        CriticalDamageChance = criticalChance;
        Lvl = lvl;
    }

    public ItemType Type
    {
        get
        {
            return ItemType.Bow;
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
