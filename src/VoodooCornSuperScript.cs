/*
 * Declares no members, so it behaves exactly as PerkScript does.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class VoodooCornSuperScript : PerkScript
{
}
