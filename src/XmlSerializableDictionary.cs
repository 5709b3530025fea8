using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Custom.Xml.Serialization;

/// <summary>
/// A Dictionary that XmlSerializer can store (the stat groups and stats of StatsContainer and
/// TorletraStatsContainer). Each entry is written as
/// &lt;item&gt;&lt;key&gt;…&lt;/key&gt;&lt;value&gt;…&lt;/value&gt;&lt;/item&gt;, the key and the value with their own
/// type's XML form; values are read with CustomXmlSerializer, so a value that implements
/// IXmlDeserializationCallback is told once it has been read.
/// WriteXml and ReadXml can also be called directly on a bare XmlWriter/XmlReader (the scene
/// savedata keeps the text in a string): the entries are then wrapped in a root element.
/// </summary>
public class XmlSerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
{
	const string rootElement = "dictionary";
	const string itemElement = "item";
	const string keyElement = "key";
	const string valueElement = "value";

	static XmlSerializer _keySerializer;
	static CustomXmlSerializer _valueSerializer;

	static XmlSerializer keySerializer {
		get {
			if (_keySerializer == null) {
				_keySerializer = new XmlSerializer(typeof(TKey));
			}
			return _keySerializer;
		}
	}

	static CustomXmlSerializer valueSerializer {
		get {
			if (_valueSerializer == null) {
				_valueSerializer = new CustomXmlSerializer(typeof(TValue));
			}
			return _valueSerializer;
		}
	}

	public XmlSchema GetSchema()
	{
		return null;
	}

	/// <summary>
	/// Reads the entries inside the element the reader is on (or the root element, on a reader
	/// that has not started yet) and adds them; the reader is left after that element's end.
	/// </summary>
	public void ReadXml(XmlReader reader)
	{
		reader.MoveToContent();
		bool wasEmpty = reader.IsEmptyElement;
		reader.ReadStartElement();
		if (wasEmpty) {
			return;
		}
		reader.MoveToContent();
		while (reader.NodeType != XmlNodeType.EndElement) {
			reader.ReadStartElement(itemElement);
			reader.ReadStartElement(keyElement);
			TKey key = (TKey)keySerializer.Deserialize(reader);
			reader.ReadEndElement();
			reader.ReadStartElement(valueElement);
			TValue value = (TValue)valueSerializer.Deserialize(reader);
			reader.ReadEndElement();
			reader.ReadEndElement();
			Add(key, value);
			reader.MoveToContent();
		}
		reader.ReadEndElement();
	}

	public void WriteXml(XmlWriter writer)
	{
		bool standalone = writer.WriteState == WriteState.Start;
		if (standalone) {
			writer.WriteStartElement(rootElement);
		}
		XmlSerializerNamespaces noNamespaces = new XmlSerializerNamespaces();
		noNamespaces.Add(string.Empty, string.Empty);
		foreach (KeyValuePair<TKey, TValue> pair in this) {
			writer.WriteStartElement(itemElement);
			writer.WriteStartElement(keyElement);
			keySerializer.Serialize(writer, pair.Key, noNamespaces);
			writer.WriteEndElement();
			writer.WriteStartElement(valueElement);
			valueSerializer.Serialize(writer, pair.Value, noNamespaces);
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
		if (standalone) {
			writer.WriteEndElement();
			// The caller reads the text from the writer's underlying StringWriter right away.
			writer.Flush();
		}
	}
}
