using UnityEngine;

/// <summary>
/// The look of a character's health bar as perks set it: the full and empty colours, the fill
/// (0 to 1) and whether it is the main bar. It starts with the colours of GameGui's player bars
/// (fullHpColor, emptyHpColor), full, and not main.
/// </summary>
public class CharacterHealthBar
{
	public Color fullColor = new Color(0.537f, 1f, 0f, 1f);

	public Color emptyColor = new Color(1f, 0f, 0f, 1f);

	public float health = 1f;

	public bool isMainBar;

	public void setPlayerColor(Color full, Color empty)
	{
		fullColor = full;
		emptyColor = empty;
	}

	public void setHealth(float value)
	{
		health = Mathf.Clamp01(value);
	}

	public void setAsMainBar(bool main)
	{
		isMainBar = main;
	}
}
