using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Members that some perk scripts use and that the rest of CharacterController does not hold.
/// </summary>
public abstract partial class CharacterController
{
	/// <summary>
	/// Raised by move() on every call with a real (non-zero) input, so listeners run once a frame
	/// while the character walks.
	/// </summary>
	public event OnGenericCharacterEvent onMoved;

	private void onMovedEvent()
	{
		if (this.onMoved != null)
		{
			this.onMoved();
		}
	}

	/// <summary>
	/// A max parry passes the parry count and a keepGoing flag that listeners may set to true.
	/// Nothing in this game parries yet, so the event is never raised.
	/// </summary>
	public delegate void OnMaxParry(int parries, ref bool keepGoing);

	public event OnMaxParry onMaxParry;

	/// <summary>
	/// Raised with the character when a parry condition is met; never raised yet, as above.
	/// </summary>
	public delegate void OnParryCondition(CharacterController caller);

	public event OnParryCondition onAnyParryCondition;

	/// <summary>
	/// Raised with the character itself when it is sent back to its base. Nothing in this game does
	/// that yet, so the event is never raised.
	/// </summary>
	public delegate void OnBackToBase(CharacterController target);

	public event OnBackToBase backToBase;

	/// <summary>
	/// The chain slam limit and the current count of a chain. Perks raise and lower the limit; no
	/// attack in this game chains slams yet, so nothing else reads them.
	/// </summary>
	public int maxChainSlamCount;

	public int chainSlamsCount;

	/// <summary>
	/// Extra radius from jump perks, added by perks that scale with it (TrouvaScript).
	/// </summary>
	public float jumpPerkBuff;

	/// <summary>
	/// Names of the perks that currently ask for slowed healing; each perk adds its name on Start
	/// and removes it on destroy.
	/// </summary>
	public List<string> healSlowedActivationList = new List<string>();

	private AlphaTweenController _alphaTweenController;

	/// <summary>
	/// The alpha of every renderer of the character. It is created on first use.
	/// </summary>
	public AlphaTweenController alphaTweenController
	{
		get
		{
			if (_alphaTweenController == null)
			{
				_alphaTweenController = GetComponent<AlphaTweenController>();
				if (_alphaTweenController == null)
				{
					_alphaTweenController = gameObject.AddComponent<AlphaTweenController>();
				}
			}
			return _alphaTweenController;
		}
	}

	private CharacterHealthBar _healthBar;

	/// <summary>
	/// The colours and fill of the character's health bar. It is created on first use.
	/// </summary>
	public CharacterHealthBar healthBar
	{
		get
		{
			if (_healthBar == null)
			{
				_healthBar = new CharacterHealthBar();
			}
			return _healthBar;
		}
	}
}
