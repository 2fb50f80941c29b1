/*
 * Describes a shop or inventory item. The constructor picks the Japanese or English name and
 * description from the device language, then loads sprites from Resources: one sprite for usable
 * items, or every sprite in the numbered panel sheet for number designs.
 */
using UnityEngine;

public class Item
{
	public enum ITEM_EFFECT
	{
		TURN_BACK,

		NONE = 9999
	}

	public enum ITEM_TYPE
	{
		USE_ITEM,
		NUMBER_DESIGN
	}

	public int id;
	public ITEM_TYPE itemType;
	public ITEM_EFFECT itemEffect;
	public string itemName;
	public string effectContents;
	public int effectValue;
	public int price;
	public Sprite[] sprites;
	public bool continuousUse;
	public int usableCount;
	public Item(int i, ITEM_TYPE type, ITEM_EFFECT effect, string name_jp, string name_en, string contents_jp, string contents_en, int p, int value = 0, bool continuousUse = true, int uCnt = 0)
	{
		id = i;
		itemType = type;
		itemEffect = effect;
		if (Application.systemLanguage == SystemLanguage.Japanese)
		{
			itemName = name_jp;
			effectContents = contents_jp;
		}
		else
		{
			itemName = name_en;
			effectContents = contents_en;
		}
		effectValue = value;
		price = p;
		if (type == ITEM_TYPE.USE_ITEM)
		{
			// For example, id 3 loads the sprite at "Item/Item3".
			sprites = new Sprite[] { Resources.Load<Sprite>("Item/Item" + id) };
		}
		else
		{
			sprites = Resources.LoadAll<Sprite>("NumberDesign/panel_" + id);
		}
		this.continuousUse = continuousUse;
		usableCount = uCnt;
	}
}
