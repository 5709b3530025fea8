/*
 * Log sink that forwards to the Unity console: info and debug both go to Debug.Log, and warnings
 * and errors go to their matching calls.
 */
using UnityEngine;

public class ConsoleLogger : GenericLogger {

	public override void log(object _toLog, LogMode _mode) {
		switch(_mode) {
		case LogMode.info:
			Debug.Log(_toLog.ToString());
			break;
		case LogMode.debug:
			Debug.Log(_toLog.ToString());
			break;
		case LogMode.warning:
			Debug.LogWarning(_toLog.ToString());
			break;
		case LogMode.error:
			Debug.LogError(_toLog.ToString());
			break;
		}
	}
}
