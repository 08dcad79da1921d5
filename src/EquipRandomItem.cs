using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sample script that will add a random item to the inventory any time you click on it.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;
		// Only the first database is used. Its items are chosen by list index from 0 to Count
		// minus 1.
		List<InvBaseItem> items = InvDatabase.list[0].items;
		if (items.Count == 0) return;
		int qualityNum = 12;

		// This code generates a randomized item
		int itemID = Random.Range(0, items.Count);
		InvBaseItem baseItem = items[itemID];
		InvGameItem gameItem = new InvGameItem(itemID, baseItem);
		// With the exclusive int upper bound, quality falls between 0 and 11.
		gameItem.quality = (InvGameItem.Quality)Random.Range(0, qualityNum);
		gameItem.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);

		// Equip GameItem
		equipment.Equip(gameItem);
	}
}
