/*
 * Defines blocks for a node-based logic graph, plus attributes that let one of those blocks call
 * component methods through reflection. Each block declares its properties and sockets in setup,
 * reacts to editor edits in onPropertyValueChange, does its game action in onActivate, and clears
 * per-run state in reset. Blocks reach their host object through parentState.parentGraph.myEngine
 * and continue the graph by calling propagate on a named output socket. Every onActivate here
 * returns false. LEBCallMethod uses the attributes to list callable methods, build one property
 * per parameter, and invoke the chosen method. The method answers back through a MessageCallback
 * that propagates on the socket it names.
 */
using System.Collections.Generic;
using System;
using System.Reflection;
using UnityEngine;
using System.Linq;
[System.Serializable]
public class LEBTalkBaloon : LEBlock {

	/// <summary>
	/// Declares a Count property and a Duration property that defaults to 2, then one out socket.
	/// It ends by building the Value0..Value(Count-1) catalog properties that onActivate picks
	/// from.
	/// </summary>
	public override void setup()
	{
        addProperty("Count", LEBlockPropertyType.PTInt, 1);
        // Count cannot be linked to a variable. rebuildProperties reads its current value to
        // decide how many Value properties exist.
        properties["Count"].canLinkVaraible = false;

        addProperty("Duration", LEBlockPropertyType.PTFloat, 2f);
        addSocket("Propagate", LESocketType.Multiple, null, LESocketMode.Out);

        rebuildProperties();
	}

    /// <summary>
    /// Makes sure Value0 up to Value(Count-1) exist as catalog properties, retyping any that
    /// already exist. It then drops Value properties whose index is Count or higher.
    /// </summary>
    void rebuildProperties()
    {
        LEBlockPropertyType propType = LEBlockPropertyType.PTCatalog;
        for (int i = 0; i < getPropertyInt("Count"); ++i)
        {
            if (!properties.ContainsKey("Value" + i))
            {
                addProperty("Value" + i, propType); 
            }
            else
            {
                properties["Value" + i].propertyType = propType;
            }
        }

        // The bound i counts every property, including Count and Duration, so end runs past the
        // last Value index. Example: the properties are Count, Duration and Value0..Value4 (7 in
        // all) and Count becomes 2. Then i=6, so Value2, Value3, Value4 and Value5 are removed;
        // Value5 is not present.
        for (int i = properties.Count - 1, end = getPropertyInt("Count"); end < i; ++end)
        {
            properties.Remove("Value" + end);
        }
    }

    public override void onPropertyValueChange(string name)
    {
        // Count is clamped to at least 1 before rebuilding. A Count of 0 would leave onActivate no
        // Value property to pick.
        if( name == "Count" || name == "Value0")
        {
            if(getPropertyInt("Count") < 1)
                properties["Count"].intValue = 1;
            
            rebuildProperties();
        }

    }

    public override bool onActivate()
    {
        // The cast assumes the host engine is a GameUnitConnector that carries this
        // CharacterController component.
        GameUnitConnector unit = (GameUnitConnector)parentState.parentGraph.myEngine;
        CharacterController charController = unit.GetComponent<CharacterController>();
        // The integer Random.Range excludes its upper bound. With Count 3, value is 0, 1 or 2,
        // matching Value0..Value2.
        int value = UnityEngine.Random.Range(0, getPropertyInt("Count")); 

        // The new balloon is stored on the controller, replacing whatever myTalkBalloon held
        // before.
        charController.myTalkBalloon = TalkBalloonBehaviour.create(getPropertyCatalog("Value" + value), charController.characterPrefab.flyingNumbers, charController, getPropertyFloat("Duration"));

        // Propagates at once after creating the balloon, without waiting for Duration to pass.
        propagate("Propagate", false, null);
        return false;
    }
    

    public override string stringInfo()
    {
        return "Pop Talk Baloon";
    }

    public override void reset(bool reinitialize)
    {
       
    }
}

[System.Serializable]
public class LEBUnlockBackerItem : LEBlock {

    public override void setup()
    {
        addProperty("ItemName", LEBlockPropertyType.PTString);
        addSocket("Done", LESocketType.Multiple, null, LESocketMode.Out);
    }

    /// <summary>
    /// Unlocks the item named by ItemName, then fires Done on every activation.
    /// </summary>
    public override bool onActivate()
    {
        BackerItemChecker.unlockBackerItem(getPropertyString("ItemName"));
        propagate("Done", false, null);
        return false;
    }

    public override string stringInfo()
    {
        return "Unlock Item " + getPropertyString("ItemName");
    }

    public override void reset(bool reinitialize)
    {

    }
}

/// <summary>
/// Make a belief tree available.
/// </summary>
[System.Serializable]
public class LEBUnlockBeliefTree : LEBlockGameUnitOwned
{
    public override void setup()
    {
        addProperty("Number0_6", LEBlockPropertyType.PTInt);
        addSocket("Done", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        // Number0_6 is passed as the tree index. The achievement name is one higher, so number 0
        // unlocks "Tree1" and number 6 unlocks "Tree7".
        int number = getPropertyInt("Number0_6");
        BeliefTreeManager.unlockTree( number);
        PlayerProfileManager.Self.unlockAchievement("Tree"+(number+1));
        propagate("Done", false, null);
        return false;
    }

    public override string stringInfo()
    {
        return "Unlock Belief Tree";
    }

    public override void reset(bool reinitialize)
    {
    }
}

[System.Serializable]
public class LEBUpdateQuest : LEBlockGameUnitOwned
{
    public override void setup()
    {
        addProperty("Quest", LEBlockPropertyType.PTString);
        addProperty("Complete", LEBlockPropertyType.PTBool);
        addProperty("Step", LEBlockPropertyType.PTInt);
        addProperty("Force", LEBlockPropertyType.PTBool);
        addProperty("AvoidDirtyFlag", LEBlockPropertyType.PTBool);
        addSocket("OnChanged", LESocketType.Multiple, null, LESocketMode.Out);
    }
    /// <summary>
    /// Step exists only while Complete is false. Ticking Complete removes Step, and unticking it
    /// adds Step back with its default value.
    /// </summary>
    public override void onPropertyValueChange(string name)
    {
        base.onPropertyValueChange(name);
        if (name == "Complete")
        {
            if (getPropertyBool("Complete"))
            {
                this.properties.Remove("Step");
            }
            else if(!this.properties.ContainsKey("Step"))
            {
                this.addProperty("Step", LEBlockPropertyType.PTInt);
            }
        }
    }

    /// <summary>
    /// Only Quest gets a dropdown, filled with the ids QuestManager knows. Any other property gets
    /// null.
    /// </summary>
    public override string[] getPropertyOptions(string name)
    {
        if (name == "Quest")
        {
            return QuestManager.Self.GetQuestIds();
        }
        return null;
    }

    public override bool onActivate()
    {
        Quest quest = QuestManager.Self.GetQuest(getPropertyString("Quest"));
        // An unknown quest id is logged and nothing propagates.
        if(quest == null)
        {
            Debug.LogError("Quest not found: " + getPropertyString("Quest"));
            return false;
        }

        // Force and AvoidDirtyFlag are read only when present in the block's properties. If
        // absent, they count as false.
        bool force=false;
        if (properties.ContainsKey("Force"))
        {
            force = getPropertyBool("Force");
        }

        bool avoidDirtyFlag = false;
        if (properties.ContainsKey("AvoidDirtyFlag"))
        {
            avoidDirtyFlag = getPropertyBool("AvoidDirtyFlag");
        }

        // Complete selects SetComplete, otherwise SetCurrentStep with Step. In both branches
        // OnChanged fires only when the quest call returns true and the socket exists.
        if (getPropertyBool("Complete"))
        {
            bool changed = quest.SetComplete(force, avoidDirtyFlag);
            if(changed && this.sockets.ContainsKey("OnChanged"))
            {
                propagate("OnChanged", false, null);
            }
        }
        else
        {
            // Step is read here, on the branch where Complete is false, which is when
            // onPropertyValueChange keeps that property present.
            bool changed = quest.SetCurrentStep(getPropertyInt("Step"), force, avoidDirtyFlag);
            if (changed && this.sockets.ContainsKey("OnChanged"))
            {
                propagate("OnChanged", false, null);
            }
        }

        return false;
    }

    /// <summary>
    /// Shows the step number only while the Step property is present.
    /// </summary>
    public override string stringInfo()
    {
        if (getPropertyBool("Complete"))
        {
            return "Update quest: complete";
        }
        if (properties.ContainsKey("Step"))
        {
            return "Update quest:" +getPropertyInt("Step");
        }
        return "Update quest";
    }

    public override void reset(bool reinitialize)
    {
    }
}

/// <summary>
/// Add Component al gameobject of the block's unit
/// </summary>
[System.Serializable]
public class LEBAddComponent : LEBlock
{
    public override void setup()
    {
        addProperty("ComponentName", LEBlockPropertyType.PTString);
    }

    public override bool onActivate()
    {
        string name = getPropertyString("ComponentName");

        // The component is looked up by type name and added only if absent, so repeated
        // activations do not stack copies.
        if (parentState.parentGraph.myEngine.gameObject.GetComponent(name) == null)
        {
            parentState.parentGraph.myEngine.gameObject.AddComponent(Type.GetType(name));
        }

        return false;
    }

    public override string stringInfo()
    {
        return "Compo: " + getPropertyString("ComponentName");
    }

    public override void reset(bool reinitialize)
    {
    }
}

/// <summary>
/// Calls a method using Unity broadcast message system you shold avoid it.
/// </summary>
[System.Serializable]
public class LEBCallFunction : LEBlock
{
    public override void setup()
    {
        addProperty("MethodName", LEBlockPropertyType.PTString);
        addProperty("MessageParam", LEBlockPropertyType.PTString);
    }

    public override bool onActivate()
    {
        string methodName = getPropertyString("MethodName");
        // SendMessage passes MessageParam as the single argument to every component on the host
        // that has a method of that name. DontRequireReceiver keeps Unity silent when none does.
        parentState.parentGraph.myEngine.SendMessage(methodName, getPropertyString("MessageParam"), SendMessageOptions.DontRequireReceiver);

        return false;
    }

    public override string stringInfo()
    {
        return "CallFunction: " + getPropertyString("MethodName") + "\n" + getPropertyString("MessageParam");
    }

    public override void reset(bool reinitialize)
    {
    }
}

/// <summary>
/// LEBCallMethod lists methods only from components whose type carries this attribute.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
/// <summary>
/// Class with some methods used by LogicEngine
/// </summary>
public class LogicEngineClass : Attribute
{
    public LogicEngineClass()
    {
    }

}
[AttributeUsage(AttributeTargets.Method)]
/// <summary>
/// Method used by LogicEngineClass, with the names of its output sockets and the type of the value they carry.
/// </summary>
public class LogicEngineMethod : Attribute
{
    public readonly string[] sockets;
    public readonly Type returnType;
    /// <summary>
    /// refreshMethod creates one out socket per name in sockets, typed with returnType. The
    /// parameterless form leaves sockets as an empty array and returnType null, so no sockets are
    /// added.
    /// </summary>
    public LogicEngineMethod(Type _returnType, params string[] _sockets)
    {
        sockets = _sockets;
        returnType = _returnType;
    }
    /// <summary>
    /// A method with no output socket.
    /// </summary>
    public LogicEngineMethod() : this(null)
    {
    }
}

/// <summary>
/// When a GameUnit parameter carries this attribute, refreshMethod passes the first filter to
/// addPropertyGameUnit.
/// </summary>
[AttributeUsage(AttributeTargets.Parameter)]
/// <summary>
/// Add a filter for the GameUnits allowed in a LogicEngine block
/// </summary>
public class LEGameUnitFilter : Attribute
{
    public readonly string filter;
    public LEGameUnitFilter(string _filter)
    {
        filter = _filter;
    }

}

/// <summary>
/// For a string parameter, refreshMethod stores the first of these in stringOptions.
/// getPropertyOptions then offers options as that property's list.
/// </summary>
[AttributeUsage(AttributeTargets.Parameter)]
/// <summary>
/// Add a fixed list to a string parameter.
/// </summary>
public class LEStringOptions : Attribute
{
    public readonly string[] options;
    public LEStringOptions(params string[] _options)
    {
        options = _options;
    }

}

/// <summary>
/// Call methods of the game object owner
/// </summary>
[System.Serializable]
public class LEBCallMethod : LEBlock
{
    /// <summary>
    /// Maps parameter name to its fixed string list. It is rebuilt on each refreshMethod and not
    /// serialized.
    /// </summary>
    [System.NonSerialized]
    private Dictionary<string, LEStringOptions> stringOptions = new Dictionary<string, LEStringOptions>();

    /// <summary>
    /// Caches the "Type.method" names offered for MethodName. After the first build,
    /// getPropertyOptions returns this array as it is.
    /// </summary>
    [NonSerialized]
    string[] metodsName;

    [NonSerialized]
    bool _init = false;

    /// <summary>
    /// Shared by all LEBCallMethod blocks and keyed by the full "Type.method" string. getMethodInfo
    /// adds an entry only for a method with a MessageCallback parameter.
    /// </summary>
    private static Dictionary<string, MethodInfo> pooledMethodInfos = new Dictionary<string, MethodInfo>();
    /// <summary>
    /// Keyed by array length. Every block whose property count matches reuses the same array, and
    /// onActivate overwrites its slots before each Invoke.
    /// </summary>
    private static Dictionary<int, object[]> pooledMethodArgsArray = new Dictionary<int, object[]>();
    /// <summary>
    /// Names that precacheMethodInfos resolves into pooledMethodInfos ahead of time.
    /// </summary>
    private static readonly List<string> methodsList = new List<string>
    {
        "ChallengeExitBehaviour.open",
        "InternetExitBehaviour.isOpen",
        "RoomSingleSpawnPointBehaviour.spawnContent",
        "RoomSingleSpawnPointBehaviour.triggeredEvent",
        "RoomSingleSpawnPointBehaviour.disableEvent",
        "RoomSingleSpawnPointBehaviour.enableEvent",
        "RoomSingleSpawnPointBehaviour.defeatEvent",
        "DoorLever.lockLever",
        "DoorBehaviour.openDoor",
        "DoorBehaviour.closeDoor",
        "NPCController.toggleDialogAllowance",
        "TargetingBehaviour.setTargetCharacter",
        "NPCController.useHandheldItem",
        "TargetingBehaviour.selectLocalizedAreaSpot",
        "TargetingBehaviour.checkTargetingWait",
        "NPCController.deployItem",
        "NPCController.tacticalJump",
        "TargetingBehaviour.setTargetingWait",
        "NPCController.moveTo",
        "NPCController.playAnimation",
        "TargetingBehaviour.setTargetRandomDirection",
        "TargetingBehaviour.selectLeashSpot",
        "NPCController.walk",
        "TargetingBehaviour.npcStatusCheck",
        "NPCController.hitMostWounded",
        "NPCController.shootBullets",
        "NPCController.shootBulletsSpawnSequence",
        "GenericSpawner.activateSpawner",
        "GenericSpawner.deactivateSpawner",
        "NPCController.charge",
        "NPCController.startBulletDropping",
        "NPCController.stopBulletDropping",
        "DoorFightingBehaviour.prolongedFire",
        "NPCController.shootComplementaryBullets",
        "DoorFightingBehaviour.showWarning",
        "DoorFightingBehaviour.shake",
        "DoorFightingBehaviour.opened",
        "NPCController.showWarning",
        "DoorPressurePlate.lockPlate",
        "NPCController.shootFixedLaser",
        "NPCController.setTargetDirectonRotation",
    };

    private const string methodNameProperty = "MethodName";

    public override void setup()
    {
        // Only MethodName is declared here. The parameter properties and out sockets come from
        // refreshMethod once a method is chosen.
        addProperty(methodNameProperty, LEBlockPropertyType.PTMethod);
    }

    /// <summary>
    /// Resolved lazily by getComponent on the first activation and kept until reset(true).
    /// </summary>
    [NonSerialized]
    Component myComponent;

    bool foundMyComponent = false;

    /// <summary>
    /// A repeat call is skipped only while the EditorGui singleton exists. Otherwise every call
    /// rebuilds the parameters through refreshMethod.
    /// </summary>
    public override void init()
    {
        if (_init && EditorGui.singletonExists)
            return;

        _init = true;
        refreshMethod();
    }

    public override void onPropertyValueChange(string name)
    {
        if (name == methodNameProperty)
        {
            refreshMethod();
        }
    }

    /// <summary>
    /// Returns null when the graph has neither an engine nor a prefab. For MethodName, the engine's
    /// components are scanned if present, else the prefab's. For other properties, the
    /// LEStringOptions list is returned when one was registered.
    /// </summary>
    public override string[] getPropertyOptions(string name)
    {
        if (parentState.parentGraph.myEngine == null && parentState.parentGraph.myPrefab == null)
            return null;

        if (name == methodNameProperty)
        {
            if (metodsName == null)
            {
                List<string> nameList = new List<string>();
                Component[] components = null;
                if (parentState.parentGraph.myEngine != null)
                {
                    components = parentState.parentGraph.myEngine.GetComponents<Component>();
                }
                else
                {
                    components = parentState.parentGraph.myPrefab.GetComponents<Component>();
                }

                foreach(Component comp in components)
                {
                    if (comp == null)
                        continue;

                    if (comp.GetType().GetCustomAttributes(typeof(LogicEngineClass), false).Length == 0)
                        continue;

                    // GetMethods() returns public methods, inherited ones included.
                    // compatibleMethod then keeps only those ending in a MessageCallback whose
                    // other parameters map to property types.
                    MethodInfo[] methodInfos = comp.GetType().GetMethods();

                    foreach (MethodInfo method in methodInfos)
                    {
                        if (!compatibleMethod(method))
                            continue;

                        // ToString gives the namespace-qualified type name. getMethodInfo and
                        // getComponent later split the string back on dots.
                        nameList.Add(comp.GetType().ToString() + "." + method.Name);
                    }
                }

                metodsName = nameList.ToArray();
            }

            return metodsName;
        }

        if (stringOptions != null && stringOptions.ContainsKey(name))
        {
            return stringOptions[name].options;
        }

        return null;
    }

    /// <summary>
    /// Passes caching=true, which skips the cache lookup and goes straight to reflection for every
    /// listed name.
    /// </summary>
    public static void precacheMethodInfos()
    {
        MethodInfo mf=null;

        foreach (string methodName in methodsList)
        {
            getMethodInfo(methodName, out mf, true);
        }
    }

    /// <summary>
    /// Splits on '.', rejoins all pieces but the last as the type name, and uses the last piece as
    /// the method name. "NPCController.moveTo" gives type "NPCController" and method "moveTo".
    /// "A.B.C.run" gives type "A.B.C". The first method with that name and any MessageCallback
    /// parameter is cached and returned. False means the type is not found or no such method
    /// exists.
    /// </summary>
    private static bool getMethodInfo(string methodName, out MethodInfo methodInfoOut,bool caching=false)
    {
        methodInfoOut = null;

        if(!caching)
        {
            if (pooledMethodInfos.TryGetValue(methodName, out methodInfoOut))
            {
                return true;
            }

            // An empty name fails here, before any splitting or type lookup.
            if (methodName == string.Empty)
                return false;
        }

        string tName = string.Empty;
        string[] splited = methodName.Split('.');
        for (int i = 0; i < splited.Length - 1; i++)
        {
            if (i > 0)
                tName += ".";

            tName += splited[i];
        }

        Type type = Type.GetType(tName);
        if (type == null)
            return false;
        
        MethodInfo[] methodInfos = type.GetMethods();

        for (int m = 0; m < methodInfos.Length; ++m)
        {
            if (methodInfos[m].Name == splited[splited.Length - 1])
            {
                ParameterInfo[] paramInfos = methodInfos[m].GetParameters();

                for (int i = 0; i < paramInfos.Length; ++i)
                {
                    if (paramInfos[i].ParameterType == typeof(MessageCallback))
                    {
                        pooledMethodInfos.Add(methodName, methodInfos[m]);
                        methodInfoOut = methodInfos[m];
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Uses the same type-name split as getMethodInfo and looks up the component on the engine, or
    /// on the prefab when there is no engine. On success foundMyComponent lets later activations
    /// reuse myComponent.
    /// </summary>
    bool getComponent()
    {
        string methodName = getPropertyMethod(methodNameProperty);

        if (methodName == string.Empty)
            return false;

        string tName = string.Empty;
        string[] splited = methodName.Split('.');
        for (int i=0;i<splited.Length-1;i++)
        {
            if(i>0)
                tName += ".";

            tName += splited[i];
        }

        if (parentState.parentGraph.myEngine != null)
        {
            myComponent = parentState.parentGraph.myEngine.GetComponent(Type.GetType(tName));
        }
        else
        {
            myComponent = parentState.parentGraph.myPrefab.GetComponent(Type.GetType(tName));
        }

        if (myComponent == null)
        {
            Debug.LogError("component not found on object: " + parentState.parentGraph.myEngine.name + " -> " + getPropertyMethod(methodNameProperty));
            return false;
        }

        foundMyComponent = true;
        return true;
    }

    /// <summary>
    /// Order matters. If the method cannot be resolved, it returns with the old properties
    /// untouched. Otherwise every property except MethodName is stashed and removed. An
    /// incompatible method then returns with no parameters. Sockets are reconciled, one property is
    /// added per parameter, and stashed values are copied back.
    /// </summary>
    void refreshMethod()
    {
        stringOptions = new Dictionary<string, LEStringOptions>();

        MethodInfo selectedMethodInfo = null;

        if (!getMethodInfo(getPropertyMethod(methodNameProperty), out selectedMethodInfo))
            return;

        // store old properties values
        List<LEBProperty> oldProp = new List<LEBProperty>();
        foreach (string prop in properties.Keys)
        {
            if (prop == methodNameProperty)
                continue;

            oldProp.Add(properties[prop]);
        }

        // remove old properties
        foreach(LEBProperty prop in oldProp)
        {
            properties.Remove(prop.name);
        }

        if (!compatibleMethod(selectedMethodInfo))
        {
            Debug.LogError("method incompatible");
            return;
        }
        
        // Starts as every socket. Sockets whose names the method's LogicEngineMethod attributes
        // still declare are taken out of the list and kept with their connections. Whatever
        // remains is disconnected and removed below.
        List<LESocket> socketFreeForDelete = new List<LESocket>(sockets.Values);

        // check method atrributes
        object[] attributes = selectedMethodInfo.GetCustomAttributes(false);
        foreach (object att in attributes)
        {
            if (att is LogicEngineMethod)
            {
                LogicEngineMethod auxMethod = (LogicEngineMethod)att;

                for (int i = 0; i < auxMethod.sockets.Length;++i)
                {
                    LESocket socket = null;
                    for (int e=0; e< socketFreeForDelete.Count;++e)
                    {
                        if(socketFreeForDelete[e].name == auxMethod.sockets[i])
                        {
                            socket = socketFreeForDelete[e];
                            socketFreeForDelete.RemoveAt(e);
                            --e;
                            break;
                        }
                    }

                    if (socket == null)
                    {
                        addSocket(auxMethod.sockets[i], LESocketType.Multiple, auxMethod.returnType, LESocketMode.Out);
                    }
                }

            }
        }

        foreach(LESocket socket in socketFreeForDelete)
        {
            socket.disconnect();
            sockets.Remove(socket.name);
        }

        // add parameters
        ParameterInfo[] selectedParameterInfos = selectedMethodInfo.GetParameters();
        List<ParameterInfo> info = new List<ParameterInfo>(selectedParameterInfos);
        // Sorts by descending Position, so properties are added last parameter first. For (int a,
        // string b, MessageCallback cb), the order is cb, b, a, and cb is skipped.
        info.Sort(delegate (ParameterInfo p1, ParameterInfo p2)
        {
            return p2.Position.CompareTo(p1.Position);
        });


        foreach (ParameterInfo param in info)
        {
            if (param.ParameterType == typeof(MessageCallback))
                continue;


            // Value is safe here because compatibleMethod has already rejected any non-callback
            // parameter without a property type.
            LEBlockPropertyType propType = LEBProperty.getPropertyType(param.ParameterType).Value;

            LEGameUnitFilter[] filters = (LEGameUnitFilter[])param.GetCustomAttributes(typeof(LEGameUnitFilter), false);

            if (propType == LEBlockPropertyType.PTGameUnit && filters != null && filters.Length >= 1)
            {
                addPropertyGameUnit(param.Name, filters[0].filter);
            }
            else
            {
                addProperty(param.Name, propType);
            }

            if (propType == LEBlockPropertyType.PTString)
            {
                LEStringOptions[] stringOps = (LEStringOptions[])param.GetCustomAttributes(typeof(LEStringOptions), false);
                if(stringOps != null && stringOps.Length>=1)
                {
                    stringOptions.Add(param.Name, stringOps[0]);
                }
            }

            // retrieve old values
            foreach (LEBProperty prop in oldProp)
            {
                // A value is restored only when both name and type match. Switching between two
                // methods that both take a float named time keeps the entered time.
                if (prop.name == param.Name && prop.propertyType == properties[param.Name].propertyType)
                {
                    properties[param.Name].readFrom(prop);
                }
            }
        }
    }

    /// <summary>
    /// Every parameter must map to a property type, except a MessageCallback in the last position.
    /// The result is true only if that trailing callback exists. A method with no parameters
    /// therefore returns false.
    /// </summary>
    bool compatibleMethod(MethodInfo method)
    {
        ParameterInfo[] parameters = method.GetParameters();

        bool foundCallback = false;
        for(int i=0;i<parameters.Length;++i)
        {
            if(parameters[i].ParameterType == typeof(MessageCallback) && parameters[i].Position == parameters.Length-1)
            {
                foundCallback = true;
            }
            else if(!LEBProperty.getPropertyType(parameters[i].ParameterType).HasValue)
            {
                return false;
            }
        }

        return foundCallback;
    }

    /// <summary>
    /// Resolves the method, fills the pooled argument array and invokes the method on the cached
    /// component. Output happens only when the invoked method later calls the callback.
    /// </summary>
    public override bool onActivate()
    {
        if(!_init)
        {
            init();
        }

        MethodInfo selectedMethodInfo=null;

        if (!getMethodInfo(getPropertyMethod(methodNameProperty), out selectedMethodInfo))
        {
            Debug.LogError("Method not found: " + getPropertyMethod(methodNameProperty));
            return false;
        }
     
        MessageCallback callbackFunction = new MessageCallback(callback);

        object[] arguments=null;
        // properties.Count includes MethodName, so the array holds one slot per parameter plus one
        // for the callback. Example: MethodName, a and b give a length of 3, with a and b in slots
        // 0 and 1 and the callback in slot 2.
        if (!pooledMethodArgsArray.TryGetValue(this.properties.Count, out arguments))
        {
            arguments = new object[this.properties.Count];
            pooledMethodArgsArray.Add(this.properties.Count, arguments);
        }
        int i = 0;
        foreach (string prop in properties.Keys)
        {
            if (prop == methodNameProperty)
                continue;

            arguments[i] = getPropertyValue(prop);
            ++i;
        }

        arguments[i] = callbackFunction;

        // The component is looked up only once per reset(true). A failed lookup ends the
        // activation without invoking anything.
        if (!foundMyComponent && !getComponent())
            return false;

        // Exceptions from the invoked method reach here wrapped by reflection. They are logged and
        // swallowed, so the graph keeps running.
        try
        {
            selectedMethodInfo.Invoke(myComponent, arguments);
        }
        catch(Exception e)
        {
            Debug.LogError("Exception in CallMethod for \"" + getPropertyMethod(methodNameProperty)+ "\":");
            Debug.LogException(e);
        }

        return false;
    }

    /// <summary>
    /// Propagates on whichever socket name the called method passes, with its value. The name
    /// should be one of the sockets declared by LogicEngineMethod.
    /// </summary>
    void callback(string socket, object value)
    {
        propagate(socket, true, value);
    }

    public override string stringInfo()
    {
        return "CallMethod: " + getPropertyString(methodNameProperty);
    }

    /// <summary>
    /// Only reset(true) clears anything. The cached component and the init flag go, so the next
    /// activation reruns init and getComponent.
    /// </summary>
    public override void reset(bool reinitialize)
    {
        if (!reinitialize)
            return;

        foundMyComponent = false;
        myComponent=null;
        _init = false;
    }

    /// <summary>
    /// The trailing parameter every callable method must take. value defaults to null for sockets
    /// that carry nothing.
    /// </summary>
    public delegate void MessageCallback(string socket, object value = null);
}

[System.Serializable]
/// <summary>
/// Simple method for making a GameUnt follow a Spline
/// </summary>
public class LEBFollowPath : LEBlock {

    /// <summary>
    /// The running path easing. It is kept so a later activation or reset can stop it.
    /// </summary>
    Easing easing;

    public LEBFollowPath()
    {

    }

	public override void setup()
	{
        addProperty("Target", LEBlockPropertyType.PTGameUnit);
		addProperty("SplineName", LEBlockPropertyType.PTString);
        addProperty("Time", LEBlockPropertyType.PTFloat);
		addProperty("StartNode", LEBlockPropertyType.PTFloat);
		addProperty("EndNode", LEBlockPropertyType.PTFloat);
        addProperty("AlignWithSpeed", LEBlockPropertyType.PTBool);
        addSocket("End", LESocketType.Multiple, null, LESocketMode.Out);
	}

	/// <summary>
	/// Finds the spline unit, clamps the start and end nodes, picks the target and starts a path
	/// easing. End fires only when that easing completes.
	/// </summary>
	public override bool onActivate()
	{
        //find spline
        GameUnitConnector splineGU = SceneManager.Self.getRegisteredGameUnit(getPropertyString("SplineName"), "spline");
        if(splineGU==null)
        {
            Debug.LogError("connector not found: " + getPropertyString("SplineName"));
            return false;
        }

        PathScript path = splineGU.GetComponent<PathScript>();
        if (path == null)
        {
            Debug.LogError("PathScript not found: " + getPropertyString("SplineName"));
            return false;
        }

        float startNode = getPropertyFloat("StartNode");
        float endNode = getPropertyFloat("EndNode");

        // Let N be path.path.Count. A negative start becomes N-2+start, then anything below 1
        // becomes 1. With N=10, start -2 gives 6 and start 0 gives 1.
        if (startNode < 0)
            startNode = path.path.Count - 2 + startNode;

        if (startNode < 1)
            startNode = 1;

        // A negative end becomes N-2+end, and anything below 1 falls back to N-2. With N=10, end
        // -3 gives 5 and end 0 gives 8.
        if (endNode < 0)
            endNode = path.path.Count - 2 + endNode;

        if (endNode < 1)
            endNode = path.path.Count - 2;
        

        float time = getPropertyFloat("Time");
		// A zero or negative Time becomes 0.0001, so the easing always gets a positive duration.
		if (time <= 0)
			time = 0.0001f;

		// Moves the block's own object unless Target names a unit. A named unit that cannot be
		// found aborts the activation.
		Transform target = parentState.parentGraph.myEngine.gameObject.transform;

		if (properties.ContainsKey("Target") && properties["Target"].stringValue != string.Empty)
		{
			GameUnit unit = getPropertyGameUnit("Target");
			if( unit != null)
			{
				target = unit.gameObject.transform;
			}
			else
			{
				Debug.LogError("GameUnit not found: " + properties["Target"].stringValue);
				return false;
			}
		}

        // An easing still running from an earlier activation is removed before the new one starts,
        // so each block drives at most one path at a time.
        if (easing != null && !easing.completed)
        {
            Debug.LogError("easing already running");
            EasingManager.removeEasingImmediate(easing);
        }

        // End propagates from the completion delegate, not on activation.
        easing = Easing.easePath(target, path, time, "FollowPath").alignPathWithSpeed(getPropertyBool("AlignWithSpeed")).pathStartEndNodes(startNode, endNode).setOnEasingComplete(delegate (Easing es)
		{
			propagate("End", true, null);
		});
        
        return false;
	}

	public override string stringInfo()
	{
		return "FollowPath: " + getPropertyString("SplineName");
	}

	/// <summary>
	/// Removes the easing at once whether or not it completed, so a reset stops the movement
	/// mid-path.
	/// </summary>
	public override void reset(bool reinitialize)
	{
        if (easing != null)
        {
            EasingManager.removeEasingImmediate(easing);
        }
        easing = null;
    }

    public override string getDescription()
    {
		return "follow a spline: StartNode/EndNode=0 ignore the property, >=1 node fom start, <0 node from end";
    }
}

[System.Serializable]
public class LEBPlayAnimation : LEBlock {

	public override void setup()
	{
		addProperty("Animation", LEBlockPropertyType.PTString);
	}
    
    public override bool onActivate()
	{
		// Plays the clip named by Animation on the host's Animation component.
		parentState.parentGraph.myEngine.gameObject.GetComponent<Animation>().Play(getPropertyString("Animation"));
		return false;
	}

	public override string stringInfo()
	{
		return "PlayAnimation: " + getPropertyString("Animation");
	}

	public override void reset(bool reinitialize)
	{
	}
}

/// <summary>
/// Remove a Component from the gameObject the block's ouwn
/// </summary>
[System.Serializable]
public class LEBRemoveComponent : LEBlock {

	public override void setup()
	{
		addProperty("ComponentName", LEBlockPropertyType.PTString);
	}
	
	public override bool onActivate()
	{
        string name = getPropertyString("ComponentName");
		// The component is found by its type name. DestroyImmediate removes it at once rather than
		// at the end of the frame.
		Component comp = parentState.parentGraph.myEngine.gameObject.GetComponent(name);

		if(comp!=null)
		{
            UnityEngine.Object.DestroyImmediate(comp);
		}

		return false;
	}

	public override string stringInfo()
	{
		return "RemCompo: "+getPropertyString("ComponentName");
	}

	public override void reset(bool reinitialize)
	{
	}
}

/// <summary>
/// Spawn another GameUnit from the block's own gameUnit, it always spawns active.
/// Probably usefull for breable containers
/// </summary>
[System.Serializable]
public class LEBSpawnGameUnit : LEBlock {

	public override void setup()
	{
        addProperty("GameUnitID", LEBlockPropertyType.PTString);
        addProperty("DummyPoint", LEBlockPropertyType.PTString);
	}

	public override bool onActivate()
	{
        // DummyPoint is a child path under the host's transform. If it is missing, nothing is
        // spawned and nothing is logged.
        Transform point = parentState.parentGraph.myEngine.gameObject.transform.Find(getPropertyString("DummyPoint"));
        if(point!=null)
        {
            GameUnitFactory.instantiateGameUnit(getPropertyString("GameUnitID"), point.position, point.rotation, false);
        }
        return false;
	}

	public override string stringInfo()
	{
		return "SpawnGU: " + getPropertyString("GameUnitID");
	}

	public override void reset(bool reinitialize)
	{
	}
}


[System.Serializable]
public class LEBSpawnPrefab : LEBlock
{

    public override void setup()
    {
        addProperty("PrefabName", LEBlockPropertyType.PTString);
    }

    public override bool onActivate()
    {
        // The prefab spawns at the host's own position and rotation.
        Transform point = parentState.parentGraph.myEngine.gameObject.transform;
        SceneManager.Self.NewAddGamePrefab(getPropertyString("PrefabName"), point.position, point.rotation);
        return false;
    }

    public override string stringInfo()
    {
        return "SpawnPrefab: " + getPropertyString("PrefabName");
    }

    public override void reset(bool reinitialize)
    {
    }
}

/// <summary>
/// Move a child using easing class
/// </summary>
[System.Serializable]
public class LEBTranslatePosition : LEBlock {

    Easing easing;

    public override void setup()
	{
		addProperty("Direction", LEBlockPropertyType.PTVector3);
		addProperty("Child", LEBlockPropertyType.PTString);
		addProperty("Time", LEBlockPropertyType.PTFloat);
	}

	public override bool onActivate()
	{
		// Child is a path under the host's transform. If it is missing, nothing moves.
		Transform child = parentState.parentGraph.myEngine.gameObject.transform.Find(getPropertyString("Child"));

		if (child != null)
		{
            // A movement still running from an earlier activation is removed before the new one
            // starts.
            if (easing != null && !easing.completed)
            {
                Debug.LogError("easing already running");
                EasingManager.removeEasingImmediate(easing);
            }

            // Moves linearly in local space from the current local position by Direction over
            // Time. A child at (0,1,0) with Direction (2,0,0) ends at (2,1,0). Each activation
            // adds Direction again from wherever the child is.
            easing = Easing.easeToPosition(child, child.transform.localPosition, child.transform.localPosition + getPropertyVector3("Direction"), getPropertyFloat("Time"), EasingType.Linear, Space.Self);
		}

		return false;
	}
    
	public override string stringInfo()
	{
		return "TranslatePosition " + getPropertyString("Child");
	}

	public override void reset(bool reinitialize)
	{
        if (easing != null) {
            EasingManager.removeEasingImmediate(easing);
        }
        easing = null;
	}
}

/// <summary>
/// Cool block for checking conditionals
/// </summary>
[System.Serializable]
public class LEBAnd : LEBlock
{
	/// <summary>
	/// One flag per input socket, set by onInputSocket. It is not serialized and is rebuilt all
	/// false by refreshSockets.
	/// </summary>
	[NonSerialized]
	public bool[] states;

	/// <summary>
	/// Default for the Inputs property, then overwritten by refreshSockets with the current Inputs
	/// value.
	/// </summary>
	public int numInput = 2;

	public override void setup()
	{
		addSocket("True", LESocketType.Multiple, null, LESocketMode.Out);
		addSocket("False", LESocketType.Multiple, null, LESocketMode.Out);
		addProperty("Inputs", LEBlockPropertyType.PTInt, numInput);
		properties["Inputs"].canLinkVaraible = false;
        addProperty("PropagateOnInput", LEBlockPropertyType.PTBool);
    }

	public override void init()
	{
		refreshSockets();
	}

	/// <summary>
	/// The sockets are True, False, plus inputs named "0".."n-1", so sockets.Count - 2 is the input
	/// count. Going from 3 inputs to 1 deletes "1" and "2". Going from 1 to 4 adds "1", "2" and
	/// "3". All input flags are cleared on every rebuild.
	/// </summary>
	void refreshSockets()
	{
		numInput = getPropertyInt("Inputs");
		states = new bool[numInput];

		List<LESocket> deleteSockets = new List<LESocket>();
		// Sockets to delete are collected first, so the loop bound, read from sockets.Count, does
		// not shrink while iterating.
		for (int i = numInput; i < sockets.Count - 2; ++i)
		{
			deleteSockets.Add(sockets[i.ToString()]);
		}

		foreach (LESocket sock in deleteSockets)
		{
			sock.disconnect();
			sockets.Remove(sock.name);
		}

		for (int i = sockets.Count - 2; i < numInput; ++i)
		{
			addSocket(i.ToString(), LESocketType.Multiple, null, LESocketMode.In);
		}
	}

	/// <summary>
	/// True fires only if every input has received a value since the last reset(true). Otherwise
	/// False fires. With zero inputs the array is empty and True fires.
	/// </summary>
	public override bool onActivate()
	{
		for (int i = 0; i < states.Length; ++i)
		{
			if (!states[i])
			{
				propagate("False", false, null);
				return false;
			}
		}

		propagate("True", false, null);

		return false;
	}

	public override void onInputSocket(string name, object value)
	{
		// The socket name is parsed as the input index. The flag stays set until reset(true).
		states[int.Parse(name)] = true;

        // With PropagateOnInput set, every input re-evaluates the block, so False can fire
        // repeatedly until the last input arrives.
        if (getPropertyBool("PropagateOnInput"))
        {
            onActivate();
        }
    }

	public override string stringInfo()
	{
		return "And";
	}

	public override void reset(bool reinitialize)
	{
		// reset(false) keeps the input flags. Only a reinitializing reset clears them.
		if (!reinitialize)
			return;

		if (states == null)
			return;

		for (int i = 0; i < states.Length; ++i)
		{
			states[i] = false;
		}
	}

	public override void onPropertyValueChange(string name)
	{
		if (name == "Inputs")
		{
			refreshSockets();
		}
	}
}

[System.Serializable]
public class LEBCheckAchievement: LEBlockGameUnitOwned
{
	/// <summary>
	/// Serves as the dropdown for AchievementType. Each entry matches one switch case in
	/// onActivate.
	/// </summary>
	string[] Achievements = {"CharacterUnlock","VillageRebuild","DungeonLicenses","WorldWonders"};

	public override void setup()
	{
        addProperty("AchievementType", LEBlockPropertyType.PTString);
	}

	public override bool onActivate()
	{
		// Each known type copies a count from UnlocksManager into its player stat. Unknown types
		// do nothing. The block has no sockets, so nothing propagates afterward.
		switch (getPropertyString("AchievementType")) {

			case "CharacterUnlock":

			PlayerProfileManager.Self.setStat ("charUnlocks", UnlocksManager.obtainedCharacters ());

			break;

			case "VillageRebuild":

			PlayerProfileManager.Self.setStat ("villageRebuilt", UnlocksManager.obtainedVillageParts ());

			break;

			case "DungeonLicenses":

			PlayerProfileManager.Self.setStat ("dungeonLicenses", UnlocksManager.obtainedLicences ());

			break;

			case "WorldWonders":

			PlayerProfileManager.Self.setStat ("worldItemsVisited", UnlocksManager.obtainedWorldWonders ());

			break;

			default:
			
			break;

		}


		return false;
	}

	 public override string[] getPropertyOptions(string name)
    {
        if (name == "AchievementType")
        {
            return Achievements;
        }
        return null;
    }
}
