/*
 * Keeps a grid of perk icons in step with the perks held, and builds bracketed icon tag strings.
 * addedPerk creates one sprite per icon name other than gearPerk and removedPerk destroys them;
 * both then recompute the grid spacing. A unique perk added several times gets its icons once and
 * keeps a count instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PerkBarManager : MonoBehaviour
{
	public AnimationCurve iconCompressionCurve;

	public UIGrid perkGrid;

	private int numberOfActiveIcons;

	private int maxGridSpacing = 44;

	private int minGridSpacing = 15;

	private int spriteNumberForMaxSpacing = 7;

	private int spriteNumberForMinSpacing = 22;

	private Dictionary<Perk, GameObject[]> perkIcons = new Dictionary<Perk, GameObject[]>();

	private Dictionary<Perk, int> uniquePerksMultiplicities = new Dictionary<Perk, int>();

	public void addedPerk(Perk perk)
	{
		if (perk.perkUnique)
		{
			if (uniquePerksMultiplicities.ContainsKey(perk))
			{
				uniquePerksMultiplicities[perk]++;
				return;
			}
			uniquePerksMultiplicities.Add(perk, 1);
		}
		List<GameObject> list = new List<GameObject>();
		string[] array = perk.perkIcons.Split(',');
		foreach (string text in array)
		{
			if (text != "gearPerk")
			{
				numberOfActiveIcons++;
				GameObject gameObject = NGUITools.AddChild(perkGrid.gameObject, (GameObject)Resources.Load("Gui/PerkSprite"));
				gameObject.GetComponent<UISprite>().spriteName = text;
				gameObject.name = text;
				list.Add(gameObject);
			}
		}
		// A non-unique perk must not be added again while its icons are still listed, because Add
		// rejects a duplicate key.
		perkIcons.Add(perk, list.ToArray());
		reorderIcons();
	}

	public void removedPerk(Perk perk)
	{
		if (perk.perkUnique)
		{
			// The perk must have been added before, since the indexers here throw for a missing
			// key.
			if (uniquePerksMultiplicities[perk] > 1)
			{
				uniquePerksMultiplicities[perk]--;
				return;
			}
			uniquePerksMultiplicities.Remove(perk);
		}
		GameObject[] array = perkIcons[perk];
		foreach (GameObject gameObject in array)
		{
			numberOfActiveIcons--;
			NGUITools.Destroy(gameObject);
		}
		perkIcons.Remove(perk);
		reorderIcons();
	}

	private void reorderIcons()
	{
		// InverseLerp maps 22 or more icons to 0 and 7 or fewer to 1; for example, 12 icons give
		// 0.667. The curve reshapes that value before it picks a cell width between 15 and 44.
		perkGrid.cellWidth = Mathf.FloorToInt(Mathf.Lerp(minGridSpacing, maxGridSpacing, iconCompressionCurve.Evaluate(Mathf.InverseLerp(spriteNumberForMinSpacing, spriteNumberForMaxSpacing, numberOfActiveIcons))));
		perkGrid.Reposition();
	}

	public static string getPerkIconsString(string perkName, bool ignoreGearPerks = true)
	{
		if (perkName.IsNullOrEmpty())
		{
			return string.Empty;
		}
		return getPerkIconsString(PerkFactory.Self.getPerk(perkName), ignoreGearPerks);
	}

	public static string getPerkIconsString(Perk perk, bool ignoreGearPerks = true)
	{
		if (perk == null)
		{
			return string.Empty;
		}
		string text = string.Empty;
		if (!perk.perkIcons.IsNullOrEmpty())
		{
			// For "a,gearPerk,,b" this yields "[a][b]", or "[a][gearPerk][b]" when gear perks are
			// kept; empty entries are dropped.
			string[] array = perk.perkIcons.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < array.Length; i++)
			{
				if (!ignoreGearPerks || !(array[i] == "gearPerk"))
				{
					text = text + "[" + array[i] + "]";
				}
			}
		}
		return text;
	}
}
