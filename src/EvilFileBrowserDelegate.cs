/// <summary>
/// Delegate type that receives one path string and returns nothing.
/// </summary>
public delegate void EvilFileBrowserDelegate(string path);
