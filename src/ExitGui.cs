/*
 * Confirmation panel built from a prefab: Return leads to onConfirm, Escape to onClose, each only
 * after a fade-out and a 0.2 s easing whose completion destroys the panel.
 */
using UnityEngine;

public class ExitGui : MonoBehaviour
{
	public delegate void OnClose();

	private OnClose onClose;

	private OnClose onConfirm;

	private bool closing;

	public static ExitGui create(OnClose onClose, OnClose onConfirm)
	{
		GameObject gameObject = (GameObject)Object.Instantiate(Resources.Load("GuiPrefabs/ExitGui"));
		ExitGui component = gameObject.GetComponent<ExitGui>();
		component.onClose = onClose;
		component.onConfirm = onConfirm;
		return component;
	}

	private void Update()
	{
		// closing is set before the fade starts, so key presses during it cannot start a second
		// close.
		if (!closing && Input.GetKeyDown(KeyCode.Return))
		{
			closing = true;
			close().setOnEasingComplete(delegate
			{
				if (onConfirm != null)
				{
					onConfirm();
				}
			});
		}
		// If both keys go down in one frame, the Return branch sets closing first, so only
		// onConfirm runs.
		if (!closing && Input.GetKeyDown(KeyCode.Escape))
		{
			closing = true;
			close().setOnEasingComplete(delegate
			{
				if (onClose != null)
				{
					onClose();
				}
			});
		}
	}

	private Easing close()
	{
		base.gameObject.AddComponent<UIFadeOut>();
		// An easing from 0 to 0 serves only as a 0.2 s delay.
		return Easing.easeFloat(0f, 0f, 0.2f).setOnEasingComplete(delegate
		{
			if (base.gameObject != null)
			{
				Object.Destroy(base.gameObject);
			}
		});
	}
}
