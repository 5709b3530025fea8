/*
 * ok this is a bit artificious
 * a Property usually is just added to the Block via a property slot
 * the PropertyValue is usually specific to an instance of a block (althrough they can be linked)
 * but decoding enums is not a feature of the block itself (this obviously depends by the enumerable)
 * but to have an extension handle special propertes like enumerators
 */

public interface LEIPropertiesContainer
{
	/// <summary>
	/// Lets a block hand enum-like property handling to an extension, which supplies the choices
	/// for a named property.
	/// </summary>
	void onPropertyValueChange(string name);
	string[] getPropertyOptions(string name);
}
