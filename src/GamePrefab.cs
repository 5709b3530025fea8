/*
 * Scene object holding a game unit reference and a save flag.
 */
using UnityEngine;
using System.Xml.Serialization;


public class GamePrefab : SceneObject{
	public GameUnit gameUnit;
	public bool save = true;

}
