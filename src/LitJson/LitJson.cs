/*
 * Declares LitJson helpers: a Condition enum, and exporter and importer delegates in internal
 * untyped and public generic forms. It also declares metadata holding a reflected member, a field
 * flag and its type, and a wrapper factory delegate.
 */
namespace LitJson
{
	internal enum Condition
	{
		InArray,
		InObject,
		NotAProperty,
		Property,
		Value
	}

	internal delegate void ExporterFunc(object obj, JsonWriter writer);

	public delegate void ExporterFunc<T>(T obj, JsonWriter writer);

	internal delegate object ImporterFunc(object input);

	public delegate TValue ImporterFunc<TJson, TValue>(TJson input);

	internal struct PropertyMetadata
	{
		public System.Reflection.MemberInfo Info;

		public bool IsField;

		public System.Type Type;
	}

	public delegate IJsonWrapper WrapperFactory();
}
