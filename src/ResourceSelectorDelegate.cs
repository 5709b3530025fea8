/// <summary>
/// Delegate type that receives the selected string and returns nothing.
/// </summary>
public delegate void ResourceSelectorDelegate(string selected);
