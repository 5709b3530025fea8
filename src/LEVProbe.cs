/*
 * Variable standing for a subgraph's input or output. An output probe registers its retypeable
 * Value property and answers from it. An input probe forwards to probeVariable, the variable wired
 * in from outside, and falls back to its hidden property when nothing is wired.
 */
using UnityEngine;

[System.Serializable]
public class LEVProbe : LEVariable{
	private LEBProperty probeProperty;
	[System.NonSerialized] public LEVariable probeVariable;//link alla variabile conessa alla sonda probe-> impedisco la serializzazione!
	public ProbeMode probeMode;
	
		public LEVProbe(ProbeMode _mode) {
		probeMode=_mode;
		
		probeProperty=new LEBProperty("Value");		
		probeProperty.propertyType=LEBlockPropertyType.PTFloat;		
		
		// Only output probes register Value, so an input probe shows no editable value.
		if (probeMode==ProbeMode.OutputProbe) {
			properties.Add("Value",probeProperty);
			probeProperty.canChangeType=true;
		}
	}

	public override bool compatibleReturnValue (LEBlockPropertyType returnType) {
		switch(probeMode) {
			case ProbeMode.OutputProbe:
			if (returnType==probeProperty.propertyType)
				return true;

			return false;

			case ProbeMode.InputProbe:
			// An input probe with nothing wired reports incompatible, yet _getValue still answers
			// from the fallback property.
			if (probeVariable!=null)
				return probeVariable.compatibleReturnValue(returnType);
			else
				return false;
		}
		
		return false;
	}
	
	protected override object _getValue (LEBlockPropertyType returnType) {
		
		switch(probeMode) {
			case ProbeMode.OutputProbe:
				return probeProperty.getValue();

			case ProbeMode.InputProbe:
				if (probeVariable!=null) {
					return probeVariable.getValue(returnType);
				} else {
					// The fallback property takes on the requested type before it is read.
					probeProperty.propertyType=returnType;
					return probeProperty.getValue();
				}
		}
				
		return null;
	}
	
	public override string getInfo () {
		if (probeMode==ProbeMode.InputProbe)
			return "INPUT VARIABLE";
		else
			return "OUTPUT VARIABLE";
	}
}
