/*
 * Log sink that sends each mode to the matching EvilConsole method, turning the message into a
 * string first.
 */
using UnityEngine;

public class EvilConsoleLogger : GenericLogger {
	
	public void Start() {
	}

	public override void log(object _toLog, LogMode _mode) {
		switch(_mode) {
		case LogMode.info:
			EvilConsole.info(_toLog.ToString());
			break;
		case LogMode.debug:
			EvilConsole.debug(_toLog.ToString());
			break;
		case LogMode.warning:
			EvilConsole.warning(_toLog.ToString());
			break;
		case LogMode.error:
			EvilConsole.error(_toLog.ToString());
			break;
		}
	}
}
