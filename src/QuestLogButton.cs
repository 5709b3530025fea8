using UnityEngine;

public class QuestLogButton : MonoBehaviour {
	private QuestLogInterface guiInterface;
	private int i;
	
	/// <summary>
	/// i is the index in the quest list of the quest the line shows; UpdateLines sets it for each page.
	/// </summary>
	public void Init(QuestLogInterface guiInterface, int i) {
		this.guiInterface = guiInterface;
		this.i = i;
	}
	
	public virtual void OnClick() {
		guiInterface.SetSelection(i);
	}
}
