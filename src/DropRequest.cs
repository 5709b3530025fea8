using UnityEngine;

/// <summary>
/// What a dragged GUI element hands to the slot it is dropped on (OnDropItem): the slot reads
/// element and sets response to accept (true) or refuse (false) the drop. It starts accepted, so a
/// slot that only narrows it (response &amp;= ...) keeps any earlier refusal.
/// </summary>
public class DropRequest
{
	public GameObject element;

	public bool response = true;
}
