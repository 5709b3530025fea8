/*
 * Component that stores a scene name as a string on a GameObject.
 */
using UnityEngine;

public class GameObjectSceneConnector : MonoBehaviour 
{
	public string scene;
}
