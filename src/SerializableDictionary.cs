using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// A Dictionary that can be a field of a [Serializable] class saved with BinaryFormatter (e.g.
/// TileMap3dManager.MetadataSavedata, the TilesetMetadatas file). It is stored in the Dictionary's
/// own format, so it needs the deserialization constructor to be read back.
/// </summary>
[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
	public SerializableDictionary()
	{
	}

	protected SerializableDictionary(SerializationInfo info, StreamingContext context) : base(info, context)
	{
	}
}
