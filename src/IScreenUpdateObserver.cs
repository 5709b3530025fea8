/// <summary>
/// Observer that is notified with the new screen width and height in a single call.
/// </summary>
public interface IScreenUpdateObserver
{
 void screenUpdated(int width, int height);
}
