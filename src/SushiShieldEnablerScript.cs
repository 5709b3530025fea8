/*
 * Keeps a coloured shield effect following the character and swaps it to the next colour every
 * shieldRefreshTimer seconds; a hit with the matching colour breaks it. Start picks a random first
 * colour, and Update moves the effect and advances the timer. Once the shield is broken, Update
 * recycles the effect and removes the sushiShieldEnabler perk from the character. OnDestroy
 * recycles any effect still alive.
 */
using System;
using UnityEngine;

public class SushiShieldEnablerScript : PerkScript
{
	/// <summary>
	/// The enum value is compared with the array index, so SushiShieldColors must stay in the same
	/// order as shieldColors: Red 0, Green 1, Blue 2 for the dark blue effect.
	/// </summary>
	public bool attemptToBreakShield(SushiShieldEnablerScript.SushiShieldColors disablerColor)
	{
		if (this.currentShieldIndex == (int)disablerColor)
		{
			this.brokenShield = true;
			return true;
		}
		return false;
	}

	private void Start()
	{
		this.startingRotation = GameOptions.quaternionFlipped;
		this.isVertical = true;
		this.brokenShield = false;
		this.refreshShield(true);
	}

	private void refreshShield(bool random)
	{
		if (random)
		{
			this.currentShieldIndex = UnityEngine.Random.Range(0, this.shieldColors.Length);
		}
		else
		{
			// A non-random refresh cycles through 0, 1, 2 and then back to 0.
			this.currentShieldIndex++;
			if (this.currentShieldIndex >= this.shieldColors.Length)
			{
				this.currentShieldIndex = 0;
			}
		}
		this.shieldEffectName = this.shieldColors[this.currentShieldIndex];
		if (this.shield != null)
		{
			// The previous effect is recycled before the new one spawns, so only one shield shows
			// at a time.
			this.shield.GetComponent<EffectRecycler>().recycleMe();
		}
		this.shield = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/" + this.shieldEffectName, this.characterController.myTransform.position, this.startingRotation, null).gameObject;
	}

	private void Update()
	{
		if (this.brokenShield)
		{
			if (this.shield != null)
			{
				this.shield.GetComponent<EffectRecycler>().recycleMe();
				this.shield = null;
				this.characterController.removePerk("sushiShieldEnabler", this.characterController, true);
			}
		}
		else
		{
			// With the default of 5 seconds, the colour changes on the first frame after 5 seconds
			// have built up, and the timer then restarts at 0.
			if (this.shieldTimer > this.shieldRefreshTimer)
			{
				this.shieldTimer = 0f;
				this.refreshShield(false);
			}
			this.shield.transform.position = this.characterController.myTransform.position + this.positioning;
			this.shieldTimer += EvilTimer.gameplayTimer.deltaTime;
		}
	}

	private void OnDestroy()
	{
		if (this.shield != null)
		{
			this.shield.GetComponent<EffectRecycler>().recycleMe();
		}
	}

	protected string shieldEffectName;

	private GameObject shield;

	private Vector3 positioning;

	protected bool isVertical;

	protected Quaternion startingRotation;

	private string[] shieldColors = new string[]
	{
		"Character_flat_Shield_red",
		"Character_flat_Shield_green",
		"Character_flat_Shield_darkblue"
	};

	private SushiShieldEnablerScript.SushiShieldColors currentShieldColor;

	private bool brokenShield;

	private int currentShieldIndex;

	private float shieldRefreshTimer = 5f;

	private float shieldTimer;

	public enum SushiShieldColors
	{
		Red,
		Green,
		Blue
	}
}
