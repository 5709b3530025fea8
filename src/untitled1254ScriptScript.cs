/*
 * Declares no members, so it behaves exactly as PerkScript does.
 */
using System.Runtime.CompilerServices;

public class untitled1254ScriptScript : PerkScript
{
}
