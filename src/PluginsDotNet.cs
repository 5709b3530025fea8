/*
 * Captures scene objects and their inventories as records that BinaryFormatter can serialize, and
 * rebuilds objects from those records later. SavedataProperties is a string-keyed bag of typed
 * SavedataProperty values. It is handed to the saved object through the "OnSaveScene" message and
 * back through "OnLoadScene". GameUnitEditorSavedata and GamePrefabEditorSavedata store a unit or
 * prefab's position, rotation, identity and properties, and their instantiate methods recreate the
 * object through SceneManager.Self. InventorySavedata stores each named slot container as logic
 * ids, unit names and optional full unit snapshots, and its fill pass restores them into a live
 * inventory. Every record writes named entries in GetObjectData and reads them back in a matching
 * serialization constructor, with try/catch around entries that some records lack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Debug = UnityEngine.Debug;


/// <summary>
/// One typed value: propertyType selects which value field is meaningful, and only that field is
/// written by GetObjectData.
/// </summary>
[System.Serializable]
public class SavedataProperty:ISerializable
{
    public SavedataPropertyType propertyType;
    public float floatValue;
    public string stringValue;
    public bool boolValue;
    public int intValue;
    /// <summary>
    /// Created here so that read and the Vector3 setters and getters can call Set on it without a
    /// null check.
    /// </summary>
    public SerializableVector3 vector3Value = new SerializableVector3();
    public byte[] byteData;

    public SavedataProperty(){}

    /// <summary>
    /// Reads the type first, then only the matching entry, so the other value fields keep their
    /// defaults. A type value that none of the cases list reads nothing further.
    /// </summary>
    public SavedataProperty(SerializationInfo info, StreamingContext context)
    {
        propertyType = (SavedataPropertyType)info.GetInt32("propertyType");
        switch(propertyType)
        {
        case SavedataPropertyType.Bool:                 boolValue = info.GetBoolean("boolValue");                   break;
        case SavedataPropertyType.ByteData:             byteData = (byte[])info.GetValue("byteData",typeof(byte[]));break;
        case SavedataPropertyType.Float:                floatValue = info.GetSingle("floatValue");                  break;
        case SavedataPropertyType.Int:                  intValue = info.GetInt32("intValue");                       break;
        case SavedataPropertyType.String:               stringValue = info.GetString("stringValue");                break;
        case SavedataPropertyType.Vector3:              vector3Value = (SerializableVector3)info.GetValue("vector3Value",typeof(SerializableVector3));break;
        }
    }

    /// <summary>
    /// The entry names must match the ones the deserialization constructor reads, or loading that
    /// type throws.
    /// </summary>
    public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("propertyType",(int)propertyType);
        switch(propertyType)
        {
        case SavedataPropertyType.Bool:         info.AddValue("boolValue",boolValue);       break;
        case SavedataPropertyType.ByteData:     info.AddValue("byteData",byteData);         break;
        case SavedataPropertyType.Float:        info.AddValue("floatValue",floatValue);     break;
        case SavedataPropertyType.Int:          info.AddValue("intValue",intValue);         break;
        case SavedataPropertyType.String:       info.AddValue("stringValue",stringValue);   break;
        case SavedataPropertyType.Vector3:      info.AddValue("vector3Value",vector3Value); break;
        }
    }

    /// <summary>
    /// Copies every field from the other property whatever its type, so none of this property's
    /// previous values survive.
    /// </summary>
    public void read(SavedataProperty property)
    {
        propertyType  = property.propertyType;
        floatValue    = property.floatValue;
        stringValue   = property.stringValue;
        boolValue     = property.boolValue;
        intValue      = property.intValue;
        // Copies the components into this property's own vector instead of sharing the source's
        // instance, so later edits to either side stay independent.
        vector3Value.Set(property.vector3Value.ToVector3());
        // byteData gets a fresh array so the two properties never share a buffer; a null source
        // leaves this one null.
        byteData = null;
        if (property.byteData != null)
        {
            byteData = new byte[property.byteData.Length];
            property.byteData.CopyTo(byteData,0);
        }
    }
}

/// <summary>
/// Serializable snapshot of an Inventory: one Container record per named slot container, restored
/// by fill.
/// </summary>
[Serializable]
public class InventorySavedata
{
    [Serializable]
    public class Container : ISerializable
    {
        public string name;
        /// <summary>
        /// Logic id per slot, null for a slot that was empty.
        /// </summary>
        public string[] slotsId;
        /// <summary>
        /// Unit name per slot, used to create a fresh unit when no snapshot or scene unit is used.
        /// </summary>
        public string[] slotsGameUnitIds;
        /// <summary>
        /// Full unit snapshot per slot; entries stay null unless the record was made with
        /// saveGameUnits true.
        /// </summary>
        public GameUnitEditorSavedata[] slotsGameUnits;				

        /// <summary>
        /// Empty slots leave null in all three arrays, which fill treats as nothing to restore.
        /// Nested snapshots are made with saveGameUnitsInInventory false, so their own inventories
        /// store ids only, one level deep.
        /// </summary>
        public Container(string _name,InventorySlotContainer container,bool saveGameUnits)
        {
            name = _name;
            slotsId = new string[container.slots.Length];
            slotsGameUnitIds = new string[container.slots.Length];
            slotsGameUnits = new GameUnitEditorSavedata[container.slots.Length];
            for(int i=0;i<container.slots.Length;i++)
            if (container.slots[i] != null)
            {
                slotsId[i] = container.slots[i].gameUnitLogicID;
                slotsGameUnitIds[i] = container.slots[i].gameUnitName;		
                if (saveGameUnits)
                {
                    slotsGameUnits[i] = new GameUnitEditorSavedata(container.slots[i],false);
                }
            }
        }

        /// <summary>
        /// Accepts records that lack newer entries: slotsId falls back to an entry named "slots", a
        /// missing slotsGameUnitIds becomes an all-null array and missing snapshots become null. If
        /// neither slots entry exists, the second GetValue throws out of the constructor.
        /// </summary>
        public Container(SerializationInfo info, StreamingContext context)
        {
            name = info.GetString("name");
            try
            {
                slotsId = (string[])info.GetValue("slotsId",typeof(string[]));
            }
            catch
            {
                slotsId = (string[])info.GetValue("slots",typeof(string[]));
            }
            try
            {
                slotsGameUnitIds = (string[])info.GetValue("slotsGameUnitIds",typeof(string[]));						
            }
            catch
            {
                // Same length as slotsId, so index i stays valid in fill for every saved slot.
                slotsGameUnitIds = new string[slotsId.Length];
            }
            try
            {
                slotsGameUnits = (GameUnitEditorSavedata[])info.GetValue("slotsGameUnits",typeof(GameUnitEditorSavedata[]));
            }
            catch
            {
                slotsGameUnits = null;
            }
        }
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("name",name);
            info.AddValue("slotsId",slotsId);
            info.AddValue("slotsGameUnitIds",slotsGameUnitIds);
            info.AddValue("slotsGameUnits",slotsGameUnits);
        }

        /// <summary>
        /// Restores units only into live slots that are empty. Each slot prefers its saved
        /// snapshot. Without one, it looks the unit up in the scene by its logic id, with the
        /// prefix if one is given. It creates a new unit from the saved unit name when the lookup
        /// finds nothing or useSceneObjects is false.
        /// </summary>
        public void fill(InventorySlotContainer container,string prefix=null,bool useSceneObjects=true,OnSavedGameUnitLoadFail onSavedGameUnitLoadFail = null)
        {
            for(int i=0;i<container.slots.Length;i++)
            {
                // The live container has more slots than were saved, so the rest are skipped after
                // logging. Example: 10 live slots and 8 saved ids stop the loop at i = 8.
                if (i >= slotsId.Length)
                {
                    UnityEngine.Debug.LogError("InventoryContainers size mismatch");
                    break;
                }
                // An occupied live slot is never overwritten.
                if (container.slots[i] != null) continue;
                if (string.IsNullOrEmpty(slotsId[i])) continue; // empty slot - dont force use scene objects
                string tempId = slotsId[i];
                // Example: prefix "chest1" and saved id "sword" look up "chest1.sword" in the
                // scene.
                if (prefix != null) tempId = prefix + "." + tempId;
                GameUnit gu = null;
                if (slotsGameUnits != null && slotsGameUnits[i] != null)
                {
                    if (slotsGameUnits[i] != null)
                    {
                        // Recreates the unit from its own snapshot using the default arguments of
                        // instantiate, so the unit gets a free logic id.
                        gu = slotsGameUnits[i].instantiate();
                        if (gu == null)
                        {
                            // The callback may supply a replacement unit for this slot; if it
                            // returns null, the slot stays empty.
                            if (onSavedGameUnitLoadFail != null)
                            {
                                gu = onSavedGameUnitLoadFail(container,i);
                            }
                            if (gu == null)
                            {
                                continue;
                            }
                        }
                        // Activates the object around the message, then restores the active state
                        // it had; instantiate sets that state to false for units saved as
                        // disabled.
                        bool saveState = gu.connector.gameObject.activeSelf;
                        gu.connector.gameObject.SetActive(true);
                        gu.connector.SendMessage("onLoadedWholeGameUnit",SendMessageOptions.DontRequireReceiver);
                        gu.connector.gameObject.SetActive(saveState);			
                    }
                }
                else
                {
                    // Without a snapshot the saved logic id is looked up in the scene; with
                    // useSceneObjects false any unit found is replaced by a fresh one.
                    gu = SceneManager.Self.getRpgUnit(tempId);
                    if (gu == null||!useSceneObjects)
                    {
                        // Creates the unit from the saved unit name at the origin with identity
                        // rotation; a null name or an unknown one is logged and the slot left
                        // empty.
                        gu = SceneManager.Self.addGameUnit(slotsGameUnitIds[i],Vector3.zero,Quaternion.identity);
                        if (gu == null) 
                        {
                            Debug.LogError("GameUnit Id not found: " + slotsGameUnitIds[i]);
                            continue;
                        }
                    }					
                }				
                if (gu != null)
                {
                container.addToSlot(gu);
                }
            }
        }
    }
	/// <summary>
	/// Signature of a hook that can produce a substitute unit when a saved slot snapshot fails to
	/// instantiate; it receives the container and slot index.
	/// </summary>
	public delegate GameUnit OnSavedGameUnitLoadFail(InventorySlotContainer failedContainer,int failedSlot);
	/// <summary>
	/// Static, so every InventorySavedata shares one subscriber list; fill passes it to each
	/// Container.fill.
	/// </summary>
	public static event OnSavedGameUnitLoadFail defaultOnSavedGameUnitLoadFail;
    public Container[] containers;

    /// <summary>
    /// Containers are stored in the dictionary's key order; on load they are matched by name, not
    /// position.
    /// </summary>
    public InventorySavedata(Inventory inventory,bool saveGameUnits)
    {
        containers = new Container[inventory.containers.Count];
        int i = 0;
        foreach(string k in inventory.containers.Keys)
        {
            containers[i] = new Container(k,inventory.containers[k],saveGameUnits);
            i++;
        }
    }

    /// <summary>
    /// A saved container whose name the inventory lacks is logged and skipped, and live containers
    /// without a saved record are left untouched.
    /// </summary>
    public void fill(Inventory inventory,string prefix = null,bool useSceneObjects = true)
    {
        for(int i=0;i<containers.Length;i++)
        {
            if (!inventory.containers.ContainsKey(containers[i].name))
            {
                Debug.LogError("Container not found: " + containers[i].name);
                continue;
            }
            containers[i].fill(inventory.containers[containers[i].name],prefix,useSceneObjects,defaultOnSavedGameUnitLoadFail);
        }
    }
}

/// <summary>
/// String-keyed store of typed values. Every typed getter creates a missing key, so reading also
/// grows the dictionary.
/// </summary>
[System.Serializable]
public class SavedataProperties
{
    /// <summary>
    /// Private, but the class is [Serializable], so BinaryFormatter writes this dictionary and all
    /// its SavedataProperty values.
    /// </summary>
    Dictionary<string,SavedataProperty> properties = new Dictionary<string, SavedataProperty>();

    /// <summary>
    /// Returns a new array on each call, so the caller can change it without affecting the store.
    /// </summary>
    public string[] keys
    {
        get
        {
            var keys = new string[properties.Count];
            properties.Keys.CopyTo(keys,0);
            return keys;
        }
    }

    /// <summary>
    /// Throws KeyNotFoundException for a missing key, unlike the typed getters, which insert it.
    /// </summary>
    public SavedataProperty this[string key]
    {
        get
        {
            return properties[key];
        }
    }

    /// <summary>
    /// Returns true only when the key was just created, which tells getters to store their default;
    /// an existing entry comes back unchanged.
    /// </summary>
    bool fillKey(string key,out SavedataProperty prop)
    {
        // if key not found add it and return true
        if (!properties.TryGetValue(key,out prop))
        {
            prop = new SavedataProperty();
            properties.Add(key,prop);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Stores a copy made by read rather than the given instance, so later changes to the argument
    /// do not reach the store.
    /// </summary>
    public void set(string key,SavedataProperty property)
    {
        SavedataProperty prop;
        fillKey(key,out prop);
        prop.read(property);
    }

    /// <summary>
    /// Setters overwrite one value field and the type, and leave the other value fields as they
    /// were.
    /// </summary>
    public void setFloat(string key,float v)
    {
        SavedataProperty prop;
        fillKey(key,out prop);
        prop.floatValue = v;
        prop.propertyType = SavedataPropertyType.Float;
    }

    public void setString(string key,string v)
    {
        SavedataProperty prop;
        fillKey(key,out prop);
        prop.stringValue = v;
        prop.propertyType = SavedataPropertyType.String;        
    }

    public void setBool(string key,bool v)
    {
        SavedataProperty prop;
        fillKey(key,out prop);
        prop.boolValue = v;
        prop.propertyType = SavedataPropertyType.Bool;        
    }

    public void setInt(string key,int v)
    {
        SavedataProperty prop;
        fillKey(key,out prop);
        prop.intValue = v;
        prop.propertyType = SavedataPropertyType.Int;        
    }

    public void setVector3(string key,Vector3 v)
    {
        SavedataProperty prop;
        fillKey(key,out prop);
        // Copies into the stored vector instance rather than replacing it.
        prop.vector3Value.Set(v);
        prop.propertyType = SavedataPropertyType.Vector3;        
    }

    public void setByteData(string key,byte[] data)
    {
        SavedataProperty prop;
        fillKey(key,out prop);
        // The array is stored by reference here, unlike set, which copies it.
        prop.byteData = data;
        prop.propertyType = SavedataPropertyType.ByteData;        
    }

    /// <summary>
    /// Throws KeyNotFoundException for a missing key and, unlike the getters, does not add it.
    /// </summary>
    public SavedataPropertyType getType(string key)
    {
        return properties[key].propertyType;
    }

    /// <summary>
    /// The default is stored in a newly created entry and kept, so a later default is ignored.
    /// Example: on an empty store getFloat("hp", 5) returns 5, and a following getFloat("hp", 7)
    /// also returns 5. The entry's type field is not changed.
    /// </summary>
    public float getFloat(string key,float defaultValue = 0)
    {
        SavedataProperty prop;
        if(fillKey(key,out prop))prop.floatValue = defaultValue;
        return prop.floatValue;
    }

    public string getString(string key,string defaultValue = null)
    {
        SavedataProperty prop;
        if(fillKey(key,out prop))prop.stringValue = defaultValue;
        return prop.stringValue;
    }

    public bool getBool(string key, bool defaultValue = false)
    {
        SavedataProperty prop;
        if(fillKey(key,out prop))prop.boolValue = defaultValue;
        return prop.boolValue;
    }

    /// <summary>
    /// Same pattern as getFloat, with the default named notFound.
    /// </summary>
    public int getInt(string key,int notFound = 0)
    {
        SavedataProperty prop;
        if(fillKey(key,out prop))prop.intValue = notFound;
        return prop.intValue;
    }

    /// <summary>
    /// The default is copied into the stored vector on first access; default(Vector3) is (0,0,0).
    /// </summary>
    public Vector3 getVector3(string key, Vector3 defaultValue = default(Vector3))
    {
        SavedataProperty prop;
        if(fillKey(key,out prop))prop.vector3Value.Set(defaultValue);
        return prop.vector3Value.ToVector3();                
    }

    /// <summary>
    /// A missing key is created with null byteData, so the call returns null and the key now
    /// exists.
    /// </summary>
    public byte[] getByteData(string key)
    {
        SavedataProperty prop;
        fillKey(key,out prop);
        return prop.byteData;
    }

    /// <summary>
    /// Every exception is caught, so null input, unreadable bytes or a different stored type all
    /// return null.
    /// </summary>
    public static SavedataProperties deserializeFromMemory(byte[] data)
    {
        try
        {
            var ms = new MemoryStream(data);
            var bf = new BinaryFormatter();
            // The same binder is assigned wherever records in this file are read or written.
            bf.Binder = new VersionDeserializationBinder();                            
            SavedataProperties prop = (SavedataProperties)bf.Deserialize(ms);
            ms.Close();
            return prop;
        }
        catch
        {
            return null;
        }
    }


    /// <summary>
    /// Reads through EvilFileSystem.Self.FileOpen rather than File; any exception returns null and
    /// is logged only when debugSceneManager is set.
    /// </summary>
    public static SavedataProperties deserializeFromFile(string file)
    {
        if (GameOptions.Self.debugSceneManager)
        {       
            Debug.Log("SCENEMANAGER -> deserializeFromFile: " + file);
        }
        try
        {
            Stream R_Stream = (Stream)EvilFileSystem.Self.FileOpen(file,FileMode.Open,FileAccess.Read,false);

            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new VersionDeserializationBinder();                            
            SavedataProperties prop = (SavedataProperties)bf.Deserialize(R_Stream);
            

            R_Stream.Close();
            return prop;
        }
        catch
        {
            if (GameOptions.Self.debugSceneManager)
            {
                Debug.Log("SCENEMANAGER -> null exception");
            }
            return null;
        }
    }

    /// <summary>
    /// FileMode.Create replaces an existing file. Any exception makes the method return false, and
    /// it is logged only when debugSceneManager is set.
    /// </summary>
    public bool serializeToFile(string file)
    {
        if (GameOptions.Self.debugSceneManager)
        {
            Debug.Log("SCENEMANAGER -> serializeToFile: " + file);
        }
        try
        {
            Stream W_Stream = File.Open(file, FileMode.Create);           

            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new VersionDeserializationBinder();                        
            bf.Serialize(W_Stream,this);

            W_Stream.Close();
            if (GameOptions.Self.debugSceneManager)
            {
                Debug.Log("SCENEMANAGER -> serializeToFile: ok");
            }
        }
        catch (System.Exception ex)
        {            
            if (GameOptions.Self.debugSceneManager)
            {
                Debug.LogError("SCENEMANAGER -> serializeToFile: Cant serialize properties to file: " + ex);
            }
            return false;
        }
        if (GameOptions.Self.debugSceneManager)
        {
            Debug.Log("SCENEMANAGER -> serializeToFile true");
        }
        return true;
    }
}


/// <summary>
/// Snapshot of one GameUnit. thisUnitType decides which optional groups GetObjectData writes. It is
/// set only by the GameUnit constructor and is not stored, so a record read back from bytes holds
/// the enum's default value.
/// </summary>
[System.Serializable]
public class GameUnitEditorSavedata : ISerializable
{
    [System.NonSerialized]
    RPGUnit.RpgUnitType thisUnitType;

    /// <summary>
    /// Written by GetObjectData, so records it produced restore these directly in instantiate.
    /// </summary>
    public string gameUnitLogicID;
    public string gameUnitLabel;

    public string equipmentPrefix;
    public string equipmentSuffix;
    public string equipmentTrait;

    public int equipmentMagicLevel;

    public bool disabled;

    public string id;

    /// <summary>
    /// World position and world Euler angles in degrees, restored through Quaternion.Euler.
    /// </summary>
    public float x;
    public float y;
    public float z;

    public float rx;
    public float ry;
    public float rz;

    /// <summary>
    /// Stats as XML, read only for records without logic id and label.
    /// </summary>
    public string statGroups;

    public string aiName;

    /// <summary>
    /// Filled by listeners through the "OnSaveScene" message and handed back through "OnLoadScene".
    /// </summary>
    public SavedataProperties properties = new SavedataProperties();

    /// <summary>
    /// Stays true unless the deserialization constructor finds no logic id or label; then
    /// instantiate takes the statGroups XML path.
    /// </summary>
    [System.NonSerialized]
    bool newSavingModel = true;

    public InventorySavedata inventory;

    public string[] perks;

    /// <summary>
    /// Optional groups are wrapped in try/catch because GetObjectData writes them only for some
    /// unit types. disabled, id, position, rotation and properties must be present or the
    /// constructor throws.
    /// </summary>
    public GameUnitEditorSavedata(SerializationInfo info, StreamingContext context)
    {            
        try
        {
            gameUnitLogicID = info.GetString("gameUnitLogicID");
            gameUnitLabel = info.GetString("gameUnitLabel");
        }
        catch
        {
            // Such records are treated as the statGroups format.
            newSavingModel = false;
        }
        try
        {
            equipmentPrefix = info.GetString("equipmentPrefix");
            equipmentSuffix = info.GetString("equipmentSuffix");
            equipmentTrait = info.GetString("equipmentTrait");
            equipmentMagicLevel = info.GetInt32("equipmentMagicLevel");
        }
        catch
        {
        }

        disabled = info.GetBoolean("disabled");

        id 		= 	info.GetString("id");

        x 		= 	info.GetSingle("x");
        y 		= 	info.GetSingle("y");
        z 		= 	info.GetSingle("z");

        rx 		= 	info.GetSingle("rx");
        ry 		= 	info.GetSingle("ry");
        rz 		= 	info.GetSingle("rz");

        // statGroups is read only for that format; GetObjectData never writes it, so records it
        // produced leave it null.
        if (!newSavingModel)
        {
            statGroups = info.GetString("statGroups");
        }

        try
        {
            aiName = info.GetString("aiName");
        }
        catch {
        }
        try
        {
            inventory = (InventorySavedata)info.GetValue("inventory",typeof(InventorySavedata));
        }
        catch {}
        properties = (SavedataProperties)info.GetValue("properties",typeof(SavedataProperties));            
    }
    
    /// <summary>
    /// disabled comes from activeSelf, so an object inactive only because its parent is inactive
    /// counts as enabled. id stores the unit name that instantiate later passes to addGameUnit.
    /// </summary>
    public GameUnitEditorSavedata(GameUnit myGameUnit,bool saveGameUnitsInInventory = false)
    {
        gameUnitLogicID = myGameUnit.gameUnitLogicID;
        gameUnitLabel = myGameUnit.gameUnitLabel;
        thisUnitType = myGameUnit.rpgUnit.rpgUnitType;
        disabled = !myGameUnit.gameObject.activeSelf;
        id = myGameUnit.gameUnitName;

        x = myGameUnit.gameObject.transform.position.x;
        y = myGameUnit.gameObject.transform.position.y;
        z = myGameUnit.gameObject.transform.position.z;

        rx = myGameUnit.gameObject.transform.rotation.eulerAngles.x;
        ry = myGameUnit.gameObject.transform.rotation.eulerAngles.y;
        rz = myGameUnit.gameObject.transform.rotation.eulerAngles.z;

        // Equipment keeps its prefix, suffix, trait and magic level. Player and shared-inventory
        // units snapshot their inventory, and NPCs and unlisted types also keep their AI file
        // name. Decoration, chest and throwable units store nothing extra.
        switch(thisUnitType)
        {
        case RPGUnit.RpgUnitType.Equipment:
            equipmentPrefix = myGameUnit.prefix;
            equipmentSuffix = myGameUnit.suffix;
            equipmentTrait = myGameUnit.trait;
            equipmentMagicLevel = myGameUnit.magicLevel;
            break;
        case RPGUnit.RpgUnitType.PlayerCharacter:
            inventory = new InventorySavedata(myGameUnit.rpgUnit.inventory,saveGameUnitsInInventory);
            break;
        case RPGUnit.RpgUnitType.NpcCharacter:
            aiName = myGameUnit.connector.aiFileName;
            inventory = new InventorySavedata(myGameUnit.rpgUnit.inventory,saveGameUnitsInInventory);
            break;
        case RPGUnit.RpgUnitType.DecorationCharacter:
            break;
        case RPGUnit.RpgUnitType.SharedInventory:
            inventory = new InventorySavedata(myGameUnit.rpgUnit.inventory,saveGameUnitsInInventory);
            break;
        case RPGUnit.RpgUnitType.Chest:
            break;
        case RPGUnit.RpgUnitType.Throwable:
            break;
        default:
            aiName = myGameUnit.connector.aiFileName;
            inventory = new InventorySavedata(myGameUnit.rpgUnit.inventory,saveGameUnitsInInventory);
            break;
        }
        // send message to manage user properties
        SceneManager.Self.broadcastMessage(myGameUnit.gameObject,"OnSaveScene",properties);        
    }
    
    /// <summary>
    /// Writes the common entries, then the same type-specific groups the constructor filled, so the
    /// deserializer's try/catch blocks find exactly the groups present.
    /// </summary>
    public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("gameUnitLogicID",gameUnitLogicID);
        info.AddValue("gameUnitLabel",gameUnitLabel);
        info.AddValue("disabled",disabled);
        info.AddValue("id",id);
        info.AddValue("x",x);
        info.AddValue("y",y);
        info.AddValue("z",z);
        info.AddValue("rx",rx);
        info.AddValue("ry",ry);
        info.AddValue("rz",rz);

        info.AddValue("properties",properties);
        switch(thisUnitType)
        {
        case RPGUnit.RpgUnitType.Equipment:
            info.AddValue("equipmentPrefix",equipmentPrefix);
            info.AddValue("equipmentSuffix",equipmentSuffix);
            info.AddValue("equipmentTrait",equipmentTrait);
            info.AddValue("equipmentMagicLevel",equipmentMagicLevel);
            break;
        case RPGUnit.RpgUnitType.PlayerCharacter:
            info.AddValue("inventory",inventory);
            break;
        case RPGUnit.RpgUnitType.NpcCharacter:
            info.AddValue("aiName",aiName);
            info.AddValue("inventory",inventory);
            break;
        case RPGUnit.RpgUnitType.DecorationCharacter:
            break;
        case RPGUnit.RpgUnitType.SharedInventory:
            info.AddValue("inventory",inventory);
            break;
        case RPGUnit.RpgUnitType.Chest:
            break;
        case RPGUnit.RpgUnitType.Throwable:
            break;
        default:
            info.AddValue("inventory",inventory);
            info.AddValue("aiName",aiName);
            break;
        }
    }
    /// <summary>
    /// Does not catch: bad data or another stored type throws, unlike
    /// SavedataProperties.deserializeFromMemory.
    /// </summary>
    public static GameUnitEditorSavedata ReadFrom(byte[] data)
    {
        MemoryStream ms = new MemoryStream(data);
        BinaryFormatter bf;
        bf = new BinaryFormatter();
        bf.Binder = new VersionDeserializationBinder();                            
        return ((GameUnitEditorSavedata)bf.Deserialize(ms));
    }

    /// <summary>
    /// Produces the bytes that ReadFrom reads back.
    /// </summary>
    public byte[] toBytesArray()
    {
        MemoryStream ms = new MemoryStream();
        BinaryFormatter bf;
        bf = new BinaryFormatter();
        bf.Binder = new VersionDeserializationBinder();
        bf.Serialize(ms,this); 
        return ms.ToArray();
    }

    /// <param name="prefix">if not null: gameUnitLogicID = prefix+gameUnitLogicID</param>
	public GameUnit instantiate(bool enforceUniqueId = true,int[] statGroupsToLoad = null,string prefix = null)
	{		
        // A prefix turns off unique-id enforcement, so the saved logic id is kept and prefixed
        // instead.
        if (prefix != null) enforceUniqueId = false;
        // try to create the gameUnit
        GameUnit gu = SceneManager.Self.addGameUnit(id, new Vector3(x,y,z), Quaternion.Euler(rx,ry,rz), null, enforceUniqueId);
        // Returns null when the scene manager cannot create a unit for id;
        // InventorySavedata.Container.fill then tries its failure callback.
        if (gu == null)
        {
            return null;
        }
        // new saving model
        if (newSavingModel)
		{
            // Logic id, label and equipment fields come straight from the record; for
            // non-equipment units the equipment fields are null or zero.
            gu.gameUnitLogicID = gameUnitLogicID;
            gu.gameUnitLabel = gameUnitLabel;
            gu.rpgUnit.prefix =  equipmentPrefix;
            gu.rpgUnit.suffix =  equipmentSuffix;
            gu.rpgUnit.trait = equipmentTrait;
            gu.rpgUnit.magicLevel = equipmentMagicLevel;
		}
        // is unity xml serialize: statGroups present - load it
		else if (!statGroups.IsNullOrEmpty())
		{
			// Any exception while reading or applying the stats XML is logged, and the unit is
			// still returned.
			try
			{
			StringReader SR = new StringReader(statGroups);
			XmlReader myReader = XmlReader.Create(SR);            	    
            TorletraStatsContainer myStats = new TorletraStatsContainer();
            myStats.statGroups.ReadXml(myReader);
            // With statGroupsToLoad null every group is applied; otherwise only the listed group
            // indices, in the given order.
            if (statGroupsToLoad == null)
            {
                gu.rpgUnit.applyStats(myStats);
            }
            else
            {
                foreach(var i in statGroupsToLoad)
                {
                    gu.rpgUnit.applyStats(myStats[i]);
                }
            }
			if (!newSavingModel)
			{
                // Logic id, label and equipment values are read from fixed entries of groups 0 and
                // 2 of the stored stats.
                TorletraStatGroup myBase = myStats[0];
                gu.gameUnitLogicID = myBase[18].asString;
                gu.gameUnitLabel = myBase[157].asString;
                var equipment = myStats[2];
                gu.rpgUnit.prefix = equipment[140].asString;
                gu.rpgUnit.suffix = equipment[141].asString;
                gu.rpgUnit.trait = equipment[142].asString;
                gu.rpgUnit.magicLevel = equipment[166].asInt;
			}
		}
		catch
		{
			Debug.LogError("Failed Loading Stats for " + id);
		}
		}
        // set id
        if (enforceUniqueId)
        {
            // Asks the scene manager for a free logic id based on id, replacing whichever id was
            // set above.
            gu.gameUnitLogicID = SceneManager.Self.getFreeRpgunitId(id);
        }		
        else if (prefix!=null)
        {
                // we add a prefix to the gameUnitLogicId that is not unique because AddGameUnit was called with enforceUniqueId false
                gu.gameUnitLogicID = prefix + "."+gu.gameUnitLogicID;
        }        
        // Runs after stats and ids are set, before the AI and user properties are applied.
        gu.rpgUnit.calculateStats();
        // set logic
        if (aiName!=null&&aiName!=string.Empty&&gu.overrideDefaultAI)
        {
            // The AI is set only when a name was saved and the unit allows overriding its default
            // AI.
            gu.setLogic(aiName,true);
        }
        // fire event for user to load properties
        SceneManager.Self.broadcastMessage(gu.gameObject,"OnLoadScene",properties);
        // disable unit if was save as disabled
        if (disabled) gu.gameObject.SetActive(false);
        gu.loadedFromSavedata = true;
		return(gu);
	}

}

/// <summary>
/// Snapshot of a placed prefab. An attached GameUnit is saved as its unit name plus stats XML, not
/// as a nested GameUnitEditorSavedata.
/// </summary>
[System.Serializable]
public class GamePrefabEditorSavedata : ISerializable
{
    public string id;	

    public float x;
    public float y;
    public float z;

    public float rx;
    public float ry;
    public float rz;

    public string gameUnitId;
    public string statGroups;
    public string aiName;

    public SavedataProperties properties = new SavedataProperties();

    /// <summary>
    /// Every entry is required here, and a missing one throws.
    /// </summary>
    public GamePrefabEditorSavedata(SerializationInfo info, StreamingContext context)
    {
        id      =   info.GetString("id");

        x       =   info.GetSingle("x");
        y       =   info.GetSingle("y");
        z       =   info.GetSingle("z");

        rx      =   info.GetSingle("rx");
        ry      =   info.GetSingle("ry");
        rz      =   info.GetSingle("rz");
        
        gameUnitId = info.GetString("gameUnitId");
        statGroups =   info.GetString("statGroups");
        aiName      =   info.GetString("aiName");
        
        properties = (SavedataProperties)info.GetValue("properties",typeof(SavedataProperties));
    }

	/// <summary>
	/// id stores the GameObject name, which instantiate uses as the resource name to load.
	/// gameUnitId stays empty when there is no unit, so instantiate skips unit creation.
	/// </summary>
	public GamePrefabEditorSavedata(GamePrefab obj)
	{		
		id	=	obj.name;
        x = obj.transform.position.x;
        y = obj.transform.position.y;
        z = obj.transform.position.z;

        rx = obj.transform.rotation.eulerAngles.x;
        ry = obj.transform.rotation.eulerAngles.y;
        rz = obj.transform.rotation.eulerAngles.z;

        gameUnitId = string.Empty;
        GameUnit gu = obj.gameUnit;
		if (gu!=null)
		{
            Debug.LogError("This prefab has GU");
            gameUnitId = gu.rpgUnitName;
			// Stats are written as XML into a string; statGroups and aiName stay null when there
			// is no unit.
			var stringWriter = new StringBuilder();
		    var xmlWriter = XmlWriter.Create(new StringWriter(stringWriter));
			gu.rpgUnit.objectStats.generateStatsGroupsToSave().WriteXml(xmlWriter);
            statGroups = stringWriter.ToString();
            aiName = gu.connector.aiFileName;
		}
        // send message to manage user properties
        SceneManager.Self.broadcastMessage(obj.gameObject,"OnSaveScene",properties);        
	}
    /// <summary>
    /// Writes all fields unconditionally, matching the deserialization constructor.
    /// </summary>
    public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("id",id);
        info.AddValue("x",x);
        info.AddValue("y",y);
        info.AddValue("z",z);
        info.AddValue("rx",rx);
        info.AddValue("ry",ry);
        info.AddValue("rz",rz);
        info.AddValue("gameUnitId",gameUnitId);
        info.AddValue("statGroups",statGroups);
        info.AddValue("aiName",aiName);
        info.AddValue("properties",properties);
    }
	
    /// <summary>
    /// Does not catch: bad data throws to the caller.
    /// </summary>
    public static GamePrefabEditorSavedata ReadFrom(byte[] data)
    {
        MemoryStream ms = new MemoryStream(data);
        BinaryFormatter bf;
        bf = new BinaryFormatter();
        bf.Binder = new VersionDeserializationBinder();                            
        return ((GamePrefabEditorSavedata)bf.Deserialize(ms));
    }

    public byte[] toBytesArray()
    {
        MemoryStream ms = new MemoryStream();
        BinaryFormatter bf;
        bf = new BinaryFormatter();
        bf.Binder = new VersionDeserializationBinder();
        bf.Serialize(ms,this); 
        return ms.ToArray();
    }
    /// <summary>
    /// Lookup order: the resources index under "StaticObjects/", then Resources
    /// "StaticObjects/name", then the plain name, then each configured prefab directory under
    /// "StaticObjects/". The first hit wins, and null means nothing matched. An index miss is
    /// logged before the fallbacks run.
    /// </summary>
    public static GameObject searchResource(string name)
    {
        {
            GameObject go = null;
            // search in resources indexer by ref
            string path = ResourcesIndexer.Self.Get(name);
            if (path != null) 
            {
                go = ResourceManager.loadGameObject("StaticObjects/" + path);
                if ( go != null )
                {
                    return go;
                }
            }
            Debug.LogError("Resource not found: " + name);
        }

		GameObject prefab = (GameObject)Resources.Load("StaticObjects/" + name);
		if (prefab!=null)
		{
            return prefab;
		}
		prefab = (GameObject)Resources.Load(name);
		if (prefab!=null)
		{
            return prefab;
		}
		// look in gameparefabsdirectories
        if (GameOptions.Self.gamePrefabsDirectories == null)
        {
            // With no configured directories the search ends here.
            return null;
        }
		foreach(string DirAppend in GameOptions.Self.gamePrefabsDirectories)
		{	
			// Example: directory "Forest" and name "Tree" load "StaticObjects/Forest/Tree".
			prefab = (GameObject)Resources.Load("StaticObjects/" + DirAppend + "/" + name);
			if (prefab!=null)
			{
                return prefab;
			}
		}
        return null;
    }
    /// <summary>
    /// Returns the new name of the first couple whose old name matches, and unmatched ids
    /// unchanged; a null couples array throws.
    /// </summary>
    string lookForPrefabRenaming(string id)
    {
        for(int i=0;i<GameOptions.Self.prefabRenamingCouples.Length;i++)
        {
            if (GameOptions.Self.prefabRenamingCouples[i].oldName == id)
            {
                return GameOptions.Self.prefabRenamingCouples[i].newName;
            }
        }
        return id;
    }
    /// <param name="prefix">only taken if enforceUniqueId is false: then the gameUnitLogicId will be a preffix + "." + gameUnitLogicId</param>
	public GamePrefab instantiate(bool enforceUniqueId = true,string prefix = null)
	{
		// Renaming is applied before the search, so records that carry an old name load the
		// renamed resource.
		GameObject prefab = searchResource(lookForPrefabRenaming(id));
		if ( prefab == null )
		{
			Debug.LogError("Resource not found: " + id);
            // Falls back to the "NOT_FOUND" resource so an object is still placed.
            prefab = (GameObject)Resources.Load("NOT_FOUND");
		}
		// create gamePrefab
		GamePrefab gp = SceneManager.Self.addGamePrefab(prefab,new Vector3(x,y,z),Quaternion.Euler(rx,ry,rz),false);

		// create gameUnit
		if (gameUnitId != null &&gameUnitId!=string.Empty)
		{            
            // Destroyed immediately, not at frame end, so it is already gone when the unit is
            // created on this object.
            var auto = gp.GetComponent<GameUnitAutoInit>();
            if (auto!=null)
            {
                UnityEngine.Object.DestroyImmediate(auto);
            }
			// The unit is created on the prefab's own GameObject from the saved unit name.
			var gu = GameUnitFactory._instantiateGameUnit(gp.gameObject,gameUnitId,Vector3.zero,Quaternion.identity,false);

			if (!statGroups.IsNullOrEmpty())
			{
			StringReader SR = new StringReader(statGroups);
			XmlReader myReader = XmlReader.Create(SR);
			// fill stats
			TorletraStatsContainer rpgUnitStatGroups = new TorletraStatsContainer();
			StatsContainer rpgUnitStatGroupsOld = new StatsContainer();
            
            // Tries the current stats format first; if parsing throws, the XML is read into the
            // older StatsContainer and translated.
            try
            {
			    rpgUnitStatGroups.statGroups.ReadXml(myReader);
            }
            catch
            {
                Debug.LogWarning("Using old stats Load");
                // A new reader over the same string is needed because the first one has already
                // been advanced.
                StringReader SR2 = new StringReader(statGroups);
                XmlReader myReader2 = XmlReader.Create(SR2);			
                rpgUnitStatGroupsOld.statGroups.ReadXml(myReader2);
                rpgUnitStatGroups = rpgUnitStatGroupsOld.translateToTorletraStats();
            }

			gu.rpgUnit.applyStats(rpgUnitStatGroups);

			gu.rpgUnit.calculateStats();

			}
			// set id
            if (enforceUniqueId)
            {
			     // Asks the scene manager for a free logic id based on the saved unit name.
			     gu.gameUnitLogicID = SceneManager.Self.getFreeRpgunitId(gameUnitId);
            }
            else if (prefix != null)
            {
                gu.gameUnitLogicID = prefix + "." + gu.gameUnitLogicID;
            }

			// set logic
            if (aiName!=null &&gu.overrideDefaultAI)
			{				
				// The AI is set only when a name was saved and the unit allows overriding its
				// default AI.
				gu.setLogic(aiName,true);
			}			
			// Links the new unit back onto the prefab component.
			gp.GetComponent<GamePrefab>().gameUnit=gu;
		
		}
        // Makes sure OnLoadScene listeners always receive a non-null property bag.
        if (properties == null)
        {
            properties = new SavedataProperties();
        }
        SceneManager.Self.broadcastMessage(gp.gameObject,"OnLoadScene",properties);

        return gp;
	}
}
