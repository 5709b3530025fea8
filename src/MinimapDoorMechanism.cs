/*
 * Shows a door mechanism as a 2 by 2 quad on the minimap, in the same way as doors: create
 * registers the mechanism with the minimap and builds a transparent, unrotated icon, show fades it
 * in once, and Update blinks between the two mechanism textures until open fixes the second one.
 */
using UnityEngine;

public class MinimapDoorMechanism : MonoBehaviour
{
	private int texturePropertyId;

	private int colorPropertyId;

	private Material material;

	private bool visible;

	public bool blinking;

	private bool isOpen;

	private int blinkI;

	private float lastBlink;

	public static MinimapDoorMechanism create(DoorMechanism mechanism)
	{
		// The mechanism is added to the minimap's list before its icon is built, so the list gains
		// an entry for each create call.
		Minimap.Self.doorMechanisms.Add(mechanism);
		GameObject gameObject = GameObject.CreatePrimitive(PrimitiveType.Quad);
		Object.Destroy(gameObject.GetComponent<Collider>());
		gameObject.transform.localScale = new Vector3(2f, 2f, 1f) * Minimap.scale;
		gameObject.transform.localRotation = Quaternion.identity;
		MinimapDoorMechanism minimapDoorMechanism = gameObject.AddComponent<MinimapDoorMechanism>();
		minimapDoorMechanism.texturePropertyId = GameOptions.shaderPropertyId_MainTex;
		minimapDoorMechanism.colorPropertyId = GameOptions.shaderPropertyId_Color;
		gameObject.transform.parent = Minimap.Self.transform;
		// Negated world x and z become minimap x and y; depth -2 separates these icons from door
		// icons at -1.
		gameObject.transform.localPosition = new Vector3(0f - mechanism.transform.position.x, 0f - mechanism.transform.position.z, -2f) * Minimap.scale;
		minimapDoorMechanism.material = gameObject.GetComponent<MeshRenderer>().material;
		minimapDoorMechanism.material.shader = Minimap.shader;
		minimapDoorMechanism.material.SetTexture(minimapDoorMechanism.texturePropertyId, Minimap.doorMechanismTexture[0]);
		minimapDoorMechanism.material.SetColor(minimapDoorMechanism.colorPropertyId, Color.clear);
		gameObject.layer = GameOptions.minimapLayer;
		return minimapDoorMechanism;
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
		material.SetTexture(texturePropertyId, Minimap.doorMechanismTexture[1]);
	}

	private void Update()
	{
		if (isOpen)
		{
			return;
		}
		if (blinking)
		{
			isOpen = false;
			// The texture index toggles 0, 1, 0... no faster than every 0.2 seconds of gameplay
			// time.
			if (EvilTimer.gameplayTimer.time - lastBlink > 0.2f)
			{
				blinkI = (blinkI + 1) % 2;
				material.SetTexture(texturePropertyId, Minimap.doorMechanismTexture[blinkI]);
				lastBlink = EvilTimer.gameplayTimer.time;
			}
		}
		else if (blinkI != 0)
		{
			// Restores the first texture only once after blinking ends.
			blinkI = 0;
			material.SetTexture(texturePropertyId, Minimap.doorMechanismTexture[0]);
		}
	}
}
