/*
 * Keeps named LEBProperty values in groups, stored as one dictionary keyed by group name.
 * BinaryFormatter serializes the dictionary either into the profile savegame or to a file through
 * EvilFileSystem. Awake publishes the last awakened instance as Self. Adding or deleting a group
 * or property saves at once; getProperty saves only when it has to create the group.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

using Rewired;

using System.Runtime.Serialization.Formatters.Binary;


public class GlobalVariablesManager : MonoBehaviour{
  private static GlobalVariablesManager _self;

  private Dictionary<string, Group> data = new Dictionary<string, Group>();

  public static GlobalVariablesManager Self{
    get{
      return _self;
    }
  }

  private void Awake(){
    _self = this;
  }

  public void save(){
    if(GameOptions.Self.debugFileSystem) Debug.Log( "GlobalVariablesManager -> SAVE (start)" );

    MemoryStream ms = new MemoryStream();
    BinaryFormatter bf = new BinaryFormatter();
    bf.Binder = new VersionDeserializationBinder();
    bf.Serialize( ms, data );

    TorletraProfileSavegame.setGlobalVariables( ms.ToArray() );

    ms.Close();

    if(GameOptions.Self.debugFileSystem) Debug.Log( "GlobalVariablesManager -> SAVE (end)" );
  }

  public void load( byte[] _data ){
    if(GameOptions.Self.debugFileSystem) Debug.Log( "GlobalVariablesManager -> LOAD (start)" );

    // With no saved data, the defaults load from default.gvars in the streaming assets folder.
    // That file replaces the emptied dictionary.
    if( _data == null ){
      data = new Dictionary<string, Group>();
      load( Application.streamingAssetsPath + "/" + "default.gvars" );

      if(GameOptions.Self.debugFileSystem) Debug.Log( "GlobalVariablesManager -> LOAD (end return)" );
      return;
    }

    Stream s = new MemoryStream( _data );
    BinaryFormatter bf = new BinaryFormatter();
    bf.Binder = new VersionDeserializationBinder();
    data = (Dictionary<string, Group>)bf.Deserialize( s );

    if(GameOptions.Self.debugFileSystem) Debug.Log( "GlobalVariablesManager -> LOAD (end)" );
  }

  public void save( string file ){
    if(GameOptions.Self.debugFileSystem) Debug.Log( "GlobalVariablesManager -> SAVE (string) (start)" );

    Stream s = EvilFileSystem.Self.FileOpen(file, FileMode.Create, FileAccess.Write, true );
    BinaryFormatter bf = new BinaryFormatter();
    bf.Binder = new VersionDeserializationBinder();
    bf.Serialize( s, data );
    s.Close();

    if(GameOptions.Self.debugFileSystem) Debug.Log( "GlobalVariablesManager -> SAVE (string) (end)" );
  }

  public void load( string file ){
    if(GameOptions.Self.debugFileSystem) Debug.Log( "GlobalVariablesManager -> LOAD (string) (start)" );

    Stream s = EvilFileSystem.Self.FileOpen(file, FileMode.Open, FileAccess.Read, false );
    BinaryFormatter bf = new BinaryFormatter();
    bf.Binder = new VersionDeserializationBinder();
    data = (Dictionary<string, Group>)bf.Deserialize( s );
    s.Close();

    if(GameOptions.Self.debugFileSystem) Debug.Log( "GlobalVariablesManager -> LOAD (string) (end)" );
  }

  [Serializable]
  private class Group{
    public Dictionary<string, LEBProperty> values = new Dictionary<string, LEBProperty>();
  }

  public void addGroup( string group ){
    if( !data.ContainsKey(group) ){
      data.Add( group, new Group() );
    }
    save();
  }

  public void deleteGroup( string group ){
    if( data.ContainsKey(group) ){
      data.Remove( group );
    }
    save();
  }

  public void deleteProperty( string group, string name ){
    if( data.ContainsKey(group) && data[group].values.ContainsKey( name ) ){
      data[group].values.Remove( name );
    }
    save();
  }

  /// <summary>
  /// Missing groups and properties are created on demand, so this never returns null. The result is
  /// the stored object itself, so changes to it are kept. Adding a new property to an existing
  /// group does not call save.
  /// </summary>
  public LEBProperty getProperty( string group, string name ){
    if( !data.ContainsKey( group ) ){
      addGroup( group );
    }

    if( !data[group].values.ContainsKey(name) ){
      data[group].values.Add( name, new LEBProperty(name) );
    }

    data[group].values[name].canChangeType = true;
    return data[group].values[name];
  }

  public string[] getGroups(){
    List<string> r = new List<string>( data.Keys );
    return r.ToArray();
  }

  /// <summary>
  /// Unlike getProperty, an unknown group gives an empty array and is not created.
  /// </summary>
  public string[] getVariables( string group ){
    if( !data.ContainsKey( group ) ){
      return new string[]{ };
    }

    List<string> r = new List<string>( data[group].values.Keys );
    return r.ToArray();
  }
}
