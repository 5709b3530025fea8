/*
 * Tints a belief-tree tab button to show whether it is selected, unselected or unknown, and
 * forwards clicks to the registered handler with an optional sound. Awake caches the widget, so
 * toggleSelection and setUnknown only work after it has run.
 */
using UnityEngine;

public class BeliefTreeButtonBehaviour : SimpleGameMenuButtonBehaviour
{
	private UIWidget myWidget;

	[HideInInspector]
	public int beliefNumber;

	private void Awake()
	{
		myWidget = base.GetComponent<UIWidget>();
	}

	public void toggleSelection(bool selected)
	{
		if (selected)
		{
			myWidget.color = new Color(1f, 1f, 1f, 1f);
		}
		else
		{
			myWidget.color = new Color(0.25f, 0.25f, 0.25f, 1f);
		}
	}

	public void setUnknown()
	{
		myWidget.color = new Color(0,0,0,1f);
	}

	public override void OnClick()
	{
		// Clicks are ignored entirely while mouse input is disallowed, so neither the handler nor
		// the sound fires.
		if (!masterSelector.mouseAllowed)
		{
			return;
		}

		if (this.onClick != null)
		{
			this.onClick(base.gameObject);
		}

		if (!string.IsNullOrEmpty(this.onClickAudio))
		{
			EvilAudioManager.Self.PlaySFX("GLOBAL", this.onClickAudio, EvilAudioManager.LoopType.NoLoop);
		}
	}

	public override void OnPressed()
	{
	}
}
