/*
 * Serializable snapshot of an editor scene: its unit, prefab and parent records, the editor camera
 * pose, ambient light and fog settings. Custom ISerializable code writes each field by name.
 * Reading tolerates missing entries for the parents and, when EditorGui.singletonExists, for the
 * camera, ambient and fog values. Missing entries fall back to empty values or to the current
 * RenderSettings.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;

[Serializable]
public class SceneData : ISerializable {
	public string scene;

	public GameUnitEditorSavedata[] gameUnits;
	public GamePrefabEditorSavedata[] gamePrefabs;

	public GameObjectParentEditorSavedata[] gameObjectsParents;

	public SerializableVector3 editorCameraPosition;
	public SerializableVector3 editorCameraRotation;

	/// <summary>
	/// Initialised here so GetObjectData can call Set on it even on an instance built with the
	/// default constructor.
	/// </summary>
	public SerializableColor ambientLightColor = new SerializableColor();

	public bool fog;
	public SerializableColor fogColor;
	public FogMode fogMode;
	public float fogDensity;
	public float linearFogStart;
	public float linearFogEnd;

	public SceneData() {
	}

	public SceneData (SerializationInfo info, StreamingContext ctxt) {
		// These three are read without a guard; SerializationInfo.GetValue throws on a missing
		// name, which fails the whole load.
		this.scene = (string)info.GetValue("scene", typeof(string));

		this.gameUnits = (GameUnitEditorSavedata[])info.GetValue("gameUnits", typeof(GameUnitEditorSavedata[]));
		this.gamePrefabs = (GamePrefabEditorSavedata[])info.GetValue("gamePrefabs", typeof(GamePrefabEditorSavedata[]));

		try {
			// The guard lets a stream without this entry still load, leaving parents null and
			// logging an error.
			this.gameObjectsParents = (GameObjectParentEditorSavedata[])info.GetValue("gameObjectsParents", typeof(GameObjectParentEditorSavedata[]));
		} catch {
			this.gameObjectsParents = null;
			Debug.LogError("parents not found");
		}

		// Camera and render values are read only while the editor GUI exists. Otherwise the fields
		// keep their initialisers or default values.
		if (EditorGui.singletonExists) {
			try {
				this.editorCameraPosition = (SerializableVector3)info.GetValue("editorCameraPosition", typeof(SerializableVector3));
			} catch {
				this.editorCameraPosition = new SerializableVector3();
			}

			try {
				this.editorCameraRotation = (SerializableVector3)info.GetValue("editorCameraRotation", typeof(SerializableVector3));
			} catch {
				this.editorCameraRotation = new SerializableVector3();
			}

			try {
				this.ambientLightColor = (SerializableColor)info.GetValue("ambientLightColor", typeof(SerializableColor));
			} catch {
				this.ambientLightColor = new SerializableColor();
				// The fallback copies the scene's current ambient light rather than a fixed
				// colour.
				this.ambientLightColor.Set(RenderSettings.ambientLight);
			}

			try {
				this.fog = (bool)info.GetValue("fog", typeof(bool));
			} catch {
				this.fog = RenderSettings.fog;
			}
			
			try {
				this.fogColor = (SerializableColor)info.GetValue("fogColor", typeof(SerializableColor));
			} catch {
				this.fogColor = new SerializableColor();
				this.fogColor.Set(RenderSettings.fogColor);
			}
			
			try {
				// Read as an int and cast to the enum, matching the int cast used when writing.
				this.fogMode = (FogMode)info.GetValue("fogMode", typeof(int));
			} catch {
				this.fogMode = RenderSettings.fogMode;
			}
			
			try {
				this.fogDensity = (float)info.GetValue("fogDensity", typeof(float));
			} catch {
				this.fogDensity = RenderSettings.fogDensity;
			}
			
			try {
				this.linearFogStart = (float)info.GetValue("linearFogStart", typeof(float));
			} catch {
				this.linearFogStart = RenderSettings.fogStartDistance;
			}

			try {
				this.linearFogEnd = (float)info.GetValue("linearFogEnd", typeof(float));
			} catch {
				this.linearFogEnd = RenderSettings.fogEndDistance;
			}	
		}
	}
	
	public void GetObjectData (SerializationInfo info, StreamingContext ctxt) {
		info.AddValue("scene", this.scene);
		
		info.AddValue("gameUnits", this.gameUnits);
		info.AddValue("gamePrefabs", this.gamePrefabs);

		info.AddValue("gameObjectsParents", this.gameObjectsParents);
		
		info.AddValue("editorCameraPosition", this.editorCameraPosition);
		info.AddValue("editorCameraRotation", this.editorCameraRotation);

		this.ambientLightColor.Set(Color.white);
		info.AddValue("ambientLightColor", this.ambientLightColor);

		info.AddValue("fog", this.fog);
		info.AddValue("fogColor", this.fogColor);
		// The enum is written as an int so the reader's int lookup matches.
		info.AddValue("fogMode", (int)this.fogMode);
		info.AddValue("fogDensity", this.fogDensity);
		info.AddValue("linearFogStart", this.linearFogStart);
		info.AddValue("linearFogEnd", this.linearFogEnd);
	}
}
