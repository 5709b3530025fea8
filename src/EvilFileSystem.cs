/*
 * A scene component creates the file-system layer in Awake: it adds an EvilFileSystemGeneric to
 * its own GameObject, stores it in the static _self that Self returns, initializes it and logs its
 * type. Every platform case, default included, adds the same type, and Self stays null until this
 * Awake has run.
 */
using UnityEngine;

public class EvilFileSystem : MonoBehaviour {
    public static EvilFileSystemGeneric _self;

    public EvilFileSystem(){

    }

    public static EvilFileSystemGeneric Self{
        get{
            return _self;
        }
    }

    public bool debug;
    public bool forcePCInEditor;

    void Awake(){

        switch (GameOptions.Self.getBuildPlatform())
        {
            case GameOptions.BuildPlatform.PC:
                _self = gameObject.AddComponent<EvilFileSystemGeneric>();
                break;
            case GameOptions.BuildPlatform.STEAM:
                _self = gameObject.AddComponent<EvilFileSystemGeneric>();
                break;
            case GameOptions.BuildPlatform.TIM:
                _self = gameObject.AddComponent<EvilFileSystemGeneric>();
                break;
            case GameOptions.BuildPlatform.XBOXONE:
                _self = gameObject.AddComponent<EvilFileSystemGeneric>();
                break;
            default:
                _self = gameObject.AddComponent<EvilFileSystemGeneric>();
                break;
        }

        _self.Initialize();
        Debug.Log( "ADDED " + _self.GetType() );
    }
}
