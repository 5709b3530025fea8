/// <summary>
/// Five tag filters, from SELF at 0 through ALL_EXCEPT_SELF at 4.
/// </summary>
public enum FoFGameTags
{
	SELF,
	SAME,
	OPPOSITE,
	ALL,
	ALL_EXCEPT_SELF
}
