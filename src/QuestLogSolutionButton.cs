using UnityEngine;

// A simple script to activate the unlock solution button when a certain quest is selected
public class QuestLogSolutionButton : MonoBehaviour {

    // A reference to the main GUI interface, to activate popup windows and stuff
    private QuestLogInterface guiInterface;

    public UILabel label;

    // Unlock button graphic info
    private UISprite background;

    // The parent root object data
    private Quest quest;

    //	Is visible or not
    private bool visible = false;

    private void Awake () {
        background = GetComponent<UISprite>();
    }

    // Activate / Deactivate quest unlock button whenever a new quest is selected
    public void Init(QuestLogInterface guiInterface, Quest quest) {
		this.quest                  = quest;
		this.guiInterface           = guiInterface;

		// Check if the currently selected root object is unlockable - if so, the button should be active
		if (quest != null && !quest.isCompleted && !quest.GetCurrentStep().paidSolution) {
            label.text = "[4BA5FFFF]" + CatalogManager.get("QUESTLOG_SOLUTION_BUTTON") + "[-][94b7bc]" + quest.solutionCost + "[-] [salame]";
            GetComponent<UISprite>().alpha = 1f;
        } else {
            label.text = string.Empty;
            // Alpha 0 only hides the button; the component stays active, so clicks and Update
            // still reach OnClick.
            GetComponent<UISprite>().alpha = 0f;

        }
    }

    public void SetMarker(bool visible) {
        this.visible = visible;
        // Before Awake the sprite is unset, so only the flag is kept.
        if(background == null) return;

        if (visible) {
            background.color = Color.green;
        }
        else {
            background.color = Color.white;
        }
    }

    // Unlock Solution on click
    public virtual void OnClick() {
		if (quest == null) {
			return;
		}
		guiInterface.UnlockSolution();
    }

    /// <summary>
    /// Releasing Confirm takes the click path, but only after Init has set guiInterface.
    /// </summary>
    private void Update() {
        if (guiInterface != null && guiInterface.ownerPlayerController.inputPlayer.GetButtonUp("Confirm"))
        {
            OnClick();
        }
    }
}
