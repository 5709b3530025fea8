/*
 * Serializable record that pairs an object index and type with a parent index and type.
 */
using System;
using UnityEngine;

[Serializable]
public struct GameObjectParentEditorSavedata
{
    public int objectI;
    public SceneObjectType objectType;
    public int parentI;
    public SceneObjectType parentType;
}
