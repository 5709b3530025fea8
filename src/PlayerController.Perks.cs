using System.Collections.Generic;

/// <summary>
/// Player members that some perk scripts use and that the rest of PlayerController does not hold.
/// </summary>
public partial class PlayerController
{
	/// <summary>
	/// The board position the player stands on, or null off a board. Levels of this game have no
	/// board positions, so it stays null and the perks that need it do nothing.
	/// </summary>
	public GameBoardPosition currentPosition;

	/// <summary>
	/// The gang puffs that NanaGangstaScript keeps around the player.
	/// </summary>
	public List<PlayerCircleGangPuff> playerCircleGangPuffs = new List<PlayerCircleGangPuff>();

	/// <summary>
	/// Added to the bullets a hit fires, and the pierce count given to the player's bullets. Perks
	/// set them; no weapon of this game reads them yet.
	/// </summary>
	public int bulletPerHitModifier;

	public int bulletPierceModifier;
}
