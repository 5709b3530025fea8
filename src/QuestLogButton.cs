using UnityEngine;

public class QuestLogButton : MonoBehaviour {
	private QuestLogInterface guiInterface;
	private int i;
	
	/// <summary>
	/// i is the line's position in questLines and is passed to SetSelection unchanged.
	/// </summary>
	public void Init(QuestLogInterface guiInterface, int i) {
		this.guiInterface = guiInterface;
		this.i = i;
	}
	
	public virtual void OnClick() {
		guiInterface.SetSelection(i);
	}
}
