/*
 * Serializable savedata property types, from Float at 0 through ByteData at 5.
 */
using System;

[Serializable]
public enum SavedataPropertyType
{
	Float,
	String,
	Bool,
	Int,
	Vector3,
	ByteData
}
