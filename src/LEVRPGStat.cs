/*
 * Variable that reads one computed RPG stat of the game unit attached to the engine's GameObject,
 * indexed by the integer Group and Stat properties.
 */
using UnityEngine;

[System.Serializable]
public class LEVRPGStat : LEVariable{

    public LEVRPGStat() {
        LEBProperty p=new LEBProperty("Group");
    	p.propertyType=LEBlockPropertyType.PTInt;		
        properties.Add("Group",p);

        p=new LEBProperty("Stat");
    	p.propertyType=LEBlockPropertyType.PTInt;		
        properties.Add("Stat",p);
    }

    public override bool compatibleReturnValue (LEBlockPropertyType returnType) {
        // Accepts int and string requests only; the stat value is returned as stored, with no
        // conversion.
        if (returnType==LEBlockPropertyType.PTInt||returnType==LEBlockPropertyType.PTString)
            return true;
        else
            return false;
    }

    protected override object _getValue (LEBlockPropertyType returnType) {
        GameUnitConnector c=this.parentGraph.myEngine.gameObject.GetComponent<GameUnitConnector>();
        // Group picks the outer table entry and Stat the inner one. A GameUnitConnector component
        // must be present on the engine's object.
        return c.gameUnit.rpgUnit.computedStats[(int)(int)properties["Group"].getValue()][(int)properties["Stat"].getValue()];
    }

    public override string getInfo () {
        return "RPG stat";
    }
}
