using UnityEngine;

/// <summary>
/// Marks a hero (a character or a scene object that heroes interact with) for scripted perks, which
/// find it with FindObjectsOfType and pick it by signatureTag, for example "YormaPortal",
/// "BrothersRadarDrop" or "NaraGhostAI".
/// </summary>
public class HeroInteraction : MonoBehaviour
{
	/// <summary>
	/// The tag that perks look for.
	/// </summary>
	public string signatureTag = string.Empty;

	/// <summary>
	/// Seconds left before a portal hero may be moved again; it counts down on the gameplay timer and
	/// stops at 0.
	/// </summary>
	public float portalTimer;

	/// <summary>
	/// The character on the same object, or null for a plain object.
	/// </summary>
	public CharacterController characterController;

	private void Awake()
	{
		if (characterController == null)
		{
			characterController = GetComponent<CharacterController>();
		}
	}

	private void Update()
	{
		if (portalTimer > 0f)
		{
			portalTimer = Mathf.Max(0f, portalTimer - EvilTimer.gameplayTimer.deltaTime);
		}
	}
}
