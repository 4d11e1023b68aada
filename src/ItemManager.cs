/*
 * Builds the item list once from ItemsXmlParser on first Instance access, then answers lookups by
 * type, name or id by linear search over that list.
 */
using System.Collections.Generic;

public class ItemManager
{
    private static ItemManager _instance;

    private ItemManager()
    {
        Items = ItemsXmlParser.GetItemsInfos();
    }

    public static ItemManager Instance
    {
        get { return _instance ?? (_instance = new ItemManager()); }
    }

    public List<IItemInfo> Items { get; private set; }

    public List<IItemInfo> GetItemsByType(ItemType itemType)
    {
        // FindAll returns a new list, empty when no item matches.
        return Items.FindAll(item => item.Type == itemType);
    }

    public IItemInfo GetItemByName(string name)
    {
        return Items.Find(item => item.Name == name);
    }

    public ItemType GetItemTypeByName(string name)
    {
        var item = Items.Find(obj => obj.Name == name);
        // An unknown name leaves item null, so reading Type throws here.
        return item.Type;
    }

    public ItemType GetItemTypeById(string id)
    {
        var item = Items.Find(obj => obj.Id == id);
        return item.Type;
    }

    public IItemInfo GetItemById(string id)
    {
        return Items.Find(obj => obj.Id == id);
    }
}
