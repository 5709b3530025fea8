/*
 * Runs code at a fixed interval from per-frame calls: deltaTime in seconds is summed and compared
 * with the interval in milliseconds.
 */
using UnityEngine;

public   class TimedExecution
{
	float elapsed;
	protected int pass;

	public delegate void TimedDelegate();
	
	public TimedExecution ()
	{}
	
	public  bool ExecuteEvery (int msec, float deltaTime, TimedDelegate toCall)
	{
		elapsed += deltaTime;
		if (elapsed * 1000f >= msec) {
			elapsed = msec / 1000f - elapsed;
			toCall ();
			return true;
		}
		return false;
	}
	
	public  bool ToggleEvery (int msec, float deltaTime, TimedDelegate toCallFirst, TimedDelegate toCallSecond)
	{
		elapsed += deltaTime;
		if (elapsed * 1000f >= msec) {
			elapsed = msec / 1000f - elapsed;
			// Even passes call the first delegate and odd passes the second, so calls alternate,
			// starting with the first.
			if (pass % 2 == 0) {
				toCallFirst.Invoke ();
			} else {
				toCallSecond.Invoke ();
			}

			pass++;
			return true;
		}
		return false;
	}
}
