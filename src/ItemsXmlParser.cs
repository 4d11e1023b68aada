/*
 * Loads the shop item catalogue from items2.xml in streaming assets and turns it into one flat
 * list of IItemInfo. GetItemsInfos first resolves a readable path, then scans for category
 * elements and hands each category's subtree to the reader for its type: bows, armour, money, or
 * the shared consumable reader for arrows and potions. Each sub-reader turns the item elements of
 * its subtree into typed objects. A missing attribute or an unknown enum name throws, which aborts
 * the whole load.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;
using System.IO;

public class ItemsXmlParser
{
    static Dictionary<string, int> arrowLocalToInventoryMap;
    static Dictionary<string, int> weaponLocalToInventoryMap;
    static Dictionary<string, int> defenceLocalToInventoryMap;
    static Dictionary<string, int> potionLocalToInventoryMap; 

    /// <summary>
    /// Reads the whole file synchronously on each call and returns a new list, with items in
    /// document order, category by category.
    /// </summary>
    public static List<IItemInfo> GetItemsInfos()
    {
        string pathToFile = string.Empty;

        // On Android, streaming assets sit inside the compressed package and cannot be opened as a
        // plain file, so the asset is fetched through WWW and written to persistentDataPath/items
        // before XmlReader opens it.
        if (Application.platform == RuntimePlatform.Android)
        {
            string pathToAsset = Path.Combine(Application.streamingAssetsPath, "items2.xml");

            WWW url = new WWW(pathToAsset);

            // Busy-waits until the request finishes, blocking the calling thread for the whole
            // download.
            while (!url.isDone)
            {
                // just for wait
            }

            var pathToAndroidPersistantFolder = Application.persistentDataPath + "/items";
            // Overwrites the copy on every call, so the persistent file always matches the
            // packaged asset.
            System.IO.File.WriteAllBytes(pathToAndroidPersistantFolder, url.bytes);

            pathToFile = pathToAndroidPersistantFolder;
        }
        else
        {
            pathToFile = Path.Combine(Application.streamingAssetsPath, "items2.xml");
        }

        using XmlReader reader = XmlReader.Create(pathToFile);
        // The reader is disposed when the method returns, after every category subtree has been
        // consumed.
        List<IItemInfo> items = new List<IItemInfo>();

        while (reader.Read())
        {
            // Only start tags matter here; end tags, text and whitespace nodes are skipped.
            if (!reader.IsStartElement())
            {
                continue;
            }

            switch (reader.Name)
            {
                case "category":
                    // The type attribute must exactly match an ItemType name, for example
                    // type="Bow"; otherwise Enum.Parse throws.
                    ItemType categoryType = (ItemType)Enum.Parse(typeof(ItemType), reader["type"]);

                    switch (categoryType)
                    {
                        case ItemType.Bow:
                            // The subtree reader shares the outer reader's position, so the items
                            // it reads are consumed and the outer loop resumes after this
                            // category.
                            var weaponsInfos = GetBowsInfo(reader.ReadSubtree());

                            foreach(var weapon in weaponsInfos)
                            {
                                items.Add(weapon);
                            }

                            break;
                        case ItemType.Armour:
                            var armoursInfo = GetArmoursInfo(reader.ReadSubtree());

                            foreach(var armour in armoursInfo)
                            {
                                items.Add(armour);
                            }
                            
                            break;
                        case ItemType.Money:
                            var moneysInfo = GetMoneyInfos(reader.ReadSubtree());

                            foreach(var money in moneysInfo)
                            {
                                items.Add(money);
                            }
                            break;
                        case ItemType.Arrow:
                        case ItemType.Potion:
                            var consumableInfos = GetConsumableItemsInfos(reader.ReadSubtree(), categoryType);
                            items.AddRange(consumableInfos);

                            break;

                        // Categories of any other ItemType are skipped; their child item elements
                        // then reach the outer loop, which ignores them because they are not
                        // category elements.
                        default:
                            break;
                    }            
                    break;
            }
        }

        return items;
    }

    /// <summary>
    /// Shared by arrows and potions because both use the same attributes; type decides which class
    /// each item becomes, and any other type gives an empty list.
    /// </summary>
    private static List<IItemInfo> GetConsumableItemsInfos(XmlReader reader, ItemType type)
    {
        List<IItemInfo> items = new List<IItemInfo>();
        while (reader.Read())
        {
            // Only start elements count, so an item with its own end tag is read once.
            if (reader.Name != "item" || !reader.IsStartElement())
            {
                continue;
            }

            switch (type)
            {
                case ItemType.Potion:
                    // Here the type attribute names a PowerUp value such as Heal_40, and prices
                    // use a dot as the decimal separator whatever the device locale.
                    PowerUp powerUpType = (PowerUp)Enum.Parse(typeof(PowerUp), reader["type"]);

                    items.Add(new PowerUpInfo(
                        reader["id"],
                        reader["icon"],
                        reader["name"],
                        powerUpType,
                        float.Parse(reader["priceGold"], CultureInfo.InvariantCulture),
                        float.Parse(reader["priceGem"], CultureInfo.InvariantCulture),
                        int.Parse(reader["lvl"])));
                    break;
                case ItemType.Arrow:
                    ArrowType arrowType = (ArrowType)Enum.Parse(typeof(ArrowType), reader["type"]);

                    items.Add(new ArrowPackInfo(
                        reader["id"],
                        reader["icon"],
                        reader["name"],
                        arrowType,
                        float.Parse(reader["priceGold"], CultureInfo.InvariantCulture),
                        float.Parse(reader["priceGem"], CultureInfo.InvariantCulture),
                        int.Parse(reader["lvl"])));
                    break;
                default:
                    break;
            }
        }

        return items;
    }

    /// <summary>
    /// Money items carry no prices or level: value is the amount, and moneyType must name a
    /// MoneyType.
    /// </summary>
    private static List<MoneyInfo> GetMoneyInfos(XmlReader reader)
    {
        List<MoneyInfo> coinsInfos = new List<MoneyInfo>();

        while (reader.Read())
        {
            if (!reader.IsStartElement())
            {
                continue;
            }

            switch (reader.Name)
            {
                case "item":
                    MoneyType moneyType = (MoneyType)Enum.Parse(typeof(MoneyType), reader["moneyType"]);

                    coinsInfos.Add(new MoneyInfo(
                        reader["id"],
                        reader["icon"],
                        moneyType,
                        int.Parse(reader["value"])));
                    break;
                default:
                    break;
            }
        }

        return coinsInfos;
    }

    private static List<BowInfo> GetBowsInfo(XmlReader reader)
    {
        List<BowInfo> bowsInfos = new List<BowInfo>();

        while (reader.Read())
        {
            if (!reader.IsStartElement())
            {
                continue;
            }

            // Start elements other than item inside the category are ignored, so wrapper elements
            // do no harm.
            switch (reader.Name)
            {
                case "item":
                    // Attributes are passed in BowInfo's id, name, icon order, which differs from
                    // the consumable classes.
                    bowsInfos.Add(new BowInfo(
                        reader["id"],
                        reader["name"],
                        reader["icon"],
                        float.Parse(reader["priceGold"], CultureInfo.InvariantCulture),
                        float.Parse(reader["priceGem"], CultureInfo.InvariantCulture),
                        int.Parse(reader["minDamage"]),
                        int.Parse(reader["maxDamage"]),
                        float.Parse(reader["criticalChance"], CultureInfo.InvariantCulture),
                        int.Parse(reader["lvl"])));
                    break;
                default:
                    break;
            }
        }

        return bowsInfos;
    }

    /// <summary>
    /// Same scan as GetBowsInfo, but it reads three defence attributes instead of damage and
    /// critical chance.
    /// </summary>
    private static List<ArmourInfo> GetArmoursInfo(XmlReader reader)
    {
        List<ArmourInfo> armoursInfos = new List<ArmourInfo>();

        while (reader.Read())
        {
            if (!reader.IsStartElement())
            {
                continue;
            }

            switch (reader.Name)
            {
                case "item":
                    armoursInfos.Add(new ArmourInfo(
                        reader["id"],
                        reader["name"],
                        reader["icon"],
                        float.Parse(reader["priceGold"], CultureInfo.InvariantCulture),
                        float.Parse(reader["priceGem"], CultureInfo.InvariantCulture),
                        int.Parse(reader["headDefence"]),
                        int.Parse(reader["bodyDefence"]),
                        int.Parse(reader["legsDefence"]),
                        int.Parse(reader["lvl"])));
                    break;
                default:
                    break;
            }
        }

        return armoursInfos;
    }
}
