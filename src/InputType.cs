/// <summary>
/// Three input kinds: Button at 0, Axis and Progressive.
/// </summary>
public enum InputType
{
	Button,
	Axis,
	Progressive
}
