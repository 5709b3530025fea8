/*
 * Parses the perks list text asset in two passes. The first pass registers affixes from the
 * leading REGISTERAFFIX lines. The second pass starts after the MARKER:AFFIXES_REGISTRATION_END
 * line and builds perks from NEWPERK blocks. Each block creates a perk through PerkFactory, fills
 * its stats and a PerkInformation from key,value lines, and calls setupPerk once the next block
 * starts or the list ends. Numbers are parsed with the invariant culture, so decimals use a dot.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
public class PerksManager  {
	
	
	static Dictionary<string, int> car;
	
	public static string[] getPerksLinesFromFile()
	{
		string perk_list_string = GameOptions.Self.newPerksListAsset.text;
		// When the asset's text is empty, its raw bytes are decoded with the system default
		// encoding instead.
		if (perk_list_string == string.Empty)
		{
			perk_list_string = System.Text.Encoding.Default.GetString(GameOptions.Self.newPerksListAsset.bytes);
		}
		
		return perk_list_string.newLineSplitter();
	}
	
	
	public static void initlizePerksAndAffixes(string[] perkLines)
	{
		
		int perksNum =  perkLines.Length;
		for (long i = 0; i < perksNum; i++)
		{
			// The affix pass skips marker lines and stops at the first other line whose first
			// field isn't REGISTERAFFIX.
			if (perkLines[i].Contains("MARKER:")) {
				continue;
			}
			
			string[] splittedLine = perkLines[i].Split(new string[]{","}, StringSplitOptions.None);
			
			if (splittedLine[0] != "REGISTERAFFIX")
			{
				break;
			}
			
			// Fields are name, affix type, intensity, categories, subcategories and contexts. A
			// '|' inside a field becomes ',' so lists survive the comma split, e.g. "A|B" is
			// passed on as "A,B".
			AffixModifier.AffixTypes affixType = (AffixModifier.AffixTypes)Enum.Parse (typeof (AffixModifier.AffixTypes), splittedLine[2]);
			float intensity = float.Parse(splittedLine[3], NumberFormatInfo.InvariantInfo);
			string categories = splittedLine[4].Replace('|',',');
			string subCategories = splittedLine[5].Replace('|',',');
			string contexts = splittedLine[6].Replace('|',',');
			
			GameUnitCategorizer.registerAffix(splittedLine[1], affixType, intensity, categories, subCategories, contexts);
		}
		
		PerkInformation perkInformation = null;
		Perk perk = null;
		string perkName = null;
		bool firstPerk = false;
		for (long i = 0; i < perksNum; i++)
		{
			
			// Everything up to and including the end-of-registration marker is skipped, so affix
			// lines are not read again as perk keys.
			if (!firstPerk)
			{
				if (perkLines[i].StartsWith("MARKER:AFFIXES_REGISTRATION_END"))
				{
					firstPerk = true;
				}
				continue;
			}
			
			
			if (perkLines[i].Contains("MARKER:")) {
				continue;
			}
			
			if (perkLines[i].Contains("NEWPERK")  )
			{
				// Finishes the previous perk before starting a new one. The line right after
				// NEWPERK is taken as the new perk's name, and the loop skips past it.
				if (perkInformation != null && perk != null && !perkName.IsNullOrEmpty())
				{
					perk.setupPerk(perkInformation);
				}
				
				perkInformation = new PerkInformation();
				i++;
				perkName = perkLines[i];
				perk = PerkFactory.addPerk(perkName);
			}
			else
			{
				// split again a maximum 2 times
				string[] splittedLine = perkLines[i].Split(new string[]{","}, 2, StringSplitOptions.None);
				// Each other line is split only at its first comma into key and value, so values
				// may still contain commas.
				switch (splittedLine[0])
				{
				// Stat keys carry a stat index, a second index and a value, e.g. "MOD_ADD,2,5,1.5"
				// gives 2, 5 and 1.5. The three-way split limit keeps any further commas inside
				// the value.
				case "VAL":
				{
					// split again a maximum 3 times
					string[] field_value = splittedLine[1].Split(new string[]{","}, 3, StringSplitOptions.None);
					TorletraStatsContainer.setStatVal(perk.perkStats, int.Parse(field_value[0]),int.Parse(field_value[1]), float.Parse(field_value[2], NumberFormatInfo.InvariantInfo) );
					break;
				}
				case "STAT":
				{
					// split again a maximum 3 times
					string[] field_value = splittedLine[1].Split(new string[]{","}, 3, StringSplitOptions.None);
					// STAT passes its third field on as text, unparsed.
					TorletraStatsContainer.setStat(perk.perkStats, int.Parse(field_value[0]),int.Parse(field_value[1]), (field_value[2]) );
					break;
				}
				case "MOD_ADD":
				{
					// split again a maximum 3 times
					string[] field_value = splittedLine[1].Split(new string[]{","}, 3, StringSplitOptions.None);
					TorletraStatsContainer.setStat_Add(perk.perkStats, int.Parse(field_value[0]),int.Parse(field_value[1]), float.Parse(field_value[2], NumberFormatInfo.InvariantInfo) );
					break;
				}
				case "MOD_MUL":
				{
					// split again a maximum 3 times
					string[] field_value = splittedLine[1].Split(new string[]{","}, 3, StringSplitOptions.None);
					TorletraStatsContainer.setStat_Mul(perk.perkStats, int.Parse(field_value[0]),int.Parse(field_value[1]), float.Parse(field_value[2], NumberFormatInfo.InvariantInfo) );
					break;
				}
				case "MOD_REB":
				{
					// split again a maximum 3 times
					string[] field_value = splittedLine[1].Split(new string[]{","}, 3, StringSplitOptions.None);
					TorletraStatsContainer.setStat_Reb(perk.perkStats, int.Parse(field_value[0]),int.Parse(field_value[1]), float.Parse(field_value[2], NumberFormatInfo.InvariantInfo) );
					break;
				}
				case "MOD_REP":
				{
					// split again a maximum 3 times
					string[] field_value = splittedLine[1].Split(new string[]{","}, 3, StringSplitOptions.None);
					TorletraStatsContainer.setStat_Rep(perk.perkStats, int.Parse(field_value[0]),int.Parse(field_value[1]), float.Parse(field_value[2], NumberFormatInfo.InvariantInfo) );
					break;
				}
				// The remaining keys set PerkInformation fields directly. UNIQUE and NOTIFIED need
				// a value bool.Parse accepts, such as true or false, and PERKMODE needs a PerkMode
				// member name.
				case "ICONS":
					perkInformation.icons = splittedLine[1];
					break;
				case "PERKSCRIPTS":
					perkInformation.perkScripts = splittedLine[1];
					break;
				case "TRAITPERKS":
					perkInformation.traitPerks = splittedLine[1];
					break;
				case "PHASE":
					perkInformation.phase = int.Parse(splittedLine[1]);
					break;
				case "TAGS":
					perkInformation.tags = splittedLine[1];
					break;
				case "UNIQUE":
					perkInformation.unique = bool.Parse(splittedLine[1]);
					break;
				case "NOTIFIED":
					perkInformation.notified = bool.Parse(splittedLine[1]);
					break;
				case "DURATION":
					perkInformation.duration = float.Parse(splittedLine[1], NumberFormatInfo.InvariantInfo);
					break;
				case "PERKMODE":
					perkInformation.perkMode = (PerkMode)Enum.Parse (typeof (PerkMode), splittedLine[1]);
					break;
				default:
					// Unknown keys are logged and the line is ignored.
					Debug.LogError("Bad Parameter: " + splittedLine[0]);
					break;
				}
			}
		}
		// The last perk has no following NEWPERK, so it is set up here.
		if (perkInformation != null && perk != null && !perkName.IsNullOrEmpty())
		{
			perk.setupPerk (perkInformation);
		}
	}
}
