/*
 * Shows a door as a textured quad on the minimap. create places it from the door's world position
 * and facing, fully transparent; show fades it in once, Update alternates the two door textures
 * while blinking is set, and open fixes the second texture and ends Update's work.
 */
using UnityEngine;

public class MinimapDoor : MonoBehaviour
{
	private int texturePropertyId;

	private int colorPropertyId;

	private Material material;

	private bool visible;

	public bool blinking;

	private bool isOpen;

	private int blinkI;

	private float lastBlink;

	public static MinimapDoor create(DoorBehaviour door)
	{
		GameObject gameObject = GameObject.CreatePrimitive(PrimitiveType.Quad);
		Object.Destroy(gameObject.GetComponent<Collider>());
		gameObject.transform.localScale = Vector3.one * Minimap.doorWidth * Minimap.scale;
		Quaternion localRotation = Quaternion.LookRotation(door.metadata.direction);
		// Wrapping the facing between opposite 90-degree X turns moves a turn about the world
		// vertical axis into the minimap's plane.
		gameObject.transform.localRotation = Quaternion.Euler(90f, 0f, 0f) * localRotation * Quaternion.Euler(-90f, 0f, 0f);
		MinimapDoor minimapDoor = gameObject.AddComponent<MinimapDoor>();
		minimapDoor.texturePropertyId = GameOptions.shaderPropertyId_MainTex;
		minimapDoor.colorPropertyId = GameOptions.shaderPropertyId_Color;
		gameObject.transform.parent = Minimap.Self.transform;
		// World x and z are negated into minimap x and y; depth -1 sets doors apart from mechanism
		// icons, which sit at -2.
		gameObject.transform.localPosition = new Vector3(0f - door.transform.position.x, 0f - door.transform.position.z, -1f) * Minimap.scale;
		minimapDoor.material = gameObject.GetComponent<MeshRenderer>().material;
		minimapDoor.material.shader = Minimap.shader;
		minimapDoor.material.SetTexture(minimapDoor.texturePropertyId, Minimap.doorTexture[0]);
		minimapDoor.material.SetColor(minimapDoor.colorPropertyId, Color.clear);
		gameObject.layer = GameOptions.minimapLayer;
		return minimapDoor;
	}

	public void show()
	{
		if (!visible)
		{
			visible = true;
			Easing.easeFloat(0f, 1f, 1f, EasingType.Linear, RenderTimerType.UnityUpdate).setOnEasingProgressFloat(delegate(Easing es, float val)
			{
				material.SetColor(colorPropertyId, new Color(1f, 1f, 1f, val));
			});
		}
	}

	public void open()
	{
		isOpen = true;
		blinking = false;
		material.SetTexture("_MainTex", Minimap.doorTexture[1]);
	}

	private void Update()
	{
		if (isOpen)
		{
			return;
		}
		if (blinking)
		{
			// Swaps at most every 0.2 seconds of gameplay time, so a full blink cycle takes at
			// least 0.4 seconds.
			if (EvilTimer.gameplayTimer.time - lastBlink > 0.2f)
			{
				blinkI = (blinkI + 1) % 2;
				material.SetTexture(texturePropertyId, Minimap.doorTexture[blinkI]);
				lastBlink = EvilTimer.gameplayTimer.time;
			}
		}
		else if (blinkI != 0)
		{
			blinkI = 0;
			// Runs once after blinking stops, since blinkI is 0 from then on.
			material.SetTexture(texturePropertyId, Minimap.doorTexture[0]);
		}
	}
}
