using UnityEngine;

/// <summary>
/// One binding of the legacy input layer (EvilInput), e.g. the one for "P1_Vertical". It holds the
/// player's keyboard binding and controller binding side by side; the player's device picks which
/// one is read.
/// </summary>
public class InputEntry
{
	public InputType type;
	/// <summary>Keyboard: the button's key, or the key that gives +1 on an axis.</summary>
	public KeyCode key1 = KeyCode.None;
	/// <summary>Keyboard: the key that gives -1 on an axis.</summary>
	public KeyCode key2 = KeyCode.None;
	/// <summary>
	/// Controller (or, with no keys set, keyboard) binding: "Joy{n}Button{b}" for a button, or
	/// "Joy{n}Axis{a}" for an axis of Unity's input manager, followed by " -" when the axis is read
	/// reversed. Only its first word names the control.
	/// </summary>
	public string axisMapping;

	public InputEntry(InputType type)
	{
		this.type = type;
	}
}
