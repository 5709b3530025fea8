/*
 * Variable that reads a C# property from a component on the owning engine's GameObject, using
 * reflection. getPropertyOptions offers each property marked LogicEngineProperty whose type
 * LEBProperty can map, on components whose class carries LogicEngineClass, as
 * "TypeName.PropertyName". The chosen string is stored in PropertyName. On each check or read,
 * that string is split back into a type name and a property name, the type is resolved with
 * Type.GetType, and the value is read from the matching component.
 */
using UnityEngine;
using System.Reflection;
using System.Collections.Generic;

/// <summary>
/// Marker for properties that may be offered; it can be applied to properties only.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Property)]
public class LogicEngineProperty : System.Attribute{}

[System.Serializable]
public class LEVMonobehaviourProperty : LEVariable {
	/// <summary>
	/// Cached option list. It is not serialized, so it is rebuilt after loading, but it is not
	/// rebuilt on the same instance if components are added later.
	/// </summary>
	[System.NonSerialized]string[] propsName;
	
	public LEVMonobehaviourProperty() {
		LEBProperty p=new LEBProperty("PropertyName");
		p.propertyType=LEBlockPropertyType.PTString;		
		properties.Add("PropertyName",p);

	}
	
	public override string[] getPropertyOptions(string name) {
		// Without an engine there is no GameObject to inspect, so there are no options.
		if (this.parentGraph.myEngine==null)
			return null;

		if (name=="PropertyName") {		
			if (propsName==null) {
				List<string> r=new List<string>();
				foreach(Component mb in this.parentGraph.myEngine.GetComponents<Component>()) {
                    // Components whose class lacks LogicEngineClass are skipped. Passing false for
                    // inherit means the attribute must be declared on the class itself.
                    if (mb.GetType().GetCustomAttributes(typeof(LogicEngineClass),false).Length==0)
                        continue;
                    
					foreach(PropertyInfo pi in mb.GetType().GetProperties()) {
                        if (!compatibleProperty(pi))
                            continue;
						// Type.ToString gives the namespace-qualified name, so an entry looks like
						// "Ns.Door.IsOpen", which is later split at its last dot.
						r.Add(mb.GetType().ToString()+"."+pi.Name);
					}
				}
		
				propsName=r.ToArray();
			}
			return propsName;
		}
		
		return null;
	}
	
	bool compatibleProperty(PropertyInfo property) {
		System.Type t=property.PropertyType;
		// Both conditions are needed: the property type must map to a block type, and the property
		// must carry LogicEngineProperty.
		if (LEBProperty.getPropertyType(t)!=null) {
            object[] l=property.GetCustomAttributes(false);
            bool foundProperty=false;
            foreach (object att in l) {
                if (att as LogicEngineProperty!=null)
                    foundProperty=true;
            }            
            return foundProperty;
		}
		return false;
	}
	
	PropertyInfo getPropertyInfo() {
		string propName=getPropertyString("PropertyName");
		
		if (propName==string.Empty)
			return null;
		
		string baseName=string.Empty;
		string[] breakdown=propName.Split(new char[]{'.'});		
		// Rejoins every part except the last, so "Ns.Door.IsOpen" gives "Ns.Door" and the property
		// name "IsOpen". A name with no dot gives an empty type name.
		for (int i=0;i<breakdown.Length-1;i++) {
			if (i>0)
				baseName+=".";
			
			baseName+=breakdown[i];
		}
		
		// Given a name without an assembly, Type.GetType searches only the calling assembly and
		// mscorlib, and returns null when the type is not found.
		System.Type baseType=System.Type.GetType(baseName);
		//trovato un problema, se il gameobject non ha la classe che si cerca si ottiene null dopo questa operazione
		if (baseType==null)
			return null;
		
		return baseType.GetProperty(breakdown[breakdown.Length-1]);
	}
	
	Component getComponent() {
		string propName=getPropertyString("PropertyName");

		if (propName==string.Empty)
			return null;
		
		string baseName=string.Empty;
		string[] breakdown=propName.Split(new char[]{'.'});		
		for (int i=0;i<breakdown.Length-1;i++) {
			if (i>0)
				baseName+=".";
			
			baseName+=breakdown[i];
		}
		// Uses the same split as getPropertyInfo, then looks the component up by that type on the
		// engine's GameObject.
		return parentGraph.myEngine.GetComponent(System.Type.GetType(baseName));
	}
		
	public override bool compatibleReturnValue (LEBlockPropertyType returnType) {
		PropertyInfo p=getPropertyInfo();
		if (p==null) {
			Debug.LogError("Property not found: "+getPropertyString("PropertyName"));
			return false;
		}
		
		Component cmp=getComponent();
		if (cmp==null) {
			Debug.LogError("component not found on object: "+parentGraph.myEngine.name);
			return false;
		}
		
		// Only an exact match between the mapped block type and the requested type counts.
		System.Nullable<LEBlockPropertyType> pt=LEBProperty.getPropertyType(p.PropertyType);
		
		if (pt!=null && pt==returnType)
			return true;
		else
			return false;
	}
	
	protected override object _getValue (LEBlockPropertyType returnType) {
		PropertyInfo p=getPropertyInfo();
		if (p==null) {
			Debug.LogError("Property not found: "+getPropertyString("PropertyName"));
			return null;
		}

		Component cmp=getComponent();
		if (cmp==null) {
			Debug.LogError("component not found on object: "+parentGraph.myEngine.name);
			return null;
		}
		
		// The null index argument reads a non-indexed property on the component instance that was
		// found.
		return p.GetValue(cmp,null);
		
	}
	
	public override string getInfo () {
		// GetExtension returns the text from the last dot, so "Ns.Door.IsOpen" is shown as
		// "Property: .IsOpen".
		return "Property: "+System.IO.Path.GetExtension(getPropertyString("PropertyName"));
	}
}
