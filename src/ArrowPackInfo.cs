/*
 * Describes one arrow pack that can be bought, as read from the items XML, with prices, level and
 * the ArrowType it supplies. OwnedCount is not stored: each read asks the current player's
 * inventory through AppModel, so it reflects purchases and use at that moment.
 */
using System;

public class ArrowPackInfo : IItemInfo
{
    /// <summary>
    /// Parameter order is id, icon, name, unlike the bow and armour classes; the parser passes
    /// attributes in this order.
    /// </summary>
    public ArrowPackInfo(string id, string icon, string name, ArrowType arrowType, float priceGold, float priceGem, int lvl)
    {
        Id = id;
        Icon = icon;
        Name = name;
        PriceGem = priceGem;
        PriceGold = priceGold;
        ArrowType = arrowType;
        Lvl = lvl;
    }

    public ItemType Type
    {
        get
        {
            return ItemType.Arrow;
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

    public ArrowType ArrowType
    {
        get;
        set;
    }

    public int OwnedCount
    {
        get
        {
            return AppModel.Instance.PlayerInfo.GetInventoryItemsCount(ArrowType);
        }
    }
}
