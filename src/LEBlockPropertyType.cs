/*
 * Serializable block property types, from PTFloat at 0 through PTGameUnit at 7.
 */
using UnityEngine;

[System.Serializable]
public enum LEBlockPropertyType
{
	PTFloat,
	PTString,
	PTBool,
	PTInt,
	PTVector3,
	PTMethod,
	PTCatalog,
	PTGameUnit
}
