/*
 * Static list of directory names with an index starting at -1.
 */
using UnityEngine;
using System.Collections.Generic;

public static class SaveDataDirNames
{
	static List<string> dirNames = new List<string>();

	static int currentIndex = -1;
}
