/*
 * Five console log levels, from None at 0 up to DebugMessage at 4.
 */
using UnityEngine;

public enum ConsoleLogLevel
{
	None,
	Error,
	Warning,
	Info,
	DebugMessage
}
