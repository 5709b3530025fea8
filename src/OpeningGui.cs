/*
 * Floats a progress bar over a player's character while something is being opened. create
 * instantiates the named prefab under the GUI root with an empty bar; LateUpdate shows it only if
 * isBeingOpened was set since the previous frame, then clears the flag and moves the bar to follow
 * the character.
 */
using UnityEngine;

public class OpeningGui : MonoBehaviour
{
	public UIWidget root;

	public Transform parent;

	public UITexture fillBar;

	[HideInInspector]
	public Transform position;

	public bool isBeingOpened;

	public static OpeningGui create(PlayerController controller, Transform position, string prefabName)
	{
		GameObject obj = NGUITools.AddChild(GameOptions.Self.GuiRoot, (GameObject)Resources.Load("Gui/" + prefabName));
		OpeningGui component = obj.GetComponent<OpeningGui>();
		component.parent = controller.characterPrefab.flyingNumbers;
		component.transform.position = position.position;
		component.position = position;
		component.fillBar.fillAmount = 0f;
		return component;
	}

	private void Start()
	{
		base.transform.position = position.position;
		root.alpha = 0f;
	}

	private void LateUpdate()
	{
		if (ArenaGameplay.Self != null)
		{
			root.alpha = 0f;
			return;
		}
		if (isBeingOpened)
		{
			root.alpha = 1f;
		}
		else
		{
			root.alpha = 0f;
		}
		isBeingOpened = false;
		Vector3 vector = CameraController.Self.camera.WorldToViewportPoint(parent.position);
		Camera guiRootCamera = GameOptions.Self.GuiRootCamera;
		// Converts the viewport point to a pixel offset from the GUI center; for example, viewport
		// (0.75, 0.5) on a 1920 by 1080 GUI camera gives (480, 0).
		base.transform.localPosition = new Vector3((float)guiRootCamera.pixelWidth * (vector.x - 0.5f), (float)guiRootCamera.pixelHeight * (vector.y - 0.5f), 0f);
	}
}
