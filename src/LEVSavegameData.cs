/*
 * Variable that reads a saved profile value by its Id. The TypeHolder property holds no data; its
 * retypeable type only picks which typed getter to call.
 */
using UnityEngine;

[System.Serializable]
public class LEVSavegameData : LEVariable{

	public LEVSavegameData() {
		addProperty("Id",LEBlockPropertyType.PTString);
		addProperty("TypeHolder",LEBlockPropertyType.PTBool);
		properties["TypeHolder"].canChangeType=true;
	}

    public override bool compatibleReturnValue (LEBlockPropertyType returnType) {
        // Compatible with any requested type as long as the Id exists in the savegame; the
        // requested type itself is not compared.
        if (TorletraProfileSavegame.containsDataVariable(getPropertyString("Id"))) {
            return true;
        }
        return false;
    }
	
	protected override object _getValue (LEBlockPropertyType returnType) {
		// Graphs saved before TypeHolder existed lack that key, so they always read a bool. A
		// TypeHolder type other than bool, string, float or int falls through and returns null.
		if (this.properties.ContainsKey("TypeHolder")) {		
			switch(properties["TypeHolder"].propertyType) {
				case LEBlockPropertyType.PTBool: return TorletraProfileSavegame.GetSavedBool(getPropertyString("Id"));
				case LEBlockPropertyType.PTString: return TorletraProfileSavegame.GetSavedString(getPropertyString("Id"));
				case LEBlockPropertyType.PTFloat: return TorletraProfileSavegame.GetSavedFloat(getPropertyString("Id"));
				case LEBlockPropertyType.PTInt: return TorletraProfileSavegame.GetSavedInt(getPropertyString("Id"));
			}
		} else {
			//vecchia versione, puo esserrci solo un bool...
			return TorletraProfileSavegame.GetSavedBool(getPropertyString("Id"));
		}
		return null;
	}
	
	public override string getInfo () {
		return "SavegameData "+getPropertyString("Id");
	}
}
