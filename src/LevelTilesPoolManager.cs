/*
 * Records and reads how many of each tile a level uses, as comma-separated "name,count" lines in
 * one file per level name under the data folder. The save step counts tiles in the loaded scene,
 * and the load step turns a level's file back into a name-to-count map.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


using System;
using System.IO;

public class LevelTilesPoolManager : MonoBehaviour {

	/// <summary>
	/// The level name is appended as is, with no extension.
	/// </summary>
	public static string prePoolDataPath = Application.dataPath+"/PrePoolingData/";

	public static Dictionary<string, int> tilesList = new Dictionary<string, int>(); 

	public static bool loadLevelTilesToFile(string levelName, out Dictionary<string, int> levelPool)
	{
		levelPool = null;

		if (!File.Exists(prePoolDataPath+levelName))
		{
			Debug.LogError("Missing Tile Pre Pool List");
			return false;
		}
		
		string line;
		StreamReader sr = new StreamReader(prePoolDataPath+levelName);
		levelPool = new Dictionary<string, int>();
		// Reading ends at the first line the check treats as empty.
		while (!((line = sr.ReadLine()).IsNullOrEmpty()))
		{
			string[] values = line.Split(new string[]{","}, System.StringSplitOptions.None);
			int foo;
			// Lines whose count doesn't parse are logged and skipped; the rest still load.
			if (!int.TryParse(values[1], out foo))
			{
				Debug.LogError("Failed Parsing Tile Pre Pool Line");
				continue;
			}
			levelPool.Add(values[0], foo);
		}
		sr.Close();

		return true;
	}

	public static void saveLevelTilesToFile(string levelName)
	{
		// The shared static map is cleared so counts from an earlier save don't carry over.
		tilesList.Clear();
		
		Tile3dBehaviour[] _tiles = FindObjectsOfType<Tile3dBehaviour>();

		for (int i = 0; i < _tiles.Length; i++)
		{
			if (tilesList.ContainsKey(_tiles[i].name))
			{
				tilesList[_tiles[i].name]++;
			}
			else
			{
				tilesList.Add(_tiles[i].name, 1);
			}
		}


		// Rebuilt in descending count order for writing.
		tilesList = tilesList.OrderByDescending(x => x.Value).ToDictionary(x => x.Key, x => x.Value);

		StreamWriter sw = new StreamWriter(prePoolDataPath+levelName);
		
		foreach (KeyValuePair<string, int> keyval in tilesList)
		{
			// Each entry is written as name and count joined by a comma, for example "Floor,42",
			// matching the loader's split.
			sw.WriteLine(keyval.Key + "," + keyval.Value);
		}

		sw.Close();
	}

}
