/// <summary>
/// Receiver contract: set and get an int id, and handle an incoming MDMessage.
/// </summary>
public interface IMessageReceiver
{
 void setID(int id);
 int getID();
 void onMessageReceived(MDMessage message);
}
