/*
 * Log sink that appends lines to a text file. It opens a StreamWriter in append mode the first
 * time one is needed and flushes after every line. Each line starts with a bracketed mode tag and
 * tabs.
 */
using UnityEngine;
using System.IO;

public class FileLogger : GenericLogger {

	public string fileName = "game.log";

	// filename to output.
	private StreamWriter file;

	public void Start() {
	}

	public void checkFile() {
		if (this.file == null) {
			// A relative fileName resolves against the process working directory. Append mode
			// keeps lines from earlier runs.
			this.file = new System.IO.StreamWriter(this.fileName, true);
		}
	}

	public override void Init() {
		this.checkFile();
	}

	public override void log(object _toLog, LogMode _mode) {
		// Optional tracing around the write, switched by GameOptions.
		if (GameOptions.Self.debugFileSystem) {
			Debug.Log("FILELOGGER -> LOG (start)");
		}

		this.checkFile();

		string formatPrepend = string.Empty;

		switch (_mode) {
		case LogMode.info:
			formatPrepend = "[INFO]\t\t";
			break;

		case LogMode.debug:
			formatPrepend = "[DEBUG]\t\t";
			break;

		case LogMode.warning:
			formatPrepend = "[WARNING]\t\t";
			break;

		case LogMode.error:
			formatPrepend = "[ERROR]\t\t";
			break;
		}

		this.file.WriteLine(formatPrepend + _toLog.ToString());
		// Flushing after every line keeps the file current even if the writer is never closed.
		this.file.Flush();

		if (GameOptions.Self.debugFileSystem) {
			Debug.Log("FILELOGGER -> LOG (end)");
		}
	}
}
