using System.Collections.Generic;
using UnityEngine;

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

/// <summary>
/// The held items, with counts, in a form JsonUtility can save.
/// </summary>
[System.Serializable]
public class Inventory
{
	[SerializeField]
	public List<InventoryItem> items = new List<InventoryItem>();
}
