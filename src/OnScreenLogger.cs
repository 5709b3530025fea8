/*
 * Log sink that keeps recent messages in memory and draws them in a draggable, scrollable IMGUI
 * window, colouring each line by its mode.
 */
using UnityEngine;
using System.Collections.Generic;

public class OnScreenLogger : GenericLogger
{
	protected List<LogLine> logLines;
	protected class LogLine {
		public string text;
		public LogMode mode;

		public LogLine(string _text, LogMode _mode) {
			this.text = _text;
			this.mode = _mode;
		}
	}

	public Rect windowPosition = new Rect(100, 100, 500, 300);
	private Vector2 scrollPos = new Vector2();

	/// <summary>
	/// Trimming happens before the add and only when Count exceeds lineBuffer, so the list settles
	/// at lineBuffer + 1. With 100, it grows to 101, and from then on each new line drops the
	/// oldest.
	/// </summary>
	public int lineBuffer = 100;

	public OnScreenLogger() {
	}

	public void checkLines() {
		if (this.logLines == null) {
			this.logLines = new List<OnScreenLogger.LogLine>();
		}
	}

	public override void log(object _toLog, LogMode _mode) {
		this.checkLines();
		if (this.logLines.Count > this.lineBuffer) {
			this.logLines.RemoveAt(0);
		}
		
		this.logLines.Add(new LogLine(_toLog.ToString(), _mode));
		// A very large y offset scrolls to the bottom so the newest line is visible; the scroll
		// view clamps it to the real content height.
		this.scrollPos = new Vector2(0, 1000000f);
	}

	void OnGUI()
	{
		this.checkLines();
		// The window id is fixed at 10000. GUILayout.Window returns the dragged rect, so storing
		// it back keeps the window where the user moved it.
		this.windowPosition = GUILayout.Window(10000, this.windowPosition, this.windowHandler, "Log");
	}

	void windowHandler(int windowID)
	{
		this.scrollPos = GUILayout.BeginScrollView(this.scrollPos);
		GUILayout.BeginVertical();
		foreach (LogLine line in this.logLines) {
			// Each line gets a fresh copy of the label style, so colouring one line leaves the
			// shared skin unchanged.
			GUIStyle style = new GUIStyle(GUI.skin.label);
			switch (line.mode) {
				case LogMode.error:
					style.normal.textColor = Color.red;
					break;
				case LogMode.debug:
					style.normal.textColor = Color.cyan;
					break;
				case LogMode.warning:
					style.normal.textColor = Color.yellow;
					break;
				case LogMode.info:
					style.normal.textColor = Color.white;
					break;
			}
			GUILayout.Label(line.text, style);
		}
		GUILayout.EndVertical();
		GUILayout.EndScrollView();
		// DragWindow with no rect makes the whole window a drag handle. It is called after the
		// content so it does not take input from the controls.
		GUI.DragWindow();
	}
}
