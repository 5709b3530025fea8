using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// IMGUI helpers shared by the level editor's windows: labelled fields that return the edited
/// value, a property list editor for logic-engine properties, and one modal "name selector" that
/// asks for a name (a text field, or a pick from a list) and hands it to a callback. The selector
/// is drawn by updateGUI, which every window that can open it calls once per GUI pass.
/// </summary>
public static class LEGUIHelper {
    const int nameSelectorWindowID = 99400;

    public static bool nameSelectorOpened;
    public static Rect nameSelectorRect = new Rect(0, 0, 300, 350);

    static string nameSelectorTitle = string.Empty;
    static selecNameDelegate nameSelectorCallback;
    static string[] nameSelectorNames;
    static object nameSelectorParam;
    static string nameSelectorText = string.Empty;
    static Vector2 nameSelectorScroll;
    static int drawnFrame = -1;
    static EventType drawnEvent;

    /// <summary>
    /// Text typed into a number field, kept with the value it was typed over, so "1." or "-" can be
    /// typed although they read back as another number or none. It is shown while the field's
    /// value is still that value.
    /// </summary>
    static Dictionary<string, KeyValuePair<string, string>> typedTexts = new Dictionary<string, KeyValuePair<string, string>>();

    /// <summary>
    /// Opens the selector, replacing one already open. With names, the user picks one of them
    /// (filtered by a search field); without, a name is typed. The callback gets the name and
    /// param; Cancel closes without calling it. The selector is closed before the callback runs,
    /// so the callback may open the next selector.
    /// </summary>
    public static void openNameSelector(string title, selecNameDelegate callback, string[] names = null, object param = null) {
        nameSelectorTitle = title;
        nameSelectorCallback = callback;
        nameSelectorNames = names;
        nameSelectorParam = param;
        nameSelectorText = string.Empty;
        nameSelectorScroll = Vector2.zero;
        nameSelectorRect = new Rect(Screen.width / 2 - 150, Screen.height / 2 - 175, 300, names == null ? 110 : 350);
        nameSelectorOpened = true;
    }

    /// <summary>
    /// Draws the name selector when it is open. Several windows may call this in the same GUI
    /// pass; only the first call of each event draws it.
    /// </summary>
    public static void updateGUI() {
        if (!nameSelectorOpened)
            return;
        if (drawnFrame == Time.frameCount && drawnEvent == Event.current.rawType)
            return;
        drawnFrame = Time.frameCount;
        drawnEvent = Event.current.rawType;
        nameSelectorRect = GUI.ModalWindow(nameSelectorWindowID, nameSelectorRect, nameSelectorWindow, nameSelectorTitle);
    }

    static void nameSelectorWindow(int id) {
        GUI.DragWindow(new Rect(0, 0, 10000, 20));
        GUILayout.BeginVertical();
        string selected = null;
        bool cancel = false;

        if (nameSelectorNames == null) {
            GUI.SetNextControlName("LEGUIHelperName");
            nameSelectorText = GUILayout.TextField(nameSelectorText);
            GUI.FocusControl("LEGUIHelperName");
            bool enter = Event.current.type == EventType.KeyDown &&
                         (Event.current.keyCode == KeyCode.Return || Event.current.keyCode == KeyCode.KeypadEnter);
            GUILayout.BeginHorizontal();
            // An empty name is not accepted.
            if ((GUILayout.Button("Ok") || enter) && nameSelectorText.Trim() != string.Empty)
                selected = nameSelectorText.Trim();
            if (GUILayout.Button("Cancel"))
                cancel = true;
            GUILayout.EndHorizontal();
        } else {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Search", GUILayout.Width(50));
            nameSelectorText = GUILayout.TextField(nameSelectorText);
            GUILayout.EndHorizontal();
            nameSelectorScroll = GUILayout.BeginScrollView(nameSelectorScroll);
            foreach (string name in nameSelectorNames) {
                if (name == null)
                    continue;
                if (nameSelectorText != string.Empty && name.ToLower().IndexOf(nameSelectorText.ToLower()) < 0)
                    continue;
                if (GUILayout.Button(name)) {
                    selected = name;
                    break;
                }
            }
            GUILayout.EndScrollView();
            if (GUILayout.Button("Cancel"))
                cancel = true;
        }
        GUILayout.EndVertical();

        if (cancel) {
            closeNameSelector();
        } else if (selected != null) {
            selecNameDelegate callback = nameSelectorCallback;
            object param = nameSelectorParam;
            closeNameSelector();
            if (callback != null)
                callback(selected, param);
        }
    }

    static void closeNameSelector() {
        nameSelectorOpened = false;
        nameSelectorCallback = null;
        nameSelectorNames = null;
        nameSelectorParam = null;
        GUI.FocusControl(string.Empty);
    }

    public static float floatField(string label, float value) {
        GUILayout.BeginHorizontal();
        GUILayout.Label(label);
        value = floatValue(label, value);
        GUILayout.EndHorizontal();
        return value;
    }

    public static int intField(string label, int value) {
        GUILayout.BeginHorizontal();
        GUILayout.Label(label);
        value = intValue(label, value);
        GUILayout.EndHorizontal();
        return value;
    }

    public static string stringField(string label, string value) {
        GUILayout.BeginHorizontal();
        GUILayout.Label(label);
        value = GUILayout.TextField(value ?? string.Empty, GUILayout.MinWidth(80));
        GUILayout.EndHorizontal();
        return value;
    }

    /// <summary>
    /// A labelled button showing value; clicking it opens the name selector on options, and the
    /// pick reaches the caller through callback (a later GUI pass), so this returns value as it
    /// is.
    /// </summary>
    public static string listField(string label, string value, string[] options, selecNameDelegate callback) {
        GUILayout.BeginHorizontal();
        GUILayout.Label(label);
        if (GUILayout.Button(string.IsNullOrEmpty(value) ? "..." : value) && !nameSelectorOpened)
            openNameSelector(label, callback, options);
        GUILayout.EndHorizontal();
        return value;
    }

    static string numberText(string key, string valueText) {
        KeyValuePair<string, string> typed;
        if (typedTexts.TryGetValue(key, out typed) && typed.Value == valueText)
            return typed.Key;
        return valueText;
    }

    static float floatValue(string key, float value) {
        string valueText = value.ToString(CultureInfo.InvariantCulture);
        string text = numberText(key, valueText);
        string edited = GUILayout.TextField(text, GUILayout.Width(60));
        if (edited != text) {
            float parsed;
            if (float.TryParse(edited, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
                value = parsed;
            typedTexts[key] = new KeyValuePair<string, string>(edited, value.ToString(CultureInfo.InvariantCulture));
        }
        return value;
    }

    static int intValue(string key, int value) {
        string valueText = value.ToString(CultureInfo.InvariantCulture);
        string text = numberText(key, valueText);
        string edited = GUILayout.TextField(text, GUILayout.Width(60));
        if (edited != text) {
            int parsed;
            if (int.TryParse(edited, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed))
                value = parsed;
            typedTexts[key] = new KeyValuePair<string, string>(edited, value.ToString(CultureInfo.InvariantCulture));
        }
        return value;
    }

    static string propertyKey(LEBProperty property, string part) {
        return RuntimeHelpers.GetHashCode(property) + "." + part;
    }

    /// <summary>
    /// One row per property: its name, then an editor for its type, or the variable it is linked
    /// to. container (a block or variable, may be null) supplies option lists (getPropertyOptions)
    /// and is told of every change (onPropertyValueChange). With an editor, properties that may be
    /// linked get a button that links them to a variable picked in the editor, and the editor is
    /// told where each row is. exposable with a graph adds a toggle that exposes the property on
    /// that graph, so a parent graph using it as a sub-graph can set it.
    /// </summary>
    public static void drawPropertyList(List<LEBProperty> properties, LEIPropertiesContainer container, LogicEngineEditor editor, bool exposable, LogicEngineGraph graph) {
        if (properties == null)
            return;
        // A change may add or remove properties (e.g. a Count property), so a copy is walked.
        foreach (LEBProperty property in properties.ToArray()) {
            GUILayout.BeginHorizontal();
            GUILayout.Label(property.name, GUILayout.Width(90));

            bool changed = false;
            if (property.linkedVariable != null) {
                GUI.color = property.isLinkedVariableCompatible() ? Color.cyan : Color.red;
                GUILayout.Label("[" + property.linkedVariable.name + "]");
                GUI.color = Color.white;
                if (GUILayout.Button("x", GUILayout.Width(20))) {
                    property.unlinkVariable();
                    changed = true;
                }
            } else {
                if (property.canChangeType)
                    changed |= drawTypeSelector(property);
                changed |= drawValue(property, container, editor);
                if (editor != null && property.canLinkVaraible && GUILayout.Button("v", GUILayout.Width(20)))
                    editor.beginVariableLink(property);
            }

            if (exposable && graph != null) {
                bool exposed = graph.isPropertyExposed(property);
                if (GUILayout.Toggle(exposed, "exp", GUILayout.Width(45)) != exposed) {
                    if (exposed)
                        graph.hideProperty(property);
                    else
                        graph.exposeProperty(property);
                    changed = true;
                }
            }
            GUILayout.EndHorizontal();

            if (editor != null)
                editor.propertyDrawn(property, GUILayoutUtility.GetLastRect());
            if (changed) {
                if (editor != null)
                    editor.changed = true;
                if (container != null)
                    container.onPropertyValueChange(property.name);
            }
        }
    }

    static readonly LEBlockPropertyType[] changeableTypes = new LEBlockPropertyType[] {
        LEBlockPropertyType.PTFloat, LEBlockPropertyType.PTInt, LEBlockPropertyType.PTBool,
        LEBlockPropertyType.PTString, LEBlockPropertyType.PTVector3
    };

    /// <summary>
    /// A button naming the type; each click moves to the next of the value types.
    /// </summary>
    static bool drawTypeSelector(LEBProperty property) {
        string typeName = property.propertyType.ToString().Substring(2);
        if (!GUILayout.Button(typeName, GUILayout.Width(55)))
            return false;
        int index = System.Array.IndexOf(changeableTypes, property.propertyType);
        property.propertyType = changeableTypes[(index + 1) % changeableTypes.Length];
        return true;
    }

    static bool drawValue(LEBProperty property, LEIPropertiesContainer container, LogicEngineEditor editor) {
        string[] options = container != null ? container.getPropertyOptions(property.name) : null;
        if (options != null) {
            if (GUILayout.Button(string.IsNullOrEmpty(property.stringValue) ? "..." : property.stringValue) && !nameSelectorOpened) {
                openNameSelector(property.name, delegate(string name, object param) {
                    setPicked(property, container, editor, name);
                }, options);
            }
            return false;
        }

        switch (property.propertyType) {
            case LEBlockPropertyType.PTFloat: {
                float value = floatValue(propertyKey(property, "f"), property.floatValue);
                if (value == property.floatValue)
                    return false;
                property.floatValue = value;
                return true;
            }
            case LEBlockPropertyType.PTInt: {
                int value = intValue(propertyKey(property, "i"), property.intValue);
                if (value == property.intValue)
                    return false;
                property.intValue = value;
                return true;
            }
            case LEBlockPropertyType.PTBool: {
                bool value = GUILayout.Toggle(property.boolValue, string.Empty);
                if (value == property.boolValue)
                    return false;
                property.boolValue = value;
                return true;
            }
            case LEBlockPropertyType.PTVector3: {
                Vector3 old = property.vector3Value.ToVector3();
                Vector3 value = old;
                value.x = floatValue(propertyKey(property, "x"), value.x);
                value.y = floatValue(propertyKey(property, "y"), value.y);
                value.z = floatValue(propertyKey(property, "z"), value.z);
                if (value == old)
                    return false;
                property.vector3Value.Set(value);
                return true;
            }
            case LEBlockPropertyType.PTCatalog: {
                // A catalog key, typed or picked from the loaded catalog.
                bool changed = drawText(property);
                if (GUILayout.Button("...", GUILayout.Width(25)) && !nameSelectorOpened && CatalogManager.Self != null) {
                    openNameSelector(property.name, delegate(string name, object param) {
                        setPicked(property, container, editor, name);
                    }, CatalogManager.Self.getKeys());
                }
                return changed;
            }
            case LEBlockPropertyType.PTGameUnit: {
                // The logic id of a unit of the scene, picked from the units whose name contains
                // the property's filter.
                bool changed = drawText(property);
                if (GUILayout.Button("...", GUILayout.Width(25)) && !nameSelectorOpened && SceneManager.Self != null) {
                    openNameSelector(property.name, delegate(string name, object param) {
                        setPicked(property, container, editor, name);
                    }, gameUnitIds(property.gameUnitFilter));
                }
                return changed;
            }
            default:
                return drawText(property);
        }
    }

    /// <summary>
    /// A value picked in the name selector arrives in a later GUI pass, so the change is reported
    /// here.
    /// </summary>
    static void setPicked(LEBProperty property, LEIPropertiesContainer container, LogicEngineEditor editor, string value) {
        property.stringValue = value;
        if (editor != null)
            editor.changed = true;
        if (container != null)
            container.onPropertyValueChange(property.name);
    }

    static bool drawText(LEBProperty property) {
        string value = GUILayout.TextField(property.stringValue ?? string.Empty, GUILayout.MinWidth(80));
        if (value == property.stringValue)
            return false;
        property.stringValue = value;
        return true;
    }

    static string[] gameUnitIds(string filter) {
        List<string> ids = new List<string>();
        foreach (GameUnit unit in SceneManager.Self.gameUnits) {
            if (unit == null || string.IsNullOrEmpty(unit.gameUnitLogicID))
                continue;
            if (!string.IsNullOrEmpty(filter) && (unit.gameUnitName == null || unit.gameUnitName.IndexOf(filter, System.StringComparison.OrdinalIgnoreCase) < 0))
                continue;
            ids.Add(unit.gameUnitLogicID);
        }
        ids.Sort();
        return ids.ToArray();
    }
}
