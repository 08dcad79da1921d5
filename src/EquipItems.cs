/*
 * Equips one InvGameItem on this object's InvEquipment for each item ID that InvDatabase resolves,
 * adding that component if absent and logging the IDs that fail, then removes this component.
 */
using UnityEngine;

/// <summary>
/// Sample script that will add the specified items to the inventory on start.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment eq = GetComponent<InvEquipment>();

			if (eq == null)
			{
				eq = gameObject.AddComponent<InvEquipment>();
			}

			int qualityNum = 12;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int id = itemIDs[i];
				InvBaseItem bi = InvDatabase.FindByID(id);

				if (bi != null)
				{
					InvGameItem item = new InvGameItem(id, bi);
					// Random.Range with ints excludes the upper bound, so quality is one of the
					// values 0 to 11.
					item.quality = (InvGameItem.Quality)Random.Range(0, qualityNum);
					item.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);
					eq.Equip(item);
				}
				else
				{
					Debug.LogWarning("Can't resolve the item ID of " + id);
				}
			}
		}

		// Runs even when there are no IDs, so the setup happens at most once.
		Destroy(this);
	}
}
