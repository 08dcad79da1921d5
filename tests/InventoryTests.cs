/*
 * Checks the inventory scripts that put items on an InvEquipment. EquipItems equips given ids from
 * the database, EquipRandomItem equips a random item on each OnClick message, and UIEquipmentSlot
 * shows and swaps the item in one slot. Each test resets the scene, builds its databases and
 * equipment, and steps one short 0.02 s frame before checking what the scripts did. Random rolls
 * are checked by drawing many times, and the slot's protected members are reached by reflection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class InventoryTests
{
	// A database of the active scene; an id's last digit names its item's slot (1 weapon, 2 shield,
	// 4 head, 6 feet), every item of levels 5 to 7.
	static InvDatabase Database(params int[] ids)
	{
		InvDatabase db = Scene.Make<InvDatabase>("Database");
		// For example, id 14 gives slot 4, Head, and id 22 gives slot 2, Shield.
		foreach (int id in ids) db.items.Add(new InvBaseItem { id = id, slot = (InvBaseItem.Slot)(id % 10), minItemLevel = 5, maxItemLevel = 7 });
		return db;
	}

	// NGUI reads a slot's item and swaps a dropped one through these protected members.
	static InvGameItem Observed(UIItemSlot slot)
	{
		return (InvGameItem)slot.GetType().GetProperty("observedItem", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(slot);
	}

	static InvGameItem Replace(UIItemSlot slot, InvGameItem item)
	{
		return (InvGameItem)slot.GetType().GetMethod("Replace", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(slot, new object[] { item });
	}

	[Fact]
	public void EquipItemsEquipsKnownIdsWarnsOfUnknownOnesAndRemovesItself()
	{
		Scene.Reset();
		InvDatabase db = Database(11, 14);
		EquipItems equip = Scene.Make<EquipItems>("Hero");
		equip.itemIDs = new[] { 14, 99 };
		Engine.Step(0.02f);
		InvEquipment eq = equip.gameObject.GetComponent<InvEquipment>();
		// db.items[1] is the item with id 14, which belongs in the Head slot.
		Assert.Same(db.items[1], eq.GetItem(InvBaseItem.Slot.Head).baseItem);
		Assert.Equal(14, eq.GetItem(InvBaseItem.Slot.Head).id);
		Assert.Null(eq.GetItem(InvBaseItem.Slot.Weapon));
		// The log must hold exactly this one warning and nothing else.
		Assert.Equal(new[] { "Warning: Can't resolve the item ID of 99" }, Engine.Log);
		Assert.Null(equip.gameObject.GetComponent<EquipItems>());
	}

	[Fact]
	public void EquipItemsUsesTheEquipmentThereAndWithNoIdsStillRemovesItself()
	{
		Scene.Reset();
		Database(11);
		GameObject hero = Scene.Make("Hero");
		InvEquipment eq = hero.AddComponent<InvEquipment>();
		hero.AddComponent<EquipItems>().itemIDs = new[] { 11 };
		GameObject bare = Scene.Make("Bare");
		bare.AddComponent<EquipItems>();
		Engine.Step(0.02f);
		// A single InvEquipment shows the script used the hero's existing component instead of
		// adding another.
		Assert.Single(hero.GetComponents<InvEquipment>());
		Assert.NotNull(eq.GetItem(InvBaseItem.Slot.Weapon));
		Assert.Null(bare.GetComponent<EquipItems>());
	}

	[Fact]
	public void AClickEquipsARandomItemOfTheFirstDatabase()
	{
		Scene.Reset();
		InvDatabase first = Database(11, 14, 16);
		// The second database holds only a shield. The empty Shield slot at the end shows that
		// draws come from the first database alone.
		Database(22);
		EquipRandomItem random = Scene.Make<EquipRandomItem>("Button");
		random.equipment = Scene.Make<InvEquipment>("Hero");
		Engine.Step(0.02f);
		// Each of the three items has its own slot and a 1 in 3 chance per click, so the odds of
		// missing one in 30 clicks are about 3 × (2/3)^30 ≈ 0.00002.
		for (int i = 0; i < 30; i++) random.gameObject.SendMessage("OnClick");
		foreach (InvBaseItem item in first.items)
		{
			Assert.Same(item, random.equipment.GetItem(item.slot).baseItem);
		}
		Assert.Null(random.equipment.GetItem(InvBaseItem.Slot.Shield));
	}

	[Fact]
	public void AClickWithNoEquipmentOrAnEmptyDatabaseDoesNothing()
	{
		Scene.Reset();
		InvDatabase db = Database(11);
		EquipRandomItem random = Scene.Make<EquipRandomItem>("Button");
		Engine.Step(0.02f);
		// With no equipment set, the click must do nothing and not fail. The second click then
		// finds an empty database.
		random.gameObject.SendMessage("OnClick");
		db.items.Clear();
		random.equipment = Scene.Make<InvEquipment>("Hero");
		random.gameObject.SendMessage("OnClick");
		Assert.Null(random.equipment.GetItem(InvBaseItem.Slot.Weapon));
	}

	// EquipItems at start and EquipRandomItem on a click make items of every quality from 0 to 11
	// and every level of the base item's range, and of no other.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void MadeItemsTakeEveryQualityAndLevelInRange(bool click)
	{
		Scene.Reset();
		Database(11);
		EquipRandomItem random = Scene.Make<EquipRandomItem>("Button");
		random.equipment = Scene.Make<InvEquipment>("Hero");
		var equips = new List<EquipItems>();
		var made = new List<InvGameItem>();
		Engine.Step(0.02f);
		// With 300 draws, the odds of missing any of the 12 qualities are about 12 × (11/12)^300 ≈
		// 5e-11.
		for (int i = 0; i < 300; i++)
		{
			if (!click)
			{
				// The ids are set before the next step, so each new EquipItems has them when it
				// runs.
				equips.Add(Scene.Make<EquipItems>("Hero"));
				equips[i].itemIDs = new[] { 11 };
				continue;
			}
			random.gameObject.SendMessage("OnClick");
			made.Add(random.equipment.GetItem(InvBaseItem.Slot.Weapon));
		}
		Engine.Step(0.02f);
		made.AddRange(equips.Select(e => e.gameObject.GetComponent<InvEquipment>().GetItem(InvBaseItem.Slot.Weapon)));
		Assert.Equal(Enumerable.Range(0, 12), made.Select(m => (int)m.quality).Distinct().OrderBy(q => q));
		Assert.Equal(new[] { 5, 6, 7 }, made.Select(m => m.itemLevel).Distinct().OrderBy(l => l));
	}

	[Fact]
	public void TheSlotShowsAndSwapsTheItemInItsSlotOrWithNoEquipmentHandsItBack()
	{
		Scene.Reset();
		InvDatabase db = Database(11, 14);
		UIEquipmentSlot slot = Scene.Make<UIEquipmentSlot>("HeadSlot");
		slot.equipment = Scene.Make<InvEquipment>("Hero");
		slot.slot = InvBaseItem.Slot.Head;
		var worn = new InvGameItem(14, db.items[1]);
		// The two items are alike in id and base item and are told apart only by reference, with
		// Assert.Same.
		var helmet = new InvGameItem(14, db.items[1]);
		slot.equipment.Equip(worn);
		slot.equipment.Equip(new InvGameItem(11, db.items[0]));
		Engine.Step(0.02f);
		Assert.Same(worn, Observed(slot));
		// Replace hands back the worn item and equips the one it was given.
		Assert.Same(worn, Replace(slot, helmet));
		Assert.Same(helmet, slot.equipment.GetItem(InvBaseItem.Slot.Head));
		// Without equipment, the slot shows nothing and hands back the item it was given.
		slot.equipment = null;
		Assert.Null(Observed(slot));
		Assert.Same(worn, Replace(slot, worn));
	}
}
