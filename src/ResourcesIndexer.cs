using System.Collections.Generic;
using System.IO;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class ResourcesIndexer : MonoBehaviour
{
	static ResourcesIndexer _self;
	private SerializableDictionary<int, string> index = new SerializableDictionary<int, string>();

	public static ResourcesIndexer Self
	{
		get{return _self; }
	}

	void Awake()
	{
		_self = this;
		var path = Application.streamingAssetsPath + "/resourcesIndex.index";
		var file = EvilFileSystem.Self.FileOpen ( path, FileMode.Open, FileAccess.Read, false );
		index = readIndex ( file );
		file.Close();
	}

	public string Get ( string name )
	{
		string location = null;
		if ( index.TryGetValue ( name.GetHashCode(), out location ) )
		{
			return location;
		}

		return null;
	}

	[ContextMenu("Scan")]
	public void DoScan()
	{
		index = new SerializableDictionary<int, string>();
		Scan ( staticObjPath );
		var path = Application.streamingAssetsPath + "/resourcesIndex.index";
		FileStream file = new FileStream ( path, FileMode.Create );
		writeIndex ( file, index );
		file.Close();

	}

	const string staticObjPath = "Assets/Contents/Prefabs/Resources/StaticObjects/";

	public void Scan( string path = staticObjPath )
	{
		string[] files = Directory.GetFiles( path, "*.prefab" );

		foreach( string file in files )
		{
			string name = Path.GetFileNameWithoutExtension ( file );
			index.Add ( name.GetHashCode(), file.Replace ( staticObjPath, string.Empty ).Replace ( "\\", "/").Replace ( ".prefab", string.Empty ) );
		}

		string[] directories = Directory.GetDirectories ( path );
		foreach( string dir in directories )
		{
			Scan ( dir );
		}
	}

	static SerializableDictionary<int, string> readIndex ( Stream stream )
	{
		var result = new SerializableDictionary<int, string>();
		var reader = new BinaryReader ( stream );
		int count = reader.ReadInt32();
		for ( int i=0; i<count; i++ )
		{
			int key = reader.ReadInt32();
			result.Add ( key, reader.ReadString() );
		}
		return result;
	}

	static void writeIndex ( Stream stream, SerializableDictionary<int, string> entries )
	{
		var writer = new BinaryWriter ( stream );
		writer.Write ( entries.Count );
		foreach ( KeyValuePair<int, string> entry in entries )
		{
			writer.Write ( entry.Key );
			writer.Write ( entry.Value );
		}
		writer.Flush();
	}
}
