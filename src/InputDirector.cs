using UnityEngine;

/// <summary>
/// Gives key presses to the part of the game whose input context is active. "All" is the
/// context that takes input whatever else is active (the console uses it); no other context is
/// ever claimed in this game, so every context receives the keys.
/// </summary>
public static class InputDirector
{
	public static bool getKeyDown(string context, KeyCode key)
	{
		return Input.GetKeyDown(key);
	}
}
