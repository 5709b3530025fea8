/*
 * Runs a set of repeating step timers on the gameplay clock. Each timer advances one step per
 * timeStep seconds and cycles through stepsNumber steps. Update raises that step's flag for one
 * frame and calls onStepEvent. getProgressiveTimeStepIndex hands out step indices in rotation,
 * independent of time. Other code reaches the instance through Self, which Awake sets.
 */
using UnityEngine;
using Rewired;
using System.Collections.Generic;

public class TimerSystem : MonoBehaviour
{
	protected static TimerSystem _self;

	[System.Serializable]
	public class StepTimer
	{
		public enum TimerTypes
		{
			SlowSpikeTraps = 0,
			NormalSpikeTraps = 1,
			FastSpikeTraps = 2,
			TenSecondsTraps = 3,
			RpgStatsCalcOneSecond = 4,
			FireSpitterTraps = 5,
			GeneralBounceAtMusicBpm = 6
		}

		public delegate void OnStepEvent(int step);

		public OnStepEvent onStepEvent;

		public TimerTypes timerType;
		public float timeStep;
		public int stepsNumber;
		[HideInInspector] public int currentProgressiveStep;
		[HideInInspector] public float elapsedTime;
		[HideInInspector] public int nextStep;
		[HideInInspector] public bool[] stepEnabled;
	}

	public List<StepTimer> stepTimers;

	public static TimerSystem Self
	{
		get
		{
			return _self;
		}
	}

	void Awake()
	{
		_self = this;
		// stepEnabled must be sized here before the first Update, because Update writes into it by
		// step index.
		for (int i = 0; i < stepTimers.Count; ++i)
		{
			stepTimers[i].stepEnabled = new bool[stepTimers[i].stepsNumber];
		}
	}

	public StepTimer getTimer(StepTimer.TimerTypes timerType) {
		// This indexes by enum value, so the inspector list must be ordered to match TimerTypes.
		return stepTimers [(int)timerType];
	}

	public int getProgressiveTimeStepIndex(StepTimer.TimerTypes timerType) {
		StepTimer stepTimer = stepTimers [(int)timerType];
		int index = stepTimer.currentProgressiveStep;
		stepTimer.currentProgressiveStep++;
		// The index wraps to 0; with stepsNumber 3, successive calls return 0, 1, 2, 0.
		if (stepTimer.currentProgressiveStep >= stepTimer.stepsNumber) {
			stepTimer.currentProgressiveStep = 0;
		}
		return index;
	}

	void Update()
	{
		for (int i = 0; i < stepTimers.Count; ++i)
		{
			StepTimer timer = stepTimers[i];
			for (int j = 0; j < timer.stepsNumber; ++j)
			{
				// All flags are cleared first, so a step reads true only during the frame it
				// fires.
				timer.stepEnabled[j] = false;
			}
			timer.elapsedTime += EvilTimer.gameplayTimer.deltaTime;
			if (timer.elapsedTime > timer.timeStep)
			{
				timer.elapsedTime = 0;
				timer.stepEnabled[timer.nextStep] = true;
				if (timer.onStepEvent != null)
				{
					timer.onStepEvent(timer.nextStep);
				}
				timer.nextStep++;
				if (timer.nextStep >= timer.stepsNumber)
				{
					timer.nextStep = 0;
				}
			}
		}
	}
}
