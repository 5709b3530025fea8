/*
 * Abstract base for graph variables. Each one has a property dictionary keyed by name with typed
 * getters, a list of the block properties linked to it, and a value type. Subclasses decide which
 * property types they can return and how. getValue checks compatibility first and throws
 * IncompatibleType when it fails.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public abstract class LEVariable : LEGraphElement, LEIPropertiesContainer {
	public Dictionary<string, LEBProperty> properties = new Dictionary<string, LEBProperty>();
	public List<LEBProperty> connectedProperties = new List<LEBProperty>();
	public Type valueType;

	protected LEVariable() { }

	/// <summary>
	/// Called after construction to set the name and mark the variable inactive. The constructor
	/// itself does nothing.
	/// </summary>
	public void setup(string variableName) {
		active = false;
		name = variableName;
	}

	public void addPropertyGameUnit(string name, string filter) {
		_addProperty(name, LEBlockPropertyType.PTGameUnit);
		// The filter is applied to the entry that _addProperty has just stored.
		properties[name].setGameUnitFilter(filter);
	}
	
	public void addProperty (string name, LEBlockPropertyType propertyType) {
		_addProperty(name, propertyType);
	}

	public void _addProperty (string name, LEBlockPropertyType propertyType) {
		LEBProperty property = new LEBProperty(name);
		property.propertyType = propertyType;
		// Adding an existing name replaces the earlier property instead of throwing.
		properties[name] = property;
	}

	public float getPropertyFloat(string name) {
		// Each getter indexes the dictionary and casts the value. An unknown name throws
		// KeyNotFoundException, and a stored value of another type throws InvalidCastException; a
		// boxed int read as float fails, for example.
		return (float) properties[name].getValue();
	}

	public string getPropertyString(string name) {
		return (string) properties[name].getValue();
	}

	public string getPropertyMethod(string name) {
		return (string) properties[name].getValue();
	}

	public string getPropertyCatalog(string name) {
		return (string) properties[name].getValue();
	}

	public bool getPropertyBool(string name) {
		return (bool) properties[name].getValue();
	}

	public int getPropertyInt(string name) {
		return (int) properties[name].getValue();
	}

	public Vector3 getPropertyVector3(string name) {
		return (Vector3) properties[name].getValue();
	}
	
	public GameUnit getPropertyGameUnit(string name) {
		return (GameUnit) properties[name].getValue();
	}

	public object getPropertyValue(string k) {
		return (object) properties[k].getValue();
	}

	public string getDescription() {
		return String.Empty;
	}

	public object getValue(LEBlockPropertyType returnType) {
		// Example: a subclass whose compatibleReturnValue accepts only PTFloat throws
		// IncompatibleType when asked for PTString, and its _getValue is never called.
		if (!compatibleReturnValue(returnType))
			throw new IncompatibleType();
		else
			return _getValue(returnType);
	}
	
	public class IncompatibleType : Exception {
		public IncompatibleType() : base() {
		}
	}

	public abstract string getInfo();
	public abstract bool compatibleReturnValue (LEBlockPropertyType returnType);
	protected abstract object _getValue(LEBlockPropertyType returnType);
	
	/// <summary>
	/// Empty hooks for subclasses. A null options list means the property offers no fixed choices.
	/// </summary>
	public virtual void onPropertyValueChange(string name) {}
	public virtual string[] getPropertyOptions(string name) { return null; }
}
