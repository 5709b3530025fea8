/*
 * Each GUI pass draws an invisible, zero-size, empty text field whose control name is this game
 * object's hash code.
 */
using UnityEngine;

public class ConsoleNamedKeyBugFix : MonoBehaviour
{
	private void OnGUI()
	{
		GUI.color = Color.clear;
		string name = base.gameObject.GetHashCode().ToString();
		GUI.SetNextControlName(name);
		Rect position = new Rect(0f, 0f, 0f, 0f);
		GUI.TextField(position, string.Empty, 0);
	}
}
