using UnityEngine;

/// <summary>
/// Parts of a character prefab that only some characters have and that perk scripts switch on and
/// off. Each is set in the prefab and stays null where the character lacks it.
/// </summary>
public partial class CharacterPrefab
{
	/// <summary>
	/// The MegaHogan model, shown while MegaHoganScript is active.
	/// </summary>
	public GameObject MegaHoganModel;

	/// <summary>
	/// The SpinyBoy model, shown while SpinyBoySuperScript is active.
	/// </summary>
	public GameObject spinyBoyModel;

	/// <summary>
	/// The gang circle under the player, shown by NanaGangstaScript.
	/// </summary>
	public PlayerCircleGang playerCircleGang;

	/// <summary>
	/// Where the gang puffs fly to, and where they start from.
	/// </summary>
	public Transform playerGangTargetRef;

	public Transform playerGangStartingRef;

	/// <summary>
	/// The star dust effect; a reference count like the other character effects.
	/// </summary>
	public CharacterEffect starDustCharEffect;

	/// <summary>
	/// The hat that TribalSacrificeScript takes off.
	/// </summary>
	public GameObject bananaHat;

	/// <summary>
	/// Hides the hat.
	/// </summary>
	public void takeBananaHatOff()
	{
		if (bananaHat != null)
		{
			bananaHat.SetActive(false);
		}
	}

	/// <summary>
	/// Hides the hat with a puff of smoke where it was.
	/// </summary>
	public void takeBananaHatOffPretty()
	{
		if (bananaHat != null && bananaHat.activeSelf)
		{
			SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/ParticleEffects/puffsTramazzo", bananaHat.transform.position, Quaternion.identity);
		}
		takeBananaHatOff();
	}
}
