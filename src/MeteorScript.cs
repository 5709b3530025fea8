using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// The default setup of a meteor perk: perTierDamage 20. Subclasses that set their own values
/// override it.
/// </summary>
public partial class MeteorScript
{
	protected virtual void init()
	{
		perTierDamage = 20f;
	}
}
