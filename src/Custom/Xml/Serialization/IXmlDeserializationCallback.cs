/*
 * Declares a single method, OnXmlDeserialization, which receives the sender as an untyped object.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Xml;
using System.Security.Cryptography;

namespace Custom.Xml.Serialization
{
    public interface IXmlDeserializationCallback
    {
        void OnXmlDeserialization(object sender);
    }
}
