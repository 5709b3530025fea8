/*
 * Shows the stat inspector when a stat entry in the inventory UI is hovered or marked. The static
 * dictionary fixes which GameObject names count as stats. For a known name, selected sends the
 * catalog entry for that name, plus text from extractInfo, to the inspector. extractInfo loads the
 * template "tooltip_" plus the name, then either fills the class placeholders for classPower or
 * runs a value delegate from getTooltip, bound to the given controller, and puts the formatted
 * number in place of the [#] marker.
 */
using System.Collections.Generic;
using UnityEngine;

public class SCMStatsTooltipPanel : SCMInventoryMarkerPanel
{
	/// <summary>
	/// Keyed by GameObject name. In this class it is read only through ContainsKey; the numbers
	/// players see come from getTooltip.
	/// </summary>
	private static Dictionary<string, SCMStatsTooltipPanel.TORLETRAStatTooltip> statsTooltips;

	static SCMStatsTooltipPanel()
	{
		// Dictionary.Add throws on a repeated key, so each stat name may appear once. The lambdas
		// read PlayerController.currentlyOpenInterface when they are called, not when they are
		// built.
		Dictionary<string, SCMStatsTooltipPanel.TORLETRAStatTooltip> obj = new Dictionary<string, SCMStatsTooltipPanel.TORLETRAStatTooltip>();
		// Entries with no delegate give a template with no number filled in; classPower is filled
		// separately in extractInfo.
		obj.Add("classPower", new SCMStatsTooltipPanel.TORLETRAStatTooltip());
		obj.Add("maxHP", new SCMStatsTooltipPanel.TORLETRAStatTooltip());
		obj.Add("maxMana", new SCMStatsTooltipPanel.TORLETRAStatTooltip());
		obj.Add("combatPower", new SCMStatsTooltipPanel.TORLETRAStatTooltip()
		{
			outType = global::SCMStatsTooltipPanel.TORLETRAStatTooltip.OutType.Integer,
			tooltipValueCalculation = () =>
			{
				return PlayerController.currentlyOpenInterface.ownerPlayerController.connector[10001][162].asFloat;
			}
		});
		obj.Add("skillPower", new SCMStatsTooltipPanel.TORLETRAStatTooltip()
		{
			outType = global::SCMStatsTooltipPanel.TORLETRAStatTooltip.OutType.Integer,
			tooltipValueCalculation = () =>
			{
				return PlayerController.currentlyOpenInterface.ownerPlayerController.connector[10001][163].asFloat;
			}
		});
		obj.Add("throwPower", new SCMStatsTooltipPanel.TORLETRAStatTooltip()
		{
			outType = global::SCMStatsTooltipPanel.TORLETRAStatTooltip.OutType.Integer,
			tooltipValueCalculation = () =>
			{
				return PlayerController.currentlyOpenInterface.ownerPlayerController.connector[10001][164].asFloat;
			}
		});
		obj.Add("rainbowArmor", new SCMStatsTooltipPanel.TORLETRAStatTooltip()
		{
			tooltipValueCalculation = () =>
			{
				// Armor values go through armorReductionCalc, so the tooltip shows a reduction
				// percentage rather than the raw stat.
				return global::SCMStatsTooltipPanel.armorReductionCalc(PlayerController.currentlyOpenInterface.ownerPlayerController.connector[10000][3000].asFloat);
			}
		});
		obj.Add("physicalArmor", new SCMStatsTooltipPanel.TORLETRAStatTooltip()
		{
			tooltipValueCalculation = () =>
			{
				return global::SCMStatsTooltipPanel.armorReductionCalc(PlayerController.currentlyOpenInterface.ownerPlayerController.connector[10000][3500].asFloat);
			}
		});
		obj.Add("fireArmor", new SCMStatsTooltipPanel.TORLETRAStatTooltip()
		{
			tooltipValueCalculation = () =>
			{
				return global::SCMStatsTooltipPanel.armorReductionCalc(PlayerController.currentlyOpenInterface.ownerPlayerController.connector[10000][3501].asFloat);
			}
		});
		obj.Add("iceArmor", new SCMStatsTooltipPanel.TORLETRAStatTooltip()
		{
			tooltipValueCalculation = () =>
			{
				return global::SCMStatsTooltipPanel.armorReductionCalc(PlayerController.currentlyOpenInterface.ownerPlayerController.connector[10000][3502].asFloat);
			}
		});
		obj.Add("poisonArmor", new SCMStatsTooltipPanel.TORLETRAStatTooltip()
		{
			tooltipValueCalculation = () =>
			{
				return global::SCMStatsTooltipPanel.armorReductionCalc(PlayerController.currentlyOpenInterface.ownerPlayerController.connector[10000][3503].asFloat);
			}
		});
		obj.Add("energyArmor", new SCMStatsTooltipPanel.TORLETRAStatTooltip()
		{
			tooltipValueCalculation = () =>
			{
				return global::SCMStatsTooltipPanel.armorReductionCalc(PlayerController.currentlyOpenInterface.ownerPlayerController.connector[10000][3504].asFloat);
			}
		});
		obj.Add("throwRangeBonus", new SCMStatsTooltipPanel.TORLETRAStatTooltip()
		{
			tooltipValueCalculation = () =>
			{
				// Divided by 100 and shown with the default "0.00" format, so a raw 150 reads
				// 1.50.
				return PlayerController.currentlyOpenInterface.ownerPlayerController.connector[10000][74].asFloat / 100f;
			}
		});
		obj.Add("critical", new SCMStatsTooltipPanel.TORLETRAStatTooltip()
		{
			floatFormat = "0.0",
			tooltipValueCalculation = () =>
			{
				// Divided by 10 with one decimal: a raw 125 reads 12.5.
				return PlayerController.currentlyOpenInterface.ownerPlayerController.connector[10000][89].asFloat / 10f;
			}
		});
		obj.Add("dodgeChance", new SCMStatsTooltipPanel.TORLETRAStatTooltip()
		{
			floatFormat = "0.0",
			tooltipValueCalculation = () =>
			{
				return PlayerController.currentlyOpenInterface.ownerPlayerController.connector[10000][86].asFloat / 10f;
			}
		});
		obj.Add("crosshairPrecision", new SCMStatsTooltipPanel.TORLETRAStatTooltip()
		{
			outType = global::SCMStatsTooltipPanel.TORLETRAStatTooltip.OutType.Integer,
			tooltipValueCalculation = () =>
			{
				return PlayerController.currentlyOpenInterface.ownerPlayerController.connector[10000][96].asFloat;
			}
		});
		obj.Add("totalRecovery", new SCMStatsTooltipPanel.TORLETRAStatTooltip());
		obj.Add("detectHidden", new SCMStatsTooltipPanel.TORLETRAStatTooltip()
		{
			tooltipValueCalculation = () =>
			{
				return PlayerController.currentlyOpenInterface.ownerPlayerController.connector[10000][90].asFloat / 100f;
			}
		});
		obj.Add("resourceDrop", new SCMStatsTooltipPanel.TORLETRAStatTooltip()
		{
			outType = global::SCMStatsTooltipPanel.TORLETRAStatTooltip.OutType.Integer,
			tooltipValueCalculation = () =>
			{
				return PlayerController.currentlyOpenInterface.ownerPlayerController.connector[10000][91].asFloat;
			}
		});
		obj.Add("bodyDamage", new SCMStatsTooltipPanel.TORLETRAStatTooltip());
		obj.Add("aggroModifier", new SCMStatsTooltipPanel.TORLETRAStatTooltip()
		{
			outType = global::SCMStatsTooltipPanel.TORLETRAStatTooltip.OutType.Integer,
			tooltipValueCalculation = () =>
			{
				return PlayerController.currentlyOpenInterface.ownerPlayerController.connector[10000][94].asFloat;
			}
		});
		obj.Add("incomingHealing", new SCMStatsTooltipPanel.TORLETRAStatTooltip()
		{
			outType = global::SCMStatsTooltipPanel.TORLETRAStatTooltip.OutType.Integer,
			tooltipValueCalculation = () =>
			{
				return PlayerController.currentlyOpenInterface.ownerPlayerController.connector[10000][93].asFloat;
			}
		});
		obj.Add("brutality", new SCMStatsTooltipPanel.TORLETRAStatTooltip()
		{
			outType = global::SCMStatsTooltipPanel.TORLETRAStatTooltip.OutType.Integer,
			tooltipValueCalculation = () =>
			{
				return PlayerController.currentlyOpenInterface.ownerPlayerController.connector[10000][95].asFloat;
			}
		});
		obj.Add("movementSpeed", new SCMStatsTooltipPanel.TORLETRAStatTooltip()
		{
			tooltipValueCalculation = () =>
			{
				return PlayerController.currentlyOpenInterface.ownerPlayerController.connector[10000][75].asFloat / 100f;
			}
		});
		obj.Add("cooldownReduction", new SCMStatsTooltipPanel.TORLETRAStatTooltip()
		{
			floatFormat = "0.0",
			tooltipValueCalculation = () =>
			{
				// Divided by 5 with one decimal: a raw 50 reads 10.0.
				return PlayerController.currentlyOpenInterface.ownerPlayerController.connector[10000][88].asFloat / 5f;
			}
		});
		obj.Add("manaRegenPerMinute", new SCMStatsTooltipPanel.TORLETRAStatTooltip()
		{
			outType = global::SCMStatsTooltipPanel.TORLETRAStatTooltip.OutType.Integer,
			tooltipValueCalculation = () =>
			{
				return PlayerController.currentlyOpenInterface.ownerPlayerController.connector[10000][97].asFloat;
			}
		});
		statsTooltips = obj;
	}

	protected override void onMarked(GameObject go)
	{
		// Names not in the dictionary, and null objects, are ignored, so other children of the
		// panel open nothing.
		if (!(go == null) && SCMStatsTooltipPanel.statsTooltips.ContainsKey(go.name))
		{
			selected(go.name);
		}
	}

	protected override void onHover(GameObject go)
	{
		// Hovering acts exactly like marking.
		if (!(go == null) && SCMStatsTooltipPanel.statsTooltips.ContainsKey(go.name))
		{
			selected(go.name);
		}
	}

	public override void updateSelectionMarker()
	{
		// The source marker is made fully transparent, so no selection highlight shows on this
		// panel.
		base.moveSrcMarker.color = Color.clear;
	}

	private void selected(string statName)
	{
		// The first argument is the catalog entry stored under the bare stat name; the second is
		// the filled tooltip text for this panel's owner.
		base.guiInventory.inspectorGui.toggleStatInspector(show: true, CatalogManager.Self[statName], SCMStatsTooltipPanel.TORLETRAStatTooltip.extractInfo(statName, base.ownerPlayerController));
	}

	/// <summary>
	/// Turns an armor value into a damage-reduction percentage that rises toward 100: armor 0 gives
	/// 0, 100 gives 50, and 300 gives 75.
	/// </summary>
	private static float armorReductionCalc(float armor)
	{
		return (1f - 100f / (100f + armor)) * 100f;
	}

	/// <summary>
	/// Builds a new tooltip on each call. The lambda captures ownerController, so the stat is read
	/// when extractInfo runs the delegate, not when the case is chosen.
	/// </summary>
	private static SCMStatsTooltipPanel.TORLETRAStatTooltip getTooltip(string statName, PlayerController ownerController)
	{
		switch (statName)
		{
		case "combatPower":
			return new SCMStatsTooltipPanel.TORLETRAStatTooltip
			{
				outType = global::SCMStatsTooltipPanel.TORLETRAStatTooltip.OutType.Integer,
				tooltipValueCalculation = () =>
				{
					// Integer output rounds the raw stat to a whole number.
					return ownerController.connector[10001][162].asFloat;
				}
			};
		case "skillPower":
			return new SCMStatsTooltipPanel.TORLETRAStatTooltip
			{
				outType = global::SCMStatsTooltipPanel.TORLETRAStatTooltip.OutType.Integer,
				tooltipValueCalculation = () =>
				{
					return ownerController.connector[10001][163].asFloat;
				}
			};
		case "throwPower":
			return new SCMStatsTooltipPanel.TORLETRAStatTooltip
			{
				outType = global::SCMStatsTooltipPanel.TORLETRAStatTooltip.OutType.Integer,
				tooltipValueCalculation = () =>
				{
					return ownerController.connector[10001][164].asFloat;
				}
			};
		case "rainbowArmor":
			return new SCMStatsTooltipPanel.TORLETRAStatTooltip
			{
				tooltipValueCalculation = () =>
				{
					// Gives the same percentage as the static dictionary entry, but reads the
					// passed controller instead of the open interface.
					return global::SCMStatsTooltipPanel.armorReductionCalc(ownerController.connector[10000][3000].asFloat);
				}
			};
		case "physicalArmor":
			return new SCMStatsTooltipPanel.TORLETRAStatTooltip
			{
				tooltipValueCalculation = () =>
				{
					return global::SCMStatsTooltipPanel.armorReductionCalc(ownerController.connector[10000][3500].asFloat);
				}
			};
		case "fireArmor":
			return new SCMStatsTooltipPanel.TORLETRAStatTooltip
			{
				tooltipValueCalculation = () =>
				{
					return global::SCMStatsTooltipPanel.armorReductionCalc(ownerController.connector[10000][3501].asFloat);
				}
			};
		case "iceArmor":
			return new SCMStatsTooltipPanel.TORLETRAStatTooltip
			{
				tooltipValueCalculation = () =>
				{
					return global::SCMStatsTooltipPanel.armorReductionCalc(ownerController.connector[10000][3502].asFloat);
				}
			};
		case "poisonArmor":
			return new SCMStatsTooltipPanel.TORLETRAStatTooltip
			{
				tooltipValueCalculation = () =>
				{
					return global::SCMStatsTooltipPanel.armorReductionCalc(ownerController.connector[10000][3503].asFloat);
				}
			};
		case "energyArmor":
			return new SCMStatsTooltipPanel.TORLETRAStatTooltip
			{
				tooltipValueCalculation = () =>
				{
					return global::SCMStatsTooltipPanel.armorReductionCalc(ownerController.connector[10000][3504].asFloat);
				}
			};
		case "throwRangeBonus":
			return new SCMStatsTooltipPanel.TORLETRAStatTooltip
			{
				tooltipValueCalculation = () =>
				{
					return ownerController.connector[10000][74].asFloat / 100f;
				}
			};
		case "critical":
			return new SCMStatsTooltipPanel.TORLETRAStatTooltip
			{
				floatFormat = "0.0",
				tooltipValueCalculation = () =>
				{
					// Paired with the "0.0" format, so the scaled value keeps one decimal place.
					return ownerController.connector[10000][89].asFloat / 10f;
				}
			};
		case "dodgeChance":
			return new SCMStatsTooltipPanel.TORLETRAStatTooltip
			{
				floatFormat = "0.0",
				tooltipValueCalculation = () =>
				{
					return ownerController.connector[10000][86].asFloat / 10f;
				}
			};
		case "detectHidden":
			return new SCMStatsTooltipPanel.TORLETRAStatTooltip
			{
				tooltipValueCalculation = () =>
				{
					return ownerController.connector[10000][90].asFloat / 100f;
				}
			};
		case "resourceDrop":
			return new SCMStatsTooltipPanel.TORLETRAStatTooltip
			{
				outType = global::SCMStatsTooltipPanel.TORLETRAStatTooltip.OutType.Integer,
				tooltipValueCalculation = () =>
				{
					return ownerController.connector[10000][91].asFloat;
				}
			};
		case "aggroModifier":
			return new SCMStatsTooltipPanel.TORLETRAStatTooltip
			{
				outType = global::SCMStatsTooltipPanel.TORLETRAStatTooltip.OutType.Integer,
				tooltipValueCalculation = () =>
				{
					return ownerController.connector[10000][94].asFloat;
				}
			};
		case "incomingHealing":
			return new SCMStatsTooltipPanel.TORLETRAStatTooltip
			{
				outType = global::SCMStatsTooltipPanel.TORLETRAStatTooltip.OutType.Integer,
				tooltipValueCalculation = () =>
				{
					return ownerController.connector[10000][93].asFloat;
				}
			};
		case "brutality":
			return new SCMStatsTooltipPanel.TORLETRAStatTooltip
			{
				outType = global::SCMStatsTooltipPanel.TORLETRAStatTooltip.OutType.Integer,
				tooltipValueCalculation = () =>
				{
					return ownerController.connector[10000][95].asFloat;
				}
			};
		case "movementSpeed":
			return new SCMStatsTooltipPanel.TORLETRAStatTooltip
			{
				tooltipValueCalculation = () =>
				{
					return ownerController.connector[10000][75].asFloat / 100f;
				}
			};
		case "cooldownReduction":
			return new SCMStatsTooltipPanel.TORLETRAStatTooltip
			{
				floatFormat = "0.0",
				tooltipValueCalculation = () =>
				{
					// Divides by 5, not 10, unlike critical and dodgeChance.
					return ownerController.connector[10000][88].asFloat / 5f;
				}
			};
		case "manaRegenPerMinute":
			return new SCMStatsTooltipPanel.TORLETRAStatTooltip
			{
				outType = global::SCMStatsTooltipPanel.TORLETRAStatTooltip.OutType.Integer,
				tooltipValueCalculation = () =>
				{
					return ownerController.connector[10000][97].asFloat;
				}
			};
		default:
			// Names with no case, such as classPower, maxHP, maxMana, totalRecovery and
			// bodyDamage, get a tooltip with no delegate, so extractInfo returns their template
			// unchanged.
			return new SCMStatsTooltipPanel.TORLETRAStatTooltip();
		}
	}

	private class TORLETRAStatTooltip
	{
		/// <summary>
		/// Defaults to Float, the first enum member, unless set to Integer.
		/// </summary>
		public OutType outType;

		/// <summary>
		/// Null means the template has no value to insert.
		/// </summary>
		public TooltipValueCalculation tooltipValueCalculation;

		/// <summary>
		/// Used only for Float output; Integer output ignores it.
		/// </summary>
		public string floatFormat = "0.00";

		public static string extractInfo(string statName, PlayerController ownerController)
		{
			SCMStatsTooltipPanel.TORLETRAStatTooltip tooltip = SCMStatsTooltipPanel.getTooltip(statName, ownerController);
			// The template is looked up before any check, so every stat needs a "tooltip_" catalog
			// entry.
			string text = CatalogManager.Self["tooltip_" + statName];
			if (statName == "classPower")
			{
				// The class name comes from the player's game unit. It is upper-cased and wrapped
				// in an [EC008C] ... [-] colour span.
				text = text.Replace("[class]", "[EC008C]" + CatalogManager.Self[SelectPlayerGui2.getCharacterClassName(ownerController.connector.gameUnit.gameUnitName) + "_NAME"].ToUpper() + "[-]");
				// The multiplier stats are shown as rounded percentages: a stored 1.25 becomes
				// 125.
				text = text.Replace("[hp]", "[EC008C]" + Mathf.RoundToInt(ownerController.connector[10000][61].asFloat * 100f) + "[-]");
				text = text.Replace("[mana]", "[EC008C]" + Mathf.RoundToInt(ownerController.connector[10000][62].asFloat * 100f) + "[-]");
				text = text.Replace("[atk]", "[EC008C]" + Mathf.RoundToInt(ownerController.connector[10000][63].asFloat * 100f) + "[-]");
				text = text.Replace("[ego]", "[EC008C]" + Mathf.RoundToInt(ownerController.connector[10000][64].asFloat * 100f) + "[-]");
				text = text.Replace("[throw]", "[EC008C]" + Mathf.RoundToInt(ownerController.connector[10000][65].asFloat * 100f) + "[-]");
			}
			else
			{
				if (tooltip.tooltipValueCalculation == null)
				{
					// Stats with no delegate return the raw template, with any [#] left in place.
					return text;
				}
				float num = tooltip.tooltipValueCalculation();
				switch (tooltip.outType)
				{
				case OutType.Integer:
					// "[#]%" is replaced before "[#]" so the percent sign ends up inside the
					// colour span. In the other order, "[#]" would match first and leave "%"
					// outside: 12.6 gives "[FFB400]13%[-]".
					text = text.Replace("[#]%", "[FFB400]" + Mathf.RoundToInt(num) + "%[-]");
					text = text.Replace("[#]", "[FFB400]" + Mathf.RoundToInt(num) + "[-]");
					break;
				case OutType.Float:
					// With the default format, 1.5 is written "1.50".
					text = text.Replace("[#]%", "[FFB400]" + num.ToString(tooltip.floatFormat) + "%[-]");
					text = text.Replace("[#]", "[FFB400]" + num.ToString(tooltip.floatFormat) + "[-]");
					break;
				}
			}
			return text;
		}

		/// <summary>
		/// Chooses between rounding to a whole number and formatting with floatFormat.
		/// </summary>
		public enum OutType
		{
			Float,
			Integer
		}

		/// <summary>
		/// Takes no arguments; any player data comes from the variables the lambda captured.
		/// </summary>
		public delegate float TooltipValueCalculation();
	}
}
