/*
 * Binds an item slot to one slot of an InvEquipment; with no equipment set, it shows nothing and
 * Replace hands the item back unchanged.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvEquipment equipment;

	public InvBaseItem.Slot slot;

	protected override InvGameItem observedItem
	{
		get
		{
			return (!(equipment != null)) ? null : equipment.GetItem(slot);
		}
	}

	protected override InvGameItem Replace(InvGameItem item)
	{
		return (!(equipment != null)) ? item : equipment.Replace(slot, item);
	}
}
