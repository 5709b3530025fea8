/// <summary>
/// Delegate type that receives an id string and its InputEntry and returns nothing.
/// </summary>
public delegate void keyEnumerationDelegate(string id, InputEntry entry);
