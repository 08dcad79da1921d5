// Stand-in for the NGUI plugin's example inventory (InvBaseItem, InvGameItem, InvEquipment,
// InvDatabase): only what the game's scripts call, written from those calls.
using System.Collections.Generic;
using UnityEngine;

public class InvBaseItem
{
	public enum Slot { None, Weapon, Shield, Body, Head, Hands, Feet, Trinket }

	public int id;
	public string name;
	// The equipment slot the item fits.
	public Slot slot;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
}

public class InvGameItem
{
	public enum Quality { Broken, Damaged, Worn, Plain, Sturdy, Fine, Superior, Rare, Enchanted, Heroic, Epic, Legendary }

	public readonly int id;
	public readonly InvBaseItem baseItem;
	public Quality quality = Quality.Plain;
	public int itemLevel = 1;

	public InvGameItem(int id, InvBaseItem baseItem)
	{
		this.id = id;
		this.baseItem = baseItem;
	}
}

public class InvEquipment : MonoBehaviour
{
	readonly Dictionary<InvBaseItem.Slot, InvGameItem> items = new Dictionary<InvBaseItem.Slot, InvGameItem>();

	// Puts the item in the slot it fits and hands back what was there.
	public InvGameItem Equip(InvGameItem item)
	{
		return Replace(item.baseItem.slot, item);
	}

	// An item that does not fit the slot is handed back and the slot is left as it was.
	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		if (item != null && item.baseItem.slot != slot) return item;
		InvGameItem previous = GetItem(slot);
		items[slot] = item;
		return previous;
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		InvGameItem item;
		return items.TryGetValue(slot, out item) ? item : null;
	}
}

public class InvDatabase : MonoBehaviour
{
	public List<InvBaseItem> items = new List<InvBaseItem>();

	// The databases of the active scene.
	public static InvDatabase[] list { get { return FindObjectsOfType<InvDatabase>(); } }

	public static InvBaseItem FindByID(int id)
	{
		foreach (InvDatabase db in list)
		{
			foreach (InvBaseItem item in db.items)
			{
				if (item.id == id) return item;
			}
		}
		return null;
	}
}
