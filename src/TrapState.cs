/// <summary>
/// Ready is 0, so a default or zeroed field starts a trap as Ready.
/// </summary>
public enum TrapState
{
	// init state
	Ready,

	// after ticking trigger (ex: spikes detect someone for a tick)
	Triggered,

	// after triggering (ex: spikes are flying)
	Active,

	// after active state (ex: spikes come back to their origins)
	Reloading,

	// after reloading or active state (ex: spikes are leaving the active state but stay up for a tick, to let the unit evaluate their action)
	GettingReady,

	// after reloading (ex: spikes are waiting to be restored to their origins)
	Exhausted,
}
