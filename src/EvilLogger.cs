/*
 * Central log dispatcher, found as a scene singleton. On first access it gathers every
 * GenericLogger on the loggingProfile object and initialises each one. Each log call then goes to
 * the loggers whose mode flags accept it. It can also hook Unity's log stream so that Debug output
 * reaches the same sinks.
 */
using UnityEngine;
using System;

public class EvilLogger : MonoBehaviour {

	protected GenericLogger[] loggers;

	// SetupSingleton
	protected static EvilLogger logger;
	
	public static EvilLogger Self {
		get {
			if(logger == null) {
				// Setup runs once, on the first access that finds an EvilLogger; later accesses
				// return the cached instance and its loggers.
				logger = FindObjectOfType(typeof(EvilLogger)) as EvilLogger;
	            if (logger.loggingProfile != null)
	            {
	                logger.loggers = logger.loggingProfile.gameObject.GetComponents<GenericLogger>() as GenericLogger[];
	                foreach (GenericLogger genericLogger in logger.loggers)
	                {
	                    genericLogger.Init();
	                }
	            }
			}
			return EvilLogger.logger;
		}
	}

	public Transform loggingProfile;

	public bool DebugLogRedirection;
	public void Awake()
	{
        if (DebugLogRedirection)
        {
            // The hook is subscribed in Awake, and only when redirection is enabled on this
            // component.
            Application.logMessageReceived += HandleLog;
        }
	}

	public void HandleLog(string logString, string stackTrace, LogType type)
	{
		LogMode mode = LogMode.info;

		switch (type)
		{
		case LogType.Log:
			mode = LogMode.info;
			break;
		
		case LogType.Assert:
			mode = LogMode.debug;
			break;
		
		case LogType.Warning:
			mode = LogMode.warning;
			break;
		
		case LogType.Exception:
			// Exceptions carry their stack trace into the message; every other log type drops it.
			logString += "\n" + stackTrace;
			mode = LogMode.error;
			break;
		
		case LogType.Error:
			mode = LogMode.error;
			break;
		}

		EvilLogger.log(logString, mode);
	}
	
	/// <summary>
	/// Each sink decides for itself through canILog, so one message can reach any number of sinks,
	/// from none to all of them.
	/// </summary>
	public static void log(object _toLog, LogMode _mode) {
		foreach (GenericLogger genericLogger in Self.loggers) {
			if (genericLogger.canILog(_mode)) {
				genericLogger.log(_toLog, _mode);
			}
		}
	}
	
	/// <summary>
	/// Unlike the two-argument overload, this one also writes to the Unity console, and it always
	/// uses info mode.
	/// </summary>
	public static void log(object _toLog) {
		Debug.Log(_toLog);
		EvilLogger.log(_toLog, LogMode.info);
	}

	/// <summary>
	/// Sends one info message that sums up the hardware and graphics capabilities.
	/// </summary>
	public static void logSystemInfo()
	{
		string log = 
			"Platform: " + SystemInfo.operatingSystem + "\n" +
			"Memory: " + SystemInfo.systemMemorySize + "\n" +
			"VRAM: " + SystemInfo.graphicsMemorySize + "\n" +
			"Shader Level: " + SystemInfo.graphicsShaderLevel + "\n" +
			"Shadows: " + (SystemInfo.supportsShadows ? "YES" : "NO") + "\n" +
			"ImageEffects: " + (SystemInfo.supportsImageEffects ? "YES" : "NO") + "\n" +
			"RenderTargets: " + SystemInfo.supportedRenderTargetCount;

		EvilLogger.log(log, LogMode.info);
	}
}
