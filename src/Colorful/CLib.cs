/*
 * Shared helpers: a Min property attribute carrying a lower bound, and static math and
 * colour-space utilities.
 */
using UnityEngine;

namespace Colorful
{
	public sealed class MinAttribute : PropertyAttribute
	{
		public readonly float Min;

		public MinAttribute(float min)
		{
			Min = min;
		}
	}

	public static class CLib
	{
		/// <summary>
		/// Half of pi and two pi, stored as floats.
		/// </summary>
		public const float PI_2 = 1.57079637f;
		public const float PI2 = 6.28318548f;

		public static float Frac(float f)
		{
			// Fractional part measured from the floor: Frac(-1.25) is -1.25 - (-2) = 0.75.
			return f - Mathf.Floor(f);
		}

		public static bool IsLinearColorSpace()
		{
			return QualitySettings.activeColorSpace == ColorSpace.Linear;
		}

		public static bool Approximately(float source, float about, float range = 0.0001f)
		{
			// The comparison is strict, so a difference exactly equal to range counts as not
			// close.
			return Mathf.Abs(source - about) < range;
		}
	}
}
