/*
 * Represents a currency pack from a Money category of the items XML. Name joins the currency
 * enum's name, a space and the amount, so value 500 ends in " 500". The parsed currency is kept in
 * MoneyValueType, while MoneyType is set to Real for every instance, and prices and Lvl stay 0.
 */
using System;

public class MoneyInfo : IItemInfo
{
    public MoneyInfo(string id, string icon, MoneyType moneyType, int value)
    {
        Id = id;
        Icon = icon;
        Name = moneyType + " " + value;
        MoneyType = MoneyType.Real;
        Value = value;
        MoneyValueType = moneyType;
    }

    public ItemType Type
    {
        get
        {
            return ItemType.Money;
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

    public MoneyType MoneyType
    {
        get;
        set;
    }

    public int Value
    {
        get;
        set;
    }

    public MoneyType MoneyValueType
    {
        get;
        set;
    }
}
