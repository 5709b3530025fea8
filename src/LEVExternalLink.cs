/*
 * Variable that forwards type checks and reads to another variable assigned at runtime.
 * linkedVariable is not serialized, so after loading the link reports incompatible and yields null
 * until it is assigned again.
 */
using UnityEngine;

[System.Serializable]
public class LEVExternalLink : LEVariable {
	[System.NonSerialized] public LEVariable linkedVariable;
	public LEGraphElement parent;//serve per la compatibilita tra versioni
	
	public LEVExternalLink(string name, LEGraphElement parent) {
		this.name=name;
		this.parent=parent;
	}

	public override bool compatibleReturnValue (LEBlockPropertyType returnType) {
		if (linkedVariable!=null)
			return linkedVariable.compatibleReturnValue(returnType);
		else
			return false;
	}
	
	protected override object _getValue (LEBlockPropertyType returnType) {
		if (linkedVariable!=null)
			return linkedVariable.getValue(returnType);
		else 
			return null;
	}
	
	public override string getInfo () {
		return "DONT USE ME";
	}
}
