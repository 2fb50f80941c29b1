/*
 * Keeps item counts keyed by id as JSON in PlayerPrefs. Each controller loads the stored list when
 * it is built, and every change writes the whole list back. Lookups that return Item keys need the
 * item catalog from the second constructor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class InventoryItem
{
	[SerializeField]
	public int id;
	[SerializeField]
	public int count;

	public InventoryItem(int i,int c)
	{
		id = i;
		count = c;
	}
}

[System.Serializable]
public class Inventory
{
	[SerializeField]
	public List<InventoryItem> items = new List<InventoryItem>();
}

public class InventoryController
{
    private List<InventoryItem> items;
    private List<Item> itemList;

    public InventoryController()
    {
        // This constructor leaves itemList unset, so GetList and GetItemCount need the catalog
        // constructor.
        items = LoadInventory().items;
    }

    public InventoryController(List<Item> il)
    {
        itemList = il;
        items = LoadInventory().items;
    }

    private void SaveInventory()
    {
        // JsonUtility serializes objects rather than bare lists, so the list is wrapped in an
        // Inventory first.
        string json = JsonUtility.ToJson(new Inventory() { items = items });
        PlayerPrefs.SetString(Const.prefInventory, json);
    }

    private Inventory LoadInventory()
    {
        Inventory inv;
        string json = PlayerPrefs.GetString(Const.prefInventory, string.Empty);
        if (json != string.Empty)
            inv = JsonUtility.FromJson<Inventory>(json);
        else
            inv = new Inventory();

        return inv;
    }

    public void IncreaseItem(Item item, int count)
    {
        // Adds to the existing entry for this id, or appends a new entry on the first gain.
        if (items.Exists(c => c.id == item.id))
            items.Find(c => c.id == item.id).count += count;
        else
            items.Add(new InventoryItem(item.id, count));
        SaveInventory();
    }

    public bool DecreaseItem(Item item, int count)
    {
        // Succeeds only when the held count covers the request. Holding 3, removing 3 leaves 0 and
        // returns true, while removing 4 changes nothing and returns false. An entry at zero stays
        // in the list.
        if (items.Exists(c => c.id == item.id))
            if(items.Find(c => c.id == item.id).count - count >= 0)
            {
                items.Find(c => c.id == item.id).count -= count;
                SaveInventory();
                return true;
            }

        return false;
    }

    public void TakeFromWarehouse(int itemId, int count)
    {
        if (items.Exists(c => c.id == itemId))
            items.Find(c => c.id == itemId).count += count;
        else
            items.Add(new InventoryItem(itemId, count));
        SaveInventory();
    }

    /// <summary>
    /// Uses the same test as DecreaseItem but leaves the count unchanged.
    /// </summary>
    public bool CheckUseItem(Item item, int count)
    {
        if (items.Exists(c => c.id == item.id))
            if (items.Find(c => c.id == item.id).count - count >= 0)
            {
                return true;
            }

        return false;
    }

    public Dictionary<Item, int> GetList()
    {
        Dictionary<Item, int> dic = new Dictionary<Item, int>();
        foreach (var ii in items)
            dic.Add(itemList.Find(c => c.id == ii.id), ii.count);
        return dic;
    }

    public Dictionary<Item, int> GetList(Item.ITEM_TYPE type)
    {
        Dictionary<Item, int> dic = new Dictionary<Item, int>();
        foreach (var ii in items)
        {
            Item t = itemList.Find(c => c.id == ii.id);
            // Unlike the unfiltered list, this version skips entries whose count is zero.
            if (t.itemType == type && ii.count > 0)
                dic.Add(t, ii.count);
        }
        return dic;
    }

    public int GetItemCount(Item i)
    {
        // Item has no equality override, so i must be the same instance as the catalog entry to be
        // found.
        Dictionary<Item, int> l = GetList();
        if (l.ContainsKey(i))
            return l[i];
        else
            return 0;
    }
}
