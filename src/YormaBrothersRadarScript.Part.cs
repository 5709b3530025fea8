using System.Collections.Generic;

public partial class YormaBrothersRadarScript
{
	/// <summary>
	/// The heroes tagged "BrothersRadarDrop", cached on Start; at 13 or more no radar is dropped.
	/// </summary>
	private List<HeroInteraction> heroInteractionScript;

	/// <summary>
	/// Chance from 0 to 1 that a hit drops a radar.
	/// </summary>
	public float effectChance = 0.1f;

	/// <summary>
	/// A radar lands up to this far from the owner on each ground axis.
	/// </summary>
	public float radarDropZone = 2f;

	/// <summary>
	/// Seconds a dropped radar lasts.
	/// </summary>
	public float radarDestructDuration = 5f;

	private bool radarHooked;

	/// <summary>
	/// Hooks dropRadar to the owner's hits once (OnDestroy unhooks it). OnEnable runs after the
	/// perk's Awake has found characterController.
	/// </summary>
	private void OnEnable()
	{
		if (!radarHooked && characterController != null)
		{
			characterController.onHittingTarget += dropRadar;
			radarHooked = true;
		}
	}
}
