/*
 * Plain settings holder for one perk, filled key by key by PerksManager and handed to setupPerk.
 */
using UnityEngine;
public class PerkInformation  {
	
	public string perkScripts;
	public string icons;
	public string traitPerks;
	public int phase  = 1;
	public string tags = string.Empty;
	public PerkMode perkMode = PerkMode.permanent;
	public bool unique = false;
	public bool notified = false;
	public float duration;
}
