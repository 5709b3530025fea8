/*
 * Variable that reads a global property, looked up through GlobalVariablesManager by its Group and
 * Name strings on every call.
 */
using UnityEngine;

[System.Serializable]
public class LEVGlobal : LEVariable{

    public LEVGlobal() {
        addProperty("Group",LEBlockPropertyType.PTString);
        addProperty("Name",LEBlockPropertyType.PTString);
    }

    /// <summary>
    /// The lookup runs on every call, so a change to Group or Name takes effect at once.
    /// </summary>
    LEBProperty getGlobalProp() {
        return GlobalVariablesManager.Self.getProperty(getPropertyString("Group"),getPropertyString("Name"));
    }

    public override bool compatibleReturnValue (LEBlockPropertyType returnType) {
		LEBProperty p=getGlobalProp();
		if (p==null)
			return false;
		
		// The global's declared type must match exactly; no conversion is accepted.
		if (returnType==p.propertyType)
			return true;
		
		return false;
	}
	
	protected override object _getValue (LEBlockPropertyType returnType) {
		return getGlobalProp().getValue();
	}
	
	public override string getInfo () {
		return "GLOBAL "+getPropertyString("Group")+"."+getPropertyString("Name");
	}
}
