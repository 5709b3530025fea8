/*
 * Pairs an id with a property. LEBReciveValue accepts one as the active parameter and matches its
 * id against DesiredId.
 */
using UnityEngine;
using System;

[System.Serializable]
public class LEBPropertyValue
{
	public string id;
    public LEBProperty value;
}
