/*
 * Base component for log sinks. Four inspector flags decide which modes canILog accepts.
 * Subclasses override log, and optionally Init and TearDown, to write the message.
 */
using UnityEngine;

public class GenericLogger : MonoBehaviour {

	// logging options
	public bool logInfo;
	public bool logDebug;
	public bool logWarning;
	public bool logError;

	public virtual void Init() {
	}

	public virtual void TearDown() {
	}

	/// <summary>
	/// Returns true only when the flag for the given mode is set; any other mode value returns
	/// false.
	/// </summary>
	public bool canILog(LogMode _mode) {
		if (this.logInfo && _mode == LogMode.info) {
			return true;
		}
		if (this.logDebug && _mode == LogMode.debug) {
			return true;
		}
		if (this.logWarning && _mode == LogMode.warning) {
			return true;
		}
		if (this.logError && _mode == LogMode.error) {
			return true;
		}
		return false;
	}

	public virtual void log(object _toLog, LogMode _mode) {

	}

}
