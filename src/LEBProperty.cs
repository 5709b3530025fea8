/*
 * Holds one editable value for a block, with a separate field for each kind of value; propertyType
 * chooses which field getValue reads and setValue(object) writes. A property can be linked to an
 * LEVariable. linkVariable and unlinkVariable keep the variable's connectedProperties list in step
 * with _linkedVariable, and getValue returns the variable's value whenever the variable reports it
 * is compatible. Custom ISerializable code stores each field under a fixed key.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using System.Runtime.Serialization;

[Serializable]
public class LEBProperty : ISerializable
{
    // property data
    public string name;
    public LEBlockPropertyType propertyType;
    public bool canChangeType;
    public bool canLinkVaraible = true;
    public float floatValue;
    public string stringValue = string.Empty;
    public bool boolValue;
    public int intValue;
    /// <summary>
    /// Created up front so setValue(Vector3) can call Set without a null check. It is a class, so
    /// it is shared by reference wherever it is assigned.
    /// </summary>
    public SerializableVector3 vector3Value = new SerializableVector3();
    public string gameUnitFilter = string.Empty;
    public LEVariable _linkedVariable;

    // standard constructor
    public LEBProperty(string name)
    {
        this.name = name;
    }

    // deserialisation constructor
    public LEBProperty(SerializationInfo info, StreamingContext ctxt)
    {
        // Keys read inside try/catch are optional: when one is absent, name stays null and the
        // others take the values set in the catch blocks.
        try {
            name = (string)info.GetValue("name", typeof(string));
        }
        catch { }
        try {
            canChangeType = (bool)info.GetValue("canChangeType", typeof(bool));
        }
        catch {
            canChangeType = false;
        }
        try {
            canLinkVaraible = (bool)info.GetValue("canLinkVaraible", typeof(bool));
        }
        catch {
            canLinkVaraible = true;
        }
        // These keys have no fallback, so a stream lacking any of them makes GetValue throw
        // SerializationException out of the constructor.
        propertyType =      (LEBlockPropertyType)info.GetValue("propertyType", typeof(LEBlockPropertyType));
        floatValue =        (float)info.GetValue("floatValue", typeof(float));
        stringValue =       (string)info.GetValue("stringValue", typeof(string));
        boolValue =         (bool)info.GetValue("boolValue", typeof(bool));
        intValue =          (int)info.GetValue("intValue", typeof(int));
        vector3Value =      (SerializableVector3)info.GetValue("vector3Value", typeof(SerializableVector3));
        try {
            gameUnitFilter =    (string)info.GetValue("gameUnitFilter", typeof(string));
        }
        catch {
            gameUnitFilter = string.Empty;
        }
        try {
            _linkedVariable = (LEVariable)info.GetValue("_linkedVariable", typeof(LEVariable));
        } 
        catch {
            _linkedVariable = null;
        }
    }

    public LEVariable linkedVariable {
        get {
            return _linkedVariable;
        }
        set {
        }
    }

    //[ create a simple clone ]
    public LEBProperty clone() {
        // Copies the value fields but not _linkedVariable, so the clone starts unlinked. The clone
        // and the original share one SerializableVector3, so Set on either changes both.
        return new LEBProperty(name) {
            propertyType = propertyType,
            canChangeType = canChangeType,
            canLinkVaraible = canLinkVaraible,
            floatValue = floatValue,
            stringValue = stringValue,
            boolValue = boolValue,
            intValue = intValue,
            vector3Value = vector3Value,
            gameUnitFilter = gameUnitFilter
        };
    }
    
    //[ if value is linked to some variable, break the connection ]
    public void unlinkVariable()
    {
        // Removes this property from the variable's list before dropping the reference, because
        // the variable can't be reached afterwards. When already unlinked, this call only leaves
        // the field null.
        if (_linkedVariable != null)
            _linkedVariable.connectedProperties.Remove(this);
        _linkedVariable = null;
    }
    
    //[ connect value to a variable ]
    public void linkVariable(LEVariable variable)
    {
        _linkedVariable = variable;
        // The Contains check keeps the property from appearing twice when it is linked to the same
        // variable again.
        if(!variable.connectedProperties.Contains(this))
            variable.connectedProperties.Add(this);
    }
    
    //[ Serialize property ]
    public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
    {
        info.AddValue("name",           name);
        info.AddValue("propertyType",   propertyType);
        info.AddValue("canChangeType",  canChangeType);
        info.AddValue("canLinkVaraible",canLinkVaraible);
        info.AddValue("floatValue",     floatValue);
        info.AddValue("stringValue",    stringValue);
        info.AddValue("boolValue",      boolValue);
        info.AddValue("intValue",       intValue);
        info.AddValue("vector3Value",   vector3Value);
        info.AddValue("gameUnitFilter", gameUnitFilter);
        // These key names must match exactly the ones read in the deserialization constructor.
        info.AddValue("_linkedVariable",_linkedVariable);
    }

    //[ copy values from the p variable ]
    public void readFrom(LEBProperty p)
    {
        //[ copy the fields ]
        FieldInfo[] fields = typeof(LEBProperty).GetFields();
        // Copies every public field by reference through reflection, so vector3Value and
        // _linkedVariable end up shared with p. No variable's connectedProperties list is updated.
        foreach (FieldInfo field in fields)
        {
            System.Object value = field.GetValue(p);
            field.SetValue(this, value);
        }

        //[ copy the properties ]
        PropertyInfo[] propertiesx = typeof(LEBProperty).GetProperties();
        foreach (PropertyInfo prop in propertiesx)
        {
            System.Object value = prop.GetValue(p, null);
            prop.SetValue(this, value, null);
        }
    }

    //[ returns the property type matching the given C# type ]
    public static LEBlockPropertyType? getPropertyType(Type t)
    {
        // Matches exact types only, so a subclass of GameUnit, a SerializableVector3 or a double
        // returns null.
        if (t == typeof(bool))              return LEBlockPropertyType.PTBool;
        if (t == typeof(string))            return LEBlockPropertyType.PTString;
        if (t == typeof(int))               return LEBlockPropertyType.PTInt;
        if (t == typeof(float))             return LEBlockPropertyType.PTFloat;
        if (t == typeof(Vector3))           return LEBlockPropertyType.PTVector3;
        if (t == typeof(GameUnit))          return LEBlockPropertyType.PTGameUnit;
        return null;
    }
     
    //[ return the value's C# type ]
    public static Type getPropertyType(LEBlockPropertyType t)
    {
        switch (t)
        {
            case (LEBlockPropertyType.PTBool):          return typeof(bool);
            case (LEBlockPropertyType.PTString):        return typeof(string);
            case (LEBlockPropertyType.PTInt):           return typeof(int);
            case (LEBlockPropertyType.PTFloat):         return typeof(float);
            case (LEBlockPropertyType.PTVector3):       return typeof(Vector3);
            case (LEBlockPropertyType.PTGameUnit):      return typeof(GameUnit);
            // PTMethod, PTCatalog and any other value have no C# type here and return null.
            default:                                    return null;
        }
    }
    
    //[ determine if the linked variable is compatible with this property ]
    public bool isLinkedVariableCompatible()
    {
        if (linkedVariable == null) return true;
        return linkedVariable.compatibleReturnValue(propertyType);
    }

    //[ get the block value, using the variable values, if the variable type is compatible ]
    public System.Object getValue()
    {
        // An incompatible link is ignored rather than reported, and the local field for
        // propertyType is returned instead.
        if (linkedVariable != null && isLinkedVariableCompatible())
        {
            return linkedVariable.getValue(this.propertyType);
        }
        else
        {
            switch (propertyType)
            {
                // Values come back boxed, so callers unboxing them must use the exact type: a
                // PTInt value holds an int and can't be unboxed as float.
                case (LEBlockPropertyType.PTBool):          return boolValue;
                case (LEBlockPropertyType.PTString):        return stringValue;
                case (LEBlockPropertyType.PTMethod):        return stringValue;
                case (LEBlockPropertyType.PTInt):           return intValue;
                case (LEBlockPropertyType.PTFloat):         return floatValue;
                case (LEBlockPropertyType.PTVector3):       return vector3Value.ToVector3();
                // For game units and catalog entries, stringValue holds a key that SceneManager or
                // CatalogManager looks up at read time.
                case (LEBlockPropertyType.PTGameUnit):      return SceneManager.Self.getRpgUnit(stringValue);
                case (LEBlockPropertyType.PTCatalog):       return CatalogManager.Self[stringValue];
                default:                                    return null;
            }
        }
    }
    
    //[ set the property value ]
    public void setValue(System.Object val)
    {
        // Retypes the property from the runtime type of val: setValue((object)2.5f) makes it
        // PTFloat and stores 2.5 in floatValue. A null val throws NullReferenceException at
        // GetType, and a type with no mapping throws InvalidOperationException from Value.
        propertyType = getPropertyType(val.GetType()).Value;
        switch (propertyType)
        {
            case (LEBlockPropertyType.PTBool):          boolValue = (bool)val;                                      break;
            case (LEBlockPropertyType.PTString):        stringValue = (string)val;                                  break;
            case (LEBlockPropertyType.PTMethod):        stringValue = (string)val;                                  break;
            case (LEBlockPropertyType.PTInt):           intValue = (int)val;                                        break;
            case (LEBlockPropertyType.PTFloat):         floatValue = (float)val;                                    break;
            case (LEBlockPropertyType.PTVector3):       vector3Value.Set((Vector3)val);                             break;
            // A game unit is stored by its gameUnitLogicID, the same key getValue later resolves
            // through SceneManager.
            case (LEBlockPropertyType.PTGameUnit):      stringValue = ((GameUnit)val).gameUnitLogicID;              break;
            case (LEBlockPropertyType.PTCatalog):       stringValue = (string)val;                                  break;
        }
    }
    
    //[ shortcut methods ]
    public void setValue(float val) { floatValue = val; }
    /// <summary>
    /// These overloads set only their field and leave propertyType unchanged, so getValue returns
    /// the new value only if propertyType already selects that field.
    /// </summary>
    public void setValue(string val) { stringValue = val; }
    public void setValue(bool val) { boolValue = val; }
    public void setValue(int val) { intValue = val; }
    public void setValue(Vector3 val) { vector3Value.Set(val); }
    public void setGameUnitFilter(string filter) { gameUnitFilter = filter; }
}
