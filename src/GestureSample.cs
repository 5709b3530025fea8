/// <summary>
/// One gesture recognised in a frame (see GesturesTracker).
/// </summary>
public struct GestureSample
{
	public GestureType GestureType { get; private set; }

	public GestureSample(GestureType gestureType)
	{
		this = default(GestureSample);
		GestureType = gestureType;
	}
}
