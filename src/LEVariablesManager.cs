/*
 * Static registry of variable class names, grouped for the editor and seeded in the static
 * constructor with five built-in Generic kinds. instantiateVariable creates a variable from its
 * class name by reflection and calls setup with the graph element name.
 */
using UnityEngine;
using System.Collections.Generic;

public class LEVariablesManager
{
    static Dictionary<string,List<string>> variables;
    static List<string> variableKeys;

    static LEVariablesManager() {
        variables = new Dictionary<string,List<string>>();
        variableKeys=new List<string>();

        addVariable("Generic","LEVLocal");
        addVariable("Generic","LEVGlobal");
		addVariable("Generic","LEVSavegameData");
		addVariable("Generic","LEVRPGStat");
		addVariable("Generic","LEVMonobehaviourProperty");
    }

    public static void addVariable(string variableGroup, string className) {
        // variableKeys keeps groups in the order they were first added, which a Dictionary does
        // not promise. Repeated class names within a group are not filtered out.
        if (!variables.ContainsKey(variableGroup)) {
            variables[variableGroup]=new List<string>();
            variableKeys.Add(variableGroup);
        }

        variables[variableGroup].Add(className);
    }

    public static List<string> getVariableGroups() {
        return variableKeys;
    }

    public static List<string> getVariablesForGroup(string groupName) {
        // Throws KeyNotFoundException for an unknown group.
        return variables[groupName];
    }

    public static LEVariable instantiateVariable(string variableName, string graphElementName) {
        // The name must resolve through Type.GetType; if it does not, elemType is null and
        // CreateInstance throws.
        System.Type elemType=System.Type.GetType(variableName);
        			
        LEVariable res=(LEVariable)System.Activator.CreateInstance(elemType);
        res.setup(graphElementName);
        return res;
    }

    
}
