/*
 * Shows the save icon and the save error panel, and hides each after its own countdown.
 * SavegameUtility calls startSavingFeedback when a save starts and showErrorWindow on failure, and
 * both enable this component. Update counts down with the interface timer and disables the
 * component once both timers have run out.
 */
using UnityEngine;

public class SavingGui : MonoBehaviour 
{
	protected static SavingGui _self;

    public GameObject savingImageContainer;

    public GameObject savingInfoPanel;
    public GameObject saveErrorInfoPanel;
    public UILabel saveErrorLabel;

    private float saveIconVisibileTime = 1f;
    private float saveErrorVisileTime = 5;


	public static SavingGui Self 
	{
		get 
		{
			return _self;
		}
	}

	void Awake()
	{
		_self = this;
	}

    public void startSavingFeedback()
    {
        saveIconVisibileTime = 1;
        savingImageContainer.SetActive(true);
        enabled = true;
    }

    public void showErrorWindow(string errorText)
    {
        saveErrorLabel.text = errorText;
        saveErrorVisileTime = 20;
        saveErrorInfoPanel.SetActive(true);
        enabled = true;
    }

    void Update()
    {
        // Countdowns pause while savingState is Saving, so the icon stays up for the whole
        // threaded write.
        if (SavegameUtility.savingState != SavegameUtility.SavingState.Saving)
        {
            bool a = saveIconVisibileTime <= 0f;
            if (a)
            {
                savingImageContainer.SetActive(false);
            }
            else
            {
                saveIconVisibileTime -= EvilTimer.interfaceTimer.deltaTime;
            }

            bool b = saveErrorVisileTime <= 0f;
            if (b)
            {
                saveErrorInfoPanel.SetActive(false);
            }
            else
            {
                saveErrorVisileTime -= EvilTimer.interfaceTimer.deltaTime;
            }

            if (a && b)
            {
                enabled = false;
            }
        }
    }
}
