using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serialized by key name; the keys written in GetObjectData must match the ones read back in the
/// deserialization constructor.
/// </summary>
[Serializable]
public class LEBlock : LEIPropertiesContainer
{
    public bool triggerCatcher;
    public bool collisionCatcher;
    public bool messageCatcher;
    public LEState parentState;
    public Dictionary<string, LEBProperty> properties;
    public Dictionary<string, LESocket> sockets;
    
    /// <summary>
    /// Deserialization path: setup() and init() are not run here, so the dictionaries come only
    /// from the stored data.
    /// </summary>
    protected LEBlock(SerializationInfo info, StreamingContext context)
	{
        triggerCatcher = (Boolean) info.GetValue("triggerCatcher", typeof(Boolean));
        collisionCatcher = (Boolean) info.GetValue("collisionCatcher", typeof(Boolean));
        messageCatcher = (Boolean) info.GetValue("messageCatcher", typeof(Boolean));
        parentState = (LEState) info.GetValue("parentState", typeof(LEState));
        properties = (Dictionary<string, LEBProperty>) info.GetValue("properties", typeof(Dictionary<string, LEBProperty>));
        sockets = (Dictionary<string, LESocket>) info.GetValue("sockets", typeof(Dictionary<string, LESocket>));
	}
	
    /// <summary>
    /// Dictionaries are created before setup() so that overrides can call addProperty and
    /// addSocket; setup runs before init.
    /// </summary>
    public LEBlock()
	{
        properties = new Dictionary<string, LEBProperty>();
        sockets = new Dictionary<string, LESocket>();
        setup();
        init();
    }
    
    public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
	{
        info.AddValue("triggerCatcher", triggerCatcher);
        info.AddValue("collisionCatcher", collisionCatcher);
        info.AddValue("messageCatcher", messageCatcher);
        info.AddValue("parentState", parentState);
        info.AddValue("properties", properties);
        info.AddValue("sockets", sockets);
	}

    /// <summary>
    /// Counts by prefix, so a name like "Out" also counts "Out1", "Out10" and any other key that
    /// starts with "Out".
    /// </summary>
    public int countExistingSockets(string socketName)
    {
        int n = 0;
        foreach(KeyValuePair<string, LESocket> entry in sockets)
        {
            if(entry.Key.StartsWith(socketName)) { n++; }
        }
        return n;
    }
    
    public int countExistingProperties(string socketName)
    {
        int n = 0;
        foreach (KeyValuePair<string, LEBProperty> entry in properties)
        {
            if (entry.Key.StartsWith(socketName)) { n++; }
        }
        return n;
    }

    /// <summary>
    /// Keeps the numbered sockets socketName1..socketNameN in step with the int property
    /// countProperty, which must exist. With Count=2 and three sockets, socket 3 is disconnected
    /// and removed; with Count=4, sockets 3 and 4 are added.
    /// </summary>
    public void refreshSockets(string socketName, string countProperty = "Count")
    {
        int countX = getPropertyInt(countProperty);
        int countY = countExistingSockets(socketName);

        //[[ NEED TO REMOVE SOCKETS ]]
        if (countX < countY)
        {
            // Sockets are collected first and removed afterwards, because a dictionary cannot be
            // changed while it is being enumerated.
            List<LESocket> toRemove = new List<LESocket>();
            for (int i = countX + 1; i <= countY; i++)
            {
                if (sockets.ContainsKey(socketName + i))
                {
                    toRemove.Add(sockets[socketName + i]);
                }
            }
            foreach (LESocket rsk in toRemove)
            {
                // Disconnect before removing, so that connectors on the other side do not keep a
                // reference to a socket that no longer exists.
                rsk.disconnect();
                sockets.Remove(rsk.name);
            }
        }
        //[[ NEED TO ADD SOCKETS ]]
        else
        {
            // Added sockets are always Multiple with the default Out mode and a null value type.
            for (int i = countY + 1; i <= countX; i++)
            {
                addSocket(socketName + i, LESocketType.Multiple);
            }
        }
    }

    /// <summary>
    /// Same count sync as refreshSockets, for numbered properties. Surviving properties keep their
    /// values and links; only the surplus ones are unlinked.
    /// </summary>
    public void refreshProperties(string propertyName, string countProperty = "Count", LEBlockPropertyType propertyType = LEBlockPropertyType.PTString)
    {
        int countX = getPropertyInt(countProperty);
        int countY = countExistingProperties(propertyName);

        //[[ NEED TO REMOVE PROPERTIES ]]
        if (countX < countY)
        {
            List<LEBProperty> toRemove = new List<LEBProperty>();
            for (int i = countX+1; i <= countY; i++)
            {
                if (properties.ContainsKey(propertyName + i))
                {
                    toRemove.Add(properties[propertyName + i]);
                }
            }
            foreach (LEBProperty rpr in toRemove)
            {
                // Unlinking removes the property from the variable's connectedProperties before it
                // is dropped.
                rpr.unlinkVariable();
                properties.Remove(rpr.name);
            }
        }
        //[[ NEED TO ADD PROPERTIES ]]
        else
        {
            for (int i = countY+1; i <= countX; i++)
            {
                addProperty(propertyName + i, propertyType);
            }
        }
    }
    /// <summary>
    /// Removes every numbered property and recreates it from 1 to Count, so all values and variable
    /// links are lost, even for indices that are kept.
    /// </summary>
    public void forceRefreshProperties(string propertyName, string countProperty = "Count", LEBlockPropertyType propertyType = LEBlockPropertyType.PTString)
    {
        int countX = getPropertyInt(countProperty);
        int countY = countExistingProperties(propertyName);
        
        List<LEBProperty> toRemove = new List<LEBProperty>();
        for (int i = 1; i <= countY; i++)
        {
            if (properties.ContainsKey(propertyName + i))
            {
                toRemove.Add(properties[propertyName + i]);
            }
        }
        foreach (LEBProperty rpr in toRemove)
        {
            rpr.unlinkVariable();
            properties.Remove(rpr.name);
        }
        
        for (int i = 1; i <= countX; i++)
        {
            addProperty(propertyName + i, propertyType);
        }
    }
    
    /// <summary>
    /// Brings a stored block up to date with its current type definition by building a fresh
    /// instance of the runtime type through its parameterless constructor. Existing entries of the
    /// same type keep their values; missing ones are added as clones.
    /// </summary>
    public void refreshBlock()
    {
        LEBlock block = (LEBlock)Activator.CreateInstance(this.GetType());
        foreach (KeyValuePair<string, LEBProperty> entry in block.properties)
        {
            if (properties.ContainsKey(entry.Key))
            {
                if (properties[entry.Key].propertyType != entry.Value.propertyType)
                {
                    properties[entry.Key].unlinkVariable();
                    // A clone is used so the two blocks do not share the property object; the
                    // clone carries no variable link.
                    properties[entry.Key] = entry.Value.clone();
                }
            }
            else
            {
                properties[entry.Key] = entry.Value.clone();
            }
        }
        foreach (KeyValuePair<string, LESocket> entry in block.sockets)
        {
            if (sockets.ContainsKey(entry.Key))
            {
                // If a socket's type, mode or value type has changed, its connections are dropped
                // and the socket is replaced.
                if(sockets[entry.Key].type != entry.Value.type || sockets[entry.Key].mode != entry.Value.mode || sockets[entry.Key].valueType != entry.Value.valueType)
                {
                    sockets[entry.Key].disconnect();
                    addSocket(entry.Value.name, entry.Value.type, entry.Value.valueType, entry.Value.mode);
                }
            }
            else
            {
                addSocket(entry.Value.name, entry.Value.type, entry.Value.valueType, entry.Value.mode);
            }
        }
    }

    /// <summary>
    /// A socket with the same name replaces the old one without disconnecting it.
    /// </summary>
    public void addSocket(string name, LESocketType _type, Type valueType = null, LESocketMode mode = LESocketMode.Out)
    {
        LESocket sk = new LESocket();
        sk.name = name;
        sk.type = _type;
        sk.mode = mode;
        sk.valueType = valueType;
        sk.parentBlock = this;
        // parentState is copied at the time the socket is created; a later change to parentState
        // is not reflected here.
        sk.parentElement = this.parentState;
        sockets[name] = sk;
    }
    
    public void addProperty(string name, LEBlockPropertyType propertyType, float defaultValue)
    {
        // Defaults are set after creation. These overloads do not change propertyType; only
        // setValue(object) does.
        _addProperty(name, propertyType);
        properties[name].setValue(defaultValue);
    }
    public void addProperty(string name, LEBlockPropertyType propertyType, string defaultValue)
    {
        _addProperty(name, propertyType);
        properties[name].setValue(defaultValue);
    }
    public void addProperty(string name, LEBlockPropertyType propertyType, int defaultValue)
	{
		_addProperty(name, propertyType);
        properties[name].setValue(defaultValue);
	}
    public void addProperty(string name, LEBlockPropertyType propertyType, bool defaultValue)
	{
		_addProperty(name, propertyType);
        properties[name].setValue(defaultValue);
	}
    public void addProperty(string name, LEBlockPropertyType propertyType, SerializableVector3 defaultValue)
	{
		_addProperty(name, propertyType);
        // Stored as a Vector3 value, which is copied into the property's own SerializableVector3.
        properties[name].setValue(defaultValue.ToVector3());
	}
    public void addPropertyGameUnit(string name, string filter)
    {
        _addProperty(name, LEBlockPropertyType.PTGameUnit);
        properties[name].setGameUnitFilter(filter);
    }
    public void addProperty(string name, LEBlockPropertyType propertyType)
	{
		_addProperty(name, propertyType);
	}
    /// <summary>
    /// An existing property with the same name is replaced without being unlinked from its
    /// variable.
    /// </summary>
    public void _addProperty(string name, LEBlockPropertyType propertyType)
	{
	    LEBProperty property = new LEBProperty(name);
        property.propertyType = propertyType;
        properties[name] = property;
	}
    public float getPropertyFloat(string name)
	{
		// These getters use direct casts, so a missing name or a value of another type throws.
		// Only getPropertyBool tolerates a missing name.
		return (float)properties[name].getValue();
	}
	public string getPropertyString(string name)
	{
		return (string)properties[name].getValue();
	}
	public string getPropertyMethod(string name)
	{
		return (string)properties[name].getValue();
	}
	public string getPropertyCatalog(string name)
	{
		return (string)properties[name].getValue();
	}
	public bool getPropertyBool(string name)
	{
        // A missing property reads as false instead of throwing.
        if (!properties.ContainsKey(name)) return false;
		return (bool)properties[name].getValue();
	}
	public int getPropertyInt(string name)
	{
		return (int)properties[name].getValue();
	}
	public Vector3 getPropertyVector3(string name)
	{
		return (Vector3)properties[name].getValue();
	}
    public GameUnit getPropertyGameUnit(string name)
    {
        return (GameUnit)properties[name].getValue();
    }
    
    //[ retrieve the value of one of the given properties ]
    public object getPropertyValue(string k)
    {
        return properties[k].getValue();
    }
    
    //[ options for properties on the UI, if any ]
    public virtual string[] getPropertyOptions(string name)
	{
        return null;
	}
		
		
    //[ used to propagate the value to other nodes ]
    public virtual void propagate(string socketName = "Propagate", bool deactivate = false, object value = null)
    {
        LESocket s;
        if(!sockets.TryGetValue(socketName, out s))
        {
            Debug.LogError("Could not fine socket: "+socketName);
            return;
        }
        // Exits early when the socket is missing, so deactivate is never reached in that case.
        s.propagate(value);
        if(deactivate)
        {
            // Deactivation happens after the value is sent, so downstream blocks get the value
            // before this state deactivates.
            parentState.deactivate();
        }
    }
    
    //[ used for quick description of the block ]
    public virtual string stringInfo()
    {
        return "generic";
    }
    public virtual string getName()
    {
        return "generic";
    }
    public virtual string getDescription()
    {
        return "generic description of this block";
    }

    //[ first method called, create the base properties ]
    public virtual void setup()
	{
		
	}
	
	//[ second method called, is called to reset the block data or after destruction of the element ]
	public virtual void init()
	{
		
	}
	
	//[ used to reset the block ]
	public virtual void reset(bool reinitialize)
	{
		
	}
	
    //[ triggered when the block gets activated ]
	public virtual bool onActivate()
	{
		return false;
	}

    //[ triggered when block gets deactivated ]
	public virtual void onDeactivate()
	{
		
	}
    
    //[ triggered when a property is changed externally ]
    public virtual void onPropertyValueChange(string name)
    {
        
    }
    
    //[ triggered when an external value is put to an input ]
	public virtual void onInputSocket(string name, object value)
	{
	    
	}
	
	//[ triggered when the block gets a message ]
	public virtual void onMessageReceived(MDMessage message)
	{
	    
	}
	
	//[ triggered when a game unit enters the block (if block.triggerCatcher == true and the block is 
	//    added on a LEState AND the state is active AND the element is placed on a trigger) ]
	public virtual void onTriggerEnter()
    {
        
    }
	
	//[ triggered when a game unit exits the block (if block.triggerCatcher == true and the block is 
	//    added on a LEState AND the state is active AND the element is placed on a trigger) ]
	public virtual void onTriggerExit()
    {
        
    }
    
    //[ triggered when block is in trigger ]
    public virtual void onTriggerStay()
    {
        
    }

	//[ triggered when this element collides with something (if block.collisionCatcher == true 
	//    AND the state is active AND element is rigidbody and is placed on some gameUnit) ]
	public virtual void onCollisionEnter()
    {
        
    }
	
	//[ triggered when this element stops colliding with something (if block.collisionCatcher == true 
	//    AND the state is active AND element is rigidbody and is placed on some gameUnit) ]
	public virtual void onCollisionExit()
    {
        
    }
    
    //[ triggered while this element is collding with something (if block.collisionCatcher == true 
	//    AND the state is active AND element is rigidbody and is placed on some gameUnit) ]
	public virtual void onCollisionStay()
    {
        
    }
}
