/*
 * Deserializes like XmlSerializer, then calls OnXmlDeserialization on the result if it implements
 * IXmlDeserializationCallback, so the object can finish its own setup after loading.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace Custom.Xml.Serialization
{
	public class CustomXmlSerializer : XmlSerializer
	{
		public CustomXmlSerializer(Type t):base(t) {}
		/// <summary>
		/// Declared new, so it runs only when called through a CustomXmlSerializer-typed reference.
		/// </summary>
		public new object Deserialize(XmlReader reader)
		{
			object obj = base.Deserialize (reader);

			IXmlDeserializationCallback callback = obj as IXmlDeserializationCallback;
			if (callback != null)
				callback.OnXmlDeserialization(this);

			return obj;
		}
	}
}
