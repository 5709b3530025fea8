/*
 * Groups gameplay tuning floats as compile-time constants, plus three mutable static floats.
 */
using UnityEngine;

public static class Constants 
{	
	public const float c_fallingVelocity = 16;
	public const float c_standardStrafeModifier = 1.25f;
	public const float c_slidingStrafeModifier = 0.25f;
	public const float c_hiSpeedLimit = 0.8f;
	public const float c_loSpeedLimit = 0.4f;
	public const float c_jumpGraceTime = 0.3f;
	public const float c_fallingOverride = 0.8f;
	public const float c_slidingTime = 3f;
	public const float c_slideMaxUpwards = 0.8f;
	public const float c_slideMaxDownwards = 4f;
	public const float c_weaponSwitchTime = 0.3f;
	public const float c_playerSetupTime = 0.5f;
	public const float c_OperateActionTimeLenght = 0.3f;
	
	/// <summary>
	/// The const values above are copied by the compiler into each place that uses them. These
	/// three are static fields read at runtime instead, so assigning them changes what later reads
	/// see.
	/// </summary>
	public static float c_rHRx = 0.2f;
	public static float c_rHRy = -0.2f;
	public static float c_rHRz = -0.1f;
}
