/*
 * Shows two kinds of on-screen notices. One alternating reminder stays up during challenge
 * gameplay while belief points are unspent or quests are dirty. A one-off message fades out after
 * a few seconds. The component starts disabled in Awake, so Update runs only after startup is
 * called, and clearAll hides everything and disables it again. Timers advance on gameplay time and
 * pause with the game.
 */
using UnityEngine;

public class GuiMessagePanel : MonoBehaviour
{
    // SINGLETONE STATIC VAR
    public static GuiMessagePanel Self
    {
        get
        {
            return _self;
        }
    }
    /// <summary>
    /// Assigned in Awake, so it is null until this panel has woken.
    /// </summary>
    protected static GuiMessagePanel _self;

    public UILabel unspentPointsInfo;
    public UILabel otherMessageInfo;

    public Color infoWarningColorTransp;
    public Color infoWarningColorFilled;
    public Color msgColorTransp;
    public Color msgColorFilled;

    public GameObject messageFlameFocuser;

    public const string graceFlashCurve = "GraceFlashing";
    public const string infoFlashCurve = "InfoFlashing";

    float counter = 0.0f;
    float swapTime = 2f;

    bool beliefWarningEnabled = false;
    bool otherMessageInfoEnabled = false;

    /// <summary>
    /// Holds 1 or 2 and picks which of the two catalog texts is shown next.
    /// </summary>
    int beliefInfoText = 1;

    float flameInfoTimer = 0.0f;
    float flameInfoDuration = 5f;

    /// <summary>
    /// The key shown is the opposite of the new counter value. From 1, it goes to 2 and shows key
    /// 1; from 2, it wraps to 1 and shows key 2. So the first swap after the text is set leaves key
    /// 1 on screen.
    /// </summary>
    private void switchBeliefInfoText(string prefix)
    {
        beliefInfoText++;

        if (beliefInfoText > 2)
        {
            beliefInfoText = 1;
            unspentPointsInfo.text = CatalogManager.Self[prefix + "2"];
        }
        else
        {
            unspentPointsInfo.text = CatalogManager.Self[prefix + "1"];
        }
    }

    #region UnityInit
    void Awake()
    {
        _self = this;
        // Disabled until startup is called so Update does nothing before the GUI is ready.
        enabled = false;
    }
    #endregion



    void Update()
    {
        // Nothing advances while paused, with the GUI hidden or during delayed loading, so both
        // timers effectively pause.
        if (GamePlayManager.gamePaused || GameGui.guiToggleState == false || GamePlayManager.loadingDelayed)
            return;

        if (otherMessageInfoEnabled)
        {
            // The message hides once more than flameInfoDuration seconds (5) of gameplay time have
            // passed since setGuiMessage.
            if (flameInfoTimer > flameInfoDuration)
            {
                otherMessageInfo.alpha = 0;
                otherMessageInfoEnabled = false;
            }
            else
            {
                flameInfoTimer += EvilTimer.gameplayTimer.deltaTime;
            }
        }

        if (ChallengeGameplay.Self != null)
        {
            // Dirty quests take priority: their "QUESTLOG_UPDATED" texts replace the belief-point
            // texts whenever both apply.
            if (TorletraProfileSavegame.getUnspentDogPoints() > 0 || QuestManager.Self.CheckDirtyQuests()) // if we have unspent Dog Trust
            {
                if (beliefWarningEnabled == false) // and is not already shown
                {
                    unspentPointsInfo.enabled = true;
                    string prefix = "UNSPENT_BELIEF_POINTS";

                    if(QuestManager.Self.CheckDirtyQuests())
                    {
                        prefix = "QUESTLOG_UPDATED";
                    }
                    unspentPointsInfo.text = CatalogManager.Self[prefix + "1"];

                    beliefWarningEnabled = true; // update the toggle
                }

                // Every swapTime (2) seconds the reminder flips between its two texts. The prefix
                // is checked again each time, so it follows quest state.
                if (counter > swapTime)
                {                    
                    string prefix = "UNSPENT_BELIEF_POINTS";
                    if (QuestManager.Self.CheckDirtyQuests())
                    {
                        prefix = "QUESTLOG_UPDATED";
                    }
                    
                    switchBeliefInfoText(prefix);

                    counter = 0.0f;
                }
                else
                {
                    counter += EvilTimer.gameplayTimer.deltaTime;
                }

            }
            else if (beliefWarningEnabled)
            {
                beliefWarningEnabled = false;
                beliefInfoText = 1;
                unspentPointsInfo.enabled = false;
            }
        }
        else
        {
            // Outside challenge gameplay the reminder is always hidden.
            if (beliefWarningEnabled)
            {
                beliefWarningEnabled = false;
                beliefInfoText = 1;
                unspentPointsInfo.enabled = false;
            }
        }
    }

    /// <summary>
    /// Each new message restarts the full display time and replaces any message still showing.
    /// </summary>
    public void setGuiMessage(string message)
    {
        messageFlameFocuser.SetActive(true);
        otherMessageInfo.text = message;
        otherMessageInfo.alpha = 1f;
        otherMessageInfoEnabled = true;
        flameInfoTimer = 0.0f;
    }

    /// <summary>
    /// If it is not call by the Awake() method, it must be forced by the GuiManager
    /// </summary>
    public void startup()
    {
        enabled = true;
    }

    public void clearAll()
    {
        beliefInfoText = 1;
        beliefWarningEnabled = false;
        otherMessageInfoEnabled = false;

        // Sets the timer to the duration so the message counts as already expired.
        flameInfoTimer = flameInfoDuration;

        unspentPointsInfo.enabled = false;
        otherMessageInfo.alpha = 0;

        // Disabled after clearing, so startup must be called again before the panel updates.
        enabled = false;
    }
}
