/*
 * Editor states: idle at 0, followed by five states that each wait for a slot.
 */
using UnityEngine;

public enum LEEditorState
{
	idle,
	waitingForInputSlot,
	waitingForOutputSlot,
	waitingForVariableSlot,
	waitingForPropertySlot,
	waitingForInOutSlot
}
