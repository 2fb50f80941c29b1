/*
 * Keeps one persistent catalogue of purchasable number designs for the session and builds the
 * InventoryController from it. The first ItemMaster to wake survives scene loads and fills the
 * list; any later copy destroys itself before building anything. Lookups search the list by type
 * or id and return the first match.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An order of -1 makes this Awake run ahead of scripts left at the default order of 0 when a scene
/// loads.
/// </summary>
[DefaultExecutionOrder(-1)]
public class ItemMaster : MonoBehaviour
{
    /// <summary>
    /// Static, so it outlives the destroyed copies and turns away every ItemMaster after the first;
    /// nothing in this class resets it.
    /// </summary>
    private static bool isInstance = false;

    public InventoryController inventory;
    private List<Item> itemList = new List<Item>();

    void Awake()
    {
        if (!isInstance)
        {
            DontDestroyOnLoad(gameObject);
            isInstance = true;
        }
        else
        {
            // The return keeps the copy from building a second list and inventory.
            Destroy(gameObject);
            return;
        }
        MakeItems();
        // MakeItems must run first, since the inventory is built from the filled list.
        inventory = new InventoryController(itemList);
    }

    private void MakeItems()
    {
        // Id 0 is the only free design; the eighth argument is the price.
        itemList.Add(new Item(0, Item.ITEM_TYPE.NUMBER_DESIGN, Item.ITEM_EFFECT.NONE, "DEFAULT", "DEFAULT", string.Empty, string.Empty, 0, 0, true, 0));
        // Prices never fall as the id grows, from 60 for ids 1 and 2 up to 1500 for id 19; ids are
        // unique, so id lookups are unambiguous.
        itemList.Add(new Item(1, Item.ITEM_TYPE.NUMBER_DESIGN, Item.ITEM_EFFECT.NONE, "PASTEL", "PASTEL", string.Empty, string.Empty, 60, 0, true, 0));
        itemList.Add(new Item(2, Item.ITEM_TYPE.NUMBER_DESIGN, Item.ITEM_EFFECT.NONE, "DARK", "DARK", string.Empty, string.Empty, 60, 0, true, 0));
        itemList.Add(new Item(3, Item.ITEM_TYPE.NUMBER_DESIGN, Item.ITEM_EFFECT.NONE, "SHERBET", "SHERBET", string.Empty, string.Empty, 90, 0, true, 0));
        itemList.Add(new Item(4, Item.ITEM_TYPE.NUMBER_DESIGN, Item.ITEM_EFFECT.NONE, "GRAY", "GRAY", string.Empty, string.Empty, 90, 0, true, 0));
        itemList.Add(new Item(5, Item.ITEM_TYPE.NUMBER_DESIGN, Item.ITEM_EFFECT.NONE, "SEA", "SEA", string.Empty, string.Empty, 120, 0, true, 0));
        itemList.Add(new Item(6, Item.ITEM_TYPE.NUMBER_DESIGN, Item.ITEM_EFFECT.NONE, "BALLOON", "BALLOON", string.Empty, string.Empty, 120, 0, true, 0));
        itemList.Add(new Item(7, Item.ITEM_TYPE.NUMBER_DESIGN, Item.ITEM_EFFECT.NONE, "AFTERNOON", "AFTERNOON", string.Empty, string.Empty, 150, 0, true, 0));
        itemList.Add(new Item(8, Item.ITEM_TYPE.NUMBER_DESIGN, Item.ITEM_EFFECT.NONE, "LEAVES", "LEAVES", string.Empty, string.Empty, 150, 0, true, 0));
        itemList.Add(new Item(9, Item.ITEM_TYPE.NUMBER_DESIGN, Item.ITEM_EFFECT.NONE, "NIGHT", "NIGHT", string.Empty, string.Empty, 300, 0, true, 0));
        itemList.Add(new Item(10, Item.ITEM_TYPE.NUMBER_DESIGN, Item.ITEM_EFFECT.NONE, "ICE", "ICE", string.Empty, string.Empty, 300, 0, true, 0));
        itemList.Add(new Item(11, Item.ITEM_TYPE.NUMBER_DESIGN, Item.ITEM_EFFECT.NONE, "PLAID", "PLAID", string.Empty, string.Empty, 300, 0, true, 0));
        itemList.Add(new Item(12, Item.ITEM_TYPE.NUMBER_DESIGN, Item.ITEM_EFFECT.NONE, "DOTS", "DOTS", string.Empty, string.Empty, 360, 0, true, 0));
        itemList.Add(new Item(13, Item.ITEM_TYPE.NUMBER_DESIGN, Item.ITEM_EFFECT.NONE, "BEACHBALL", "BEACHBALL", string.Empty, string.Empty, 480, 0, true, 0));
        itemList.Add(new Item(14, Item.ITEM_TYPE.NUMBER_DESIGN, Item.ITEM_EFFECT.NONE, "LADYBUG", "LADYBUG", string.Empty, string.Empty, 600, 0, true, 0));
        itemList.Add(new Item(15, Item.ITEM_TYPE.NUMBER_DESIGN, Item.ITEM_EFFECT.NONE, "CANDY", "CANDY", string.Empty, string.Empty, 750, 0, true, 0));
        itemList.Add(new Item(16, Item.ITEM_TYPE.NUMBER_DESIGN, Item.ITEM_EFFECT.NONE, "WATERMELON", "WATERMELON", string.Empty, string.Empty, 900, 0, true, 0));
        itemList.Add(new Item(17, Item.ITEM_TYPE.NUMBER_DESIGN, Item.ITEM_EFFECT.NONE, "CITRUS", "CITRUS", string.Empty, string.Empty, 900, 0, true, 0));
        itemList.Add(new Item(18, Item.ITEM_TYPE.NUMBER_DESIGN, Item.ITEM_EFFECT.NONE, "BALL", "BALL", string.Empty, string.Empty, 900, 0, true, 0));
        itemList.Add(new Item(19, Item.ITEM_TYPE.NUMBER_DESIGN, Item.ITEM_EFFECT.NONE, "PLANET", "PLANET", string.Empty, string.Empty, 1500, 0, true, 0));
    }

    /// <summary>
    /// FindAll returns a new list, so adding to or removing from it leaves the catalogue as is; an
    /// unknown type gives an empty list.
    /// </summary>
    public List<Item> GetItemList(Item.ITEM_TYPE type)
    {
        return itemList.FindAll(c => c.itemType == type);
    }

    /// <summary>
    /// List.Find returns the first item with that id, or the type's default value when none
    /// matches.
    /// </summary>
    public Item GetItem(int itemId)
    {
        return itemList.Find(c => c.id == itemId);
    }

    /// <summary>
    /// Takes the first sprite of the matching item, so that item needs at least one sprite; null
    /// comes back only when no id matches.
    /// </summary>
    public Sprite GetItemSprite(int itemId)
    {
        for (int i = 0; i < itemList.Count; i++)
            if (itemList[i].id == itemId)
                return itemList[i].sprites[0];

        return null;
    }

    /// <summary>
    /// Same linear search as GetItemSprite, returning itemName instead.
    /// </summary>
    public string GetItemName(int itemId)
    {
        for (int i = 0; i < itemList.Count; i++)
            if (itemList[i].id == itemId)
                return itemList[i].itemName;

        return null;
    }
}
