/*
 * Extension helpers on string that forward null checks and line splitting, and take a prefix.
 */
using UnityEngine;

public static class StringExt {
	public static bool IsNullOrEmpty(this string value)
	{
		return string.IsNullOrEmpty(value);
	}

	public static string[] newLineSplitter(this string text)
	{
		return UtilityMethods.newLineSplitter(text);
	}

	public static string Left(this string value, int maxLength)
	{
		if (string.IsNullOrEmpty(value)) {
			return value;
		}
		// A negative length counts as positive, so Left("abcdef", -3) returns "abc"; null or empty
		// input is returned unchanged.
		maxLength = Mathf.Abs(maxLength);
		
		return (value.Length <= maxLength)
			? value 
				: value.Substring(0, maxLength);
	}
}
