/*
 * When clicked, picks a random base item from the first database in InvDatabase.list, rolls its
 * quality and level, and equips it; nothing happens without an equipment target or when the item
 * list is empty.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	private void OnClick()
	{
		if (equipment == null)
		{
			return;
		}
		List<InvBaseItem> items = InvDatabase.list[0].items;
		if (items.Count == 0)
		{
			return;
		}
		int num = 12;
		int index = UnityEngine.Random.Range(0, items.Count);
		InvBaseItem baseItem = items[index];
		InvGameItem invGameItem = new InvGameItem(index, baseItem);
		invGameItem.quality = (InvGameItem.Quality)UnityEngine.Random.Range(0, num);
		invGameItem.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
		equipment.Equip(invGameItem);
	}
}
