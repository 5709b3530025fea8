using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A marker that shows the loot a unit carries. It starts hidden and is shown by perks that reveal
/// loot (TrouvaScript), found through the logic ID of the unit that carries it.
/// </summary>
public class LootItem : MonoBehaviour
{
	/// <summary>
	/// The gameUnitLogicID of the carrier. Left empty, it is taken from the GameUnitConnector above
	/// the marker.
	/// </summary>
	public string unitId;

	private static readonly Dictionary<string, List<LootItem>> markers = new Dictionary<string, List<LootItem>>();

	private Renderer[] renderers;

	private void Awake()
	{
		if (string.IsNullOrEmpty(unitId))
		{
			GameUnitConnector connector = GetComponentInParent<GameUnitConnector>();
			if (connector != null && connector.gameUnit != null)
			{
				unitId = connector.gameUnit.gameUnitLogicID;
			}
		}
		renderers = GetComponentsInChildren<Renderer>(true);
		setVisible(false);
		if (string.IsNullOrEmpty(unitId))
		{
			return;
		}
		List<LootItem> list;
		if (!markers.TryGetValue(unitId, out list))
		{
			list = new List<LootItem>();
			markers.Add(unitId, list);
		}
		list.Add(this);
	}

	private void OnDestroy()
	{
		List<LootItem> list;
		if (!string.IsNullOrEmpty(unitId) && markers.TryGetValue(unitId, out list))
		{
			list.Remove(this);
			if (list.Count == 0)
			{
				markers.Remove(unitId);
			}
		}
	}

	private void setVisible(bool visible)
	{
		for (int i = 0; i < renderers.Length; i++)
		{
			if (renderers[i] != null)
			{
				renderers[i].enabled = visible;
			}
		}
	}

	/// <summary>
	/// Shows or hides the loot markers of the unit with that logic ID; a unit without markers is
	/// skipped.
	/// </summary>
	public static void updateLootDisplay(string unitId, bool visible)
	{
		List<LootItem> list;
		if (unitId == null || !markers.TryGetValue(unitId, out list))
		{
			return;
		}
		for (int i = 0; i < list.Count; i++)
		{
			list[i].setVisible(visible);
		}
	}
}
