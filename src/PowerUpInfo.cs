/*
 * Catalogue record for a power-up from a Potion category, pairing prices and level with the
 * PowerUp kind it grants. Type reports Potion for every kind. OwnedCount is read from the player's
 * inventory on each access, keyed by PowerUpType, and is not cached here.
 */
using System;

public class PowerUpInfo : IItemInfo
{
    public PowerUp PowerUpType;

    public PowerUpInfo(string id, string icon, string name, PowerUp powerUpType, float priceGold, float priceGem, int lvl)
    {
        Id = id;
        Icon = icon;
        Name = name;
        PriceGold = priceGold;
        PriceGem = priceGem;
        PowerUpType = powerUpType;
        Lvl = lvl;      
    }

    public ItemType Type
    {
        get
        {
            return ItemType.Potion;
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

    public int OwnedCount
    {
        get
        {
            return AppModel.Instance.PlayerInfo.GetInventoryItemsCount(PowerUpType);
        }
    }

    public int Lvl
    {
        get;
        set;
    }
}
