/*
 * Caches one RPGUnit per ground type, created on first request and initialised with the ground's
 * name, and indexed both by Grounds and by the hash of that name.
 */
using System.Collections.Generic;
using UnityEngine;

public class TilesMaterialManager : MonoBehaviour
{
	public static Dictionary<Grounds, RPGUnit> allMaterials = new Dictionary<Grounds, RPGUnit>(default(GroundsComparer));

	public static Dictionary<int, RPGUnit> allMaterialsHash = new Dictionary<int, RPGUnit>();

	public static void registerMaterial(Grounds materialName)
	{
		if (!allMaterials.ContainsKey(materialName))
		{
			RPGUnit rPGUnit = new RPGUnit();
			string text = materialName.ToString();
			rPGUnit.init(text);
			allMaterials.Add(materialName, rPGUnit);
			allMaterialsHash.Add(text.GetHashCode(), rPGUnit);
		}
	}

	public static RPGUnit getMaterialRpgUnit(Grounds materialName)
	{
		RPGUnit value = null;
		if (allMaterials.TryGetValue(materialName, out value))
		{
			return value;
		}
		// A missing ground is registered on first lookup, so later calls return that same
		// instance.
		registerMaterial(materialName);
		if (allMaterials.TryGetValue(materialName, out value))
		{
			return value;
		}
		return null;
	}
}
