/*
 * Variable that forwards type checks and reads to linkedVariable. Unlike the external link, that
 * reference is serialized with the graph, while the connected probe is kept only at runtime. With
 * no link it reports incompatible and yields null.
 */
using UnityEngine;

[System.Serializable]
public class LEVInternalLink : LEVariable {
	public LEVariable linkedVariable;
	[System.NonSerialized] public LEVProbe connectedProbe;
	
	public LEGraphElement parent;//serve per la compatibilita tra versioni
	
	public LEVInternalLink(string name, LEGraphElement parent) {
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
