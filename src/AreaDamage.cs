/// <summary>
/// A named, periodically ticking effect record: its period, the elapsed time, an active flag, and a
/// callback that receives the affected DamageReceiver.
/// </summary>
public class AreaDamage
{
	public bool active;
	public string areaName;
	public OnTick onTick;
	public float tickPeriod;
	public float currentTickTime;

	public AreaDamage(string _areaName, float _tickPeriod, OnTick _onTick)
	{
		this.active = true;
		this.currentTickTime = 0f;
		this.areaName = _areaName;
		this.tickPeriod = _tickPeriod;
		this.onTick = _onTick;
	}

	public delegate void OnTick(DamageReceiver dr);
}
