/*
 * Graph-local variable holding one retypeable Value property, float by default. init takes a
 * snapshot of Value once per instance, into the field that matches its current type, and
 * reset(true) writes that snapshot back; reset(false) keeps the current value. The snapshot fields
 * are not serialized, so each deserialized copy takes its own snapshot on its first init.
 */
using UnityEngine;

[System.Serializable]
public class LEVLocal : LEVariable {
	/// <summary>
	/// Guards the snapshot, so later init calls, including recycled re-inits, don't overwrite the
	/// starting value with a runtime one.
	/// </summary>
	[System.NonSerialized] bool initDone;
	[System.NonSerialized] bool originalValueBool;
	[System.NonSerialized] string originalValueString;
	[System.NonSerialized] int originalValueInt;
	[System.NonSerialized] float originalValueFloat;
	[System.NonSerialized] Vector3 originalValueVector3;

	public LEVLocal() {
		LEBProperty p=new LEBProperty("Value");
		p.propertyType=LEBlockPropertyType.PTFloat;		
		properties.Add("Value",p);
		// Lets the editor switch the type of Value; both the snapshot and the reset switch on
		// whatever type is current.
		p.canChangeType=true;
	}
	
	public override bool compatibleReturnValue (LEBlockPropertyType returnType) {
		// Only an exact type match counts; a float variable is not offered for an int request.
		if (returnType==properties["Value"].propertyType)
			return true;
		
		return false;
	}
	
	protected override object _getValue (LEBlockPropertyType returnType) {
		return properties["Value"].getValue();
	}
	
	public override string getInfo () {
		return "LOCAL";
	}
	
	public override void init (bool recycledElement = false) {
		base.init (recycledElement);

		//storo i valori di default delle variabili. per poter resettare.
		
		if (!initDone) {
			initDone=true;
			//recupero il valore di default per il tipo di variabile
			switch(properties["Value"].propertyType) {
				case LEBlockPropertyType.PTBool: originalValueBool=properties["Value"].boolValue; break;
				case LEBlockPropertyType.PTString: originalValueString=properties["Value"].stringValue; break;
				case LEBlockPropertyType.PTInt: originalValueInt=properties["Value"].intValue; break;
				case LEBlockPropertyType.PTFloat: originalValueFloat=properties["Value"].floatValue; break;
				case LEBlockPropertyType.PTVector3: originalValueVector3=properties["Value"].vector3Value.ToVector3(); break;
				case LEBlockPropertyType.PTMethod: originalValueString=properties["Value"].stringValue; break;
				case LEBlockPropertyType.PTCatalog: originalValueString=properties["Value"].stringValue; break;
				case LEBlockPropertyType.PTGameUnit: originalValueString=properties["Value"].stringValue; break;
			}
		}
		
	}
	
	public override void reset (bool reinitialize=false) {
		// A plain reset keeps the value across a run; only a reinitializing reset restores the
		// starting value.
		if (!reinitialize)
			return;
		
		//resetto le variabili
		switch(properties["Value"].propertyType) {
			case LEBlockPropertyType.PTBool: properties["Value"].boolValue=originalValueBool; break;
			case LEBlockPropertyType.PTString: properties["Value"].stringValue=originalValueString; break;
			case LEBlockPropertyType.PTInt: properties["Value"].intValue=originalValueInt; break;
			case LEBlockPropertyType.PTFloat: properties["Value"].floatValue=originalValueFloat; break;
			// The stored vector is updated in place with Set rather than replaced by a new one.
			case LEBlockPropertyType.PTVector3: properties["Value"].vector3Value.Set(originalValueVector3); break;
			case LEBlockPropertyType.PTMethod: properties["Value"].stringValue=originalValueString; break;
			case LEBlockPropertyType.PTCatalog: properties["Value"].stringValue=originalValueString; break;
			case LEBlockPropertyType.PTGameUnit: properties["Value"].stringValue=originalValueString; break;
		}
	}
}
