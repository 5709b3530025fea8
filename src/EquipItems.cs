/*
 * On start, turns each configured item ID into a randomly rolled game item and equips it on this
 * object's InvEquipment, adding that component if it is absent. The component then removes itself,
 * so the roll happens only once.
 */
using System;
using UnityEngine;

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	private void Start()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment invEquipment = GetComponent<InvEquipment>();
			if (invEquipment == null)
			{
				invEquipment = base.gameObject.AddComponent<InvEquipment>();
			}
			int num = 12;
			int i = 0;
			for (int num2 = itemIDs.Length; i < num2; i++)
			{
				int num3 = itemIDs[i];
				InvBaseItem invBaseItem = InvDatabase.FindByID(num3);
				if (invBaseItem != null)
				{
					InvGameItem invGameItem = new InvGameItem(num3, invBaseItem);
					// Integer Random.Range excludes its maximum, so quality is drawn from 0 to 11.
					invGameItem.quality = (InvGameItem.Quality)UnityEngine.Random.Range(0, num);
					invGameItem.itemLevel = NGUITools.RandomRange(invBaseItem.minItemLevel, invBaseItem.maxItemLevel);
					invEquipment.Equip(invGameItem);
				}
				else
				{
					UnityEngine.Debug.LogWarning("Can't resolve the item ID of " + num3);
				}
			}
		}
		UnityEngine.Object.Destroy(this);
	}
}
