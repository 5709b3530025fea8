/*
 * Shows a name as 13 single-character labels, with "_" marking empty cells, and appends text at a
 * write pointer. init must run first to map the children named "0" to "12" onto the labels.
 */
using System;
using UnityEngine;

public class NameReaderDisplay : MonoBehaviour
{
	[HideInInspector]
	private UILabel[] labels;

	private const string hitFeedbackFlashCurve = "HitFeedback";

	private const int charSize = 13;

	private int currentPointer;

	public void init()
	{
		this.labels = new UILabel[charSize];
		Transform[] onlyDirectChildren = UtilityMethods.getOnlyDirectChildren(base.transform, false);
		for (int i = 0; i < charSize; i++)
		{
			foreach (Transform transform in onlyDirectChildren)
			{
				if (transform.name == i.ToString())
				{
					this.labels[i] = transform.GetComponent<UILabel>();
					break;
				}
			}
		}
	}

	public void clear()
	{
		for (int i = 0; i < charSize; i++)
		{
			this.labels[i].text = "_";
		}
		this.currentPointer = 0;
	}

	public bool addText(string text)
	{
		// Rejects the whole string if it does not fit and flashes every label red; e.g. pointer 10
		// plus 4 characters is 14, over 13.
		if (text.Length + this.currentPointer > charSize)
		{
			this.flashError();
			return false;
		}
		for (int i = 0; i < text.Length; i++)
		{
			if (this.currentPointer == 0)
			{
				// Writing at position 0 upper-cases the first character, so "bob" on an empty
				// display shows "Bob".
				text = char.ToUpper(text[0]) + text.Substring(1);
			}
			this.labels[this.currentPointer].text = text[i].ToString();
			this.currentPointer++;
		}
		return true;
	}

	/// <summary>
	/// Returns the text with its first character upper-cased, e.g. "bob" becomes "Bob".
	/// </summary>
	public static string rebuildText(string text)
	{
		string text2 = string.Empty;
		int num = 0;
		for (int i = 0; i < text.Length; i++)
		{
			if (num == 0)
			{
				text = char.ToUpper(text[0]) + text.Substring(1);
			}
			text2 += text[i].ToString();
			num++;
		}
		return text2;
	}

	public void flashError()
	{
		for (int i = 0; i < charSize; i++)
		{
			FlasherUtility.flashToColor(this.labels[i].gameObject, Color.white, Color.red, GameOptions.Self.hitFeedbackFlashPeriod, "HitFeedback", FlasherUtility.FlashingElement.UIWidget, true, string.Empty);
		}
	}

	public string getCharName()
	{
		string text = string.Empty;
		for (int i = 0; i < charSize; i++)
		{
			// Stops at the first "_", so the name is the characters before the first empty cell.
			if (this.labels[i].text != "_")
			{
				text += this.labels[i].text;
			}
			else
			{
				break;
			}
		}
		return text;
	}
}
