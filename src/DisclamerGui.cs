/*
 * Modal text panel built from a prefab. create fills the label and, when given a menu, disables
 * it. Any button release by the Rewired system player runs onClose, plays a cancel sound and
 * destroys the panel, and OnDestroy then re-enables that menu.
 */
using Rewired;
using UnityEngine;

public class DisclamerGui : MonoBehaviour
{
	public delegate void OnClose();

	public UILabel label;

	protected SimpleGameMenu menuToOverride;

	private bool closed;

	private OnClose onClose;

	public static DisclamerGui create(OnClose onClose, string text, SimpleGameMenu menuToOverride = null)
	{
		GameObject gameObject = (GameObject)Object.Instantiate(Resources.Load("GuiPrefabs/DisclamerGui"));
		DisclamerGui component = gameObject.GetComponent<DisclamerGui>();
		if (menuToOverride != null)
		{
			component.menuToOverride = menuToOverride;
			menuToOverride.disable();
		}
		component.onClose = onClose;
		component.label.text = text;
		return component;
	}

	private void Update()
	{
		if (ReInput.players.SystemPlayer.GetAnyButtonUp())
		{
			// closed keeps onClose from running more than once, even though the sound and Destroy
			// repeat on each release.
			if (!closed)
			{
				onClose();
			}
			EvilAudioManager.Self.PlaySFX("GLOBAL", "cancel");
			closed = true;
			Object.Destroy(base.gameObject);
		}
	}

	private void OnDestroy()
	{
		if (menuToOverride != null)
		{
			menuToOverride.enable();
		}
	}
}
