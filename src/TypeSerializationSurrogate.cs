using System;
using System.Runtime.Serialization;

/// <summary>
/// Surrogate selector for the formatters of logic graphs, whose sockets and variables keep a
/// System.Type (LESocket.valueType, LEVariable.valueType). Unity's Mono runtime stored a Type as a
/// System.UnitySerializationHolder with its full name, kind 4 (a runtime type) and assembly name;
/// .NET refuses to serialise a Type and its own holder no longer reads that kind. This writes the
/// same holder record and reads it back as the type of that name in the running assemblies,
/// resolved as VersionDeserializationBinder does.
/// </summary>
public sealed class TypeSerializationSurrogate : ISurrogateSelector, ISerializationSurrogate
{
	static readonly Type holderType = typeof(object).Assembly.GetType("System.UnitySerializationHolder");
	const int RuntimeTypeUnity = 4;

	ISurrogateSelector next;

	public void ChainSelector(ISurrogateSelector selector)
	{
		next = selector;
	}

	public ISurrogateSelector GetNextSelector()
	{
		return next;
	}

	public ISerializationSurrogate GetSurrogate(Type type, StreamingContext context, out ISurrogateSelector selector)
	{
		if (typeof(Type).IsAssignableFrom(type) || type == holderType) {
			selector = this;
			return this;
		}
		selector = null;
		return null;
	}

	public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
	{
		Type type = (Type)obj;
		info.SetType(holderType);
		info.AddValue("Data", type.FullName);
		info.AddValue("UnityType", RuntimeTypeUnity);
		info.AddValue("AssemblyName", type.Assembly.FullName);
	}

	/// <summary>
	/// The holder is an object reference to the formatter, so what stands in its place must be one
	/// too: it gives the type once the graph is read.
	/// </summary>
	public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
	{
		return new TypeReference { type = new VersionDeserializationBinder().BindToType(info.GetString("AssemblyName"), info.GetString("Data")) };
	}

	sealed class TypeReference : IObjectReference
	{
		public Type type;

		public object GetRealObject(StreamingContext context)
		{
			return type;
		}
	}
}
