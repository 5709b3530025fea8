using System;
using System.Reflection;
using System.Runtime.Serialization;

/// <summary>
/// Binder for every BinaryFormatter load (saves, scenes, languages, tiles, navmeshes): it binds each
/// stored type name to the type of that name in the running assemblies, whatever assembly version (or
/// build) wrote the data, so old files still load after the game is rebuilt. A type stored from an
/// assembly that is not here (the game's scripts and plug-ins of another build) is looked up in the
/// game's own assembly. Like HeightMap.SavedataBinder, but for any type.
/// </summary>
public sealed class VersionDeserializationBinder : SerializationBinder
{
	static readonly Assembly gameAssembly = typeof(VersionDeserializationBinder).Assembly;

	public override Type BindToType(string assemblyName, string typeName)
	{
		if (string.IsNullOrEmpty(typeName)) {
			return null;
		}
		// The resolvers also see the assemblies named inside generic arguments, e.g.
		// Dictionary`2[[System.String, mscorlib, ...],[LEGraphElement, <game>, Version=...]].
		string fullName = string.IsNullOrEmpty(assemblyName) ? typeName : typeName + ", " + assemblyName;
		return Type.GetType(fullName, resolveAssembly, resolveType, false);
	}

	/// <summary>
	/// Matches by simple name only, so the version, culture and key of the stored name are ignored.
	/// </summary>
	static Assembly resolveAssembly(AssemblyName name)
	{
		foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
			if (assembly.GetName().Name == name.Name) {
				return assembly;
			}
		}
		try {
			return Assembly.Load(new AssemblyName(name.Name));
		} catch (Exception) {
			return gameAssembly;
		}
	}

	static Type resolveType(Assembly assembly, string name, bool ignoreCase)
	{
		Type type = null;
		if (assembly != null) {
			type = assembly.GetType(name, false, ignoreCase);
		}
		if (type == null) {
			type = gameAssembly.GetType(name, false, ignoreCase);
		}
		if (type == null) {
			type = Type.GetType(name, false, ignoreCase);
		}
		return type;
	}
}
