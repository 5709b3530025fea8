/*
 * Shows one AreaAsset in the minimap scene. It builds one quad per texture tile under the minimap
 * rig, each with its own material and its own copy of the tile's fog texture, which Minimap.Update
 * stamps into. Tiles start fully transparent and fade in over one second the first time show runs,
 * and showing a room's area also reveals its doors. A room's AreaAsset is cached on its metadata,
 * so rooms sharing metadata reuse the built textures.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MinimapArea : MonoBehaviour
{
	public MinimapArea()
	{
	}

	public int width
	{
		get
		{
			return this.areaAsset.width;
		}
	}

	public int height
	{
		get
		{
			return this.areaAsset.height;
		}
	}

	/// <summary>
	/// A null room logs an error and returns null. An open room is revealed on the next frame
	/// through an easing callback, which receives the area as its param.
	/// </summary>
	public static MinimapArea create(RoomBehaviour room)
	{
		if (room == null)
		{
			Debug.LogError("ROOM IS NULL!!! MinimapArea -> Create");
			return null;
		}
		if (room.metadata.minimapAsset == null)
		{
			room.metadata.minimapAsset = new Minimap.AreaAsset(room);
		}
		MinimapArea minimapArea = MinimapArea.create(new Tile3dBehaviour.Coord((int)room.transform.position.x, (int)room.transform.position.z), room.metadata.minimapAsset, room.metadata.type.ToString());
		minimapArea.room = room;
		if (room.isOpen)
		{
			Easing easing = Easing.easeNextFrame(string.Empty, delegate(Easing es)
			{
				((MinimapArea)es.param).show();
			}, RenderTimerType.UnityUpdate);
			easing.param = minimapArea;
		}
		return minimapArea;
	}

	/// <summary>
	/// Creates tile quads, parents the root to Minimap.Self and registers it in Minimap.Self.areas,
	/// so Minimap.create must have run.
	/// </summary>
	public static MinimapArea create(Tile3dBehaviour.Coord position, Minimap.AreaAsset areaAsset, string iconName)
	{
		GameObject gameObject = new GameObject("room");
		MinimapArea minimapArea = gameObject.AddComponent<MinimapArea>();
		minimapArea.areaAsset = areaAsset;
		minimapArea.renderers = new Renderer[areaAsset.textures.GetLength(0), areaAsset.textures.GetLength(1)];
		minimapArea.fogOfWars = new RenderTexture[areaAsset.textures.GetLength(0), areaAsset.textures.GetLength(1)];
		int length = areaAsset.textures.GetLength(0);
		int length2 = areaAsset.textures.GetLength(1);
		int shaderPropertyId_MainTex = GameOptions.shaderPropertyId_MainTex;
		int shaderPropertyId_FogOfWarTex = GameOptions.shaderPropertyId_FogOfWarTex;
		minimapArea.colorPropertyId = GameOptions.shaderPropertyId_Color;
		for (int i = 0; i < length; i++)
		{
			for (int j = 0; j < length2; j++)
			{
				if (!(areaAsset.textures[i, j] == null))
				{
					GameObject primitive = GameObject.CreatePrimitive(PrimitiveType.Quad);
					UnityEngine.Object.Destroy(primitive.GetComponent<Collider>());
					primitive.transform.parent = gameObject.transform;
					Texture2D texture2D = areaAsset.textures[i, j];
					// Negative scale mirrors the quad to match the negated world-to-minimap
					// mapping.
					primitive.transform.localScale = new Vector3((float)(-(float)texture2D.width), (float)(-(float)texture2D.height), 1f) * Minimap.scale;
					// Adding half the negative scale puts each tile's corner at its offset. Tile
					// (1,0) 2048 wide sits with its centre at −307.2 and spans −204.8 to −409.6.
					primitive.transform.localPosition = new Vector3((float)(-2048 * i), (float)(-2048 * j), 0f) * Minimap.scale + new Vector3(primitive.transform.localScale.x * 0.5f, primitive.transform.localScale.y * 0.5f, 0f);
					primitive.transform.localScale -= Vector3.one * 0.001f;
					Material material = primitive.GetComponent<MeshRenderer>().material;
					material.shader = Minimap.shader;
					material.SetTexture(shaderPropertyId_MainTex, texture2D);
					texture2D.filterMode = FilterMode.Point;
					texture2D.wrapMode = TextureWrapMode.Clamp;
					// Each area gets its own fog texture, so stamping never alters the AreaAsset
					// template shared by other rooms.
					RenderTexture renderTexture = new RenderTexture(areaAsset.fogOfWarTextures[i, j]);
					renderTexture.Create();
					renderTexture.filterMode = FilterMode.Point;
					Graphics.Blit(areaAsset.fogOfWarTextures[i, j], renderTexture);
					minimapArea.fogOfWars[i, j] = renderTexture;
					material.SetTexture(shaderPropertyId_FogOfWarTex, renderTexture);
					primitive.layer = GameOptions.minimapLayer;
					// A transparent tint hides the tile until show fades its alpha in.
					material.SetColor(minimapArea.colorPropertyId, Color.clear);
					minimapArea.renderers[i, j] = primitive.GetComponent<Renderer>();
					minimapArea.backgroundMaterials.Add(material);
				}
			}
		}
		gameObject.transform.parent = Minimap.Self.transform;
		// The root sits at the negated origin times scale, matching worldToMinimapPoint, so pixel
		// (k, l) lines up with world cell (origin + k, origin + l).
		gameObject.transform.localPosition = new Vector3((float)(-(float)position.x), (float)(-(float)position.y), 0f) * Minimap.scale;
		gameObject.layer = GameOptions.minimapLayer;
		Minimap.Self.areas.Add(minimapArea);
		return minimapArea;
	}

	/// <summary>
	/// Door reveal runs on every call, but the fade and map alert happen only on the first. The
	/// easing moves alpha from 0 to 1 over one second on every tile material and on the icon
	/// material if there is one.
	/// </summary>
	public void show()
	{
		if (this.room != null)
		{
			foreach (RoomBehaviour.Link link in this.room.links)
			{
				if (!(link.door == null) && !(link.door.minimapDoor == null))
				{
					link.door.minimapDoor.show();
				}
			}
		}
		if (this.visible)
		{
			return;
		}
		this.visible = true;
		if (GameGui.Self != null)
		{
			GameGui.Self.activateMapAlert();
		}
		Easing.easeFloat(0f, 1f, 1f, EasingType.Linear, RenderTimerType.UnityUpdate).setOnEasingProgressFloat(delegate(Easing es, float val)
		{
			foreach (Material material in this.backgroundMaterials)
			{
				material.SetColor(this.colorPropertyId, new Color(1f, 1f, 1f, val));
			}
			if (this.iconMaterial != null)
			{
				this.iconMaterial.SetColor(this.colorPropertyId, new Color(1f, 1f, 1f, val));
			}
		});
	}

	public bool IsVisible()
	{
		return this.visible;
	}

	public Minimap.AreaAsset areaAsset;

	public Renderer[,] renderers;

	public RenderTexture[,] fogOfWars;

	private int colorPropertyId;

	private Material iconMaterial;

	public RoomBehaviour room;

	private List<Material> backgroundMaterials = new List<Material>();

	private bool visible;

	private static Easing.onEasingCompleteDelegate bes;
}
