/*
 * Scroll arrow that moves the quest log selection by the direction Init gave it, -1 or +1.
 */
using UnityEngine;

public class QuestLogScrollButton : MonoBehaviour {
	private QuestLogInterface guiInterface;
	private int direction;
	
	public void Init(QuestLogInterface guiInterface, int direction) {
		this.guiInterface = guiInterface;
		this.direction = direction;
	}
	
	public virtual void OnClick() {
		guiInterface.MoveSelection(direction);
	}
}
