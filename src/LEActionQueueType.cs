/*
 * Three action queue kinds, Activate, Deactivate and Message, numbered 0 to 2.
 */
using UnityEngine;

public enum LEActionQueueType
{
	Activate,
	Deactivate,
	Message
}
