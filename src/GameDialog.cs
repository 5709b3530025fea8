/*
 * Holds one dialog's speaker, listener, caption and answer buttons, and builds its GameDialogGui
 * on draw. Setters forward to the gui once it exists. close fades the gui's alpha from 1 to 0 over
 * 0.25 seconds in the "dialogs" easing group, then hides it through closeImmediate, which also
 * clears the static currentDialog; clearDialogs does this at once and stops every dialog easing.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameDialog
{
    public GameDialogGui gui;
    public GamePlayManager.PlayerEntity ownerPlayerEntity;
    public delegate void OnSelection();
    public List<AnswerButton> answerButtons = new List<AnswerButton>();
    public static GameDialog currentDialog = null;
    private string caption = string.Empty;
    private string speaker;
    private string listener;
    private bool focusOnListener;
    private Easing closureEasing;

    public class AnswerButton
    {
        public string text;
        public OnSelection onSelection;

        public AnswerButton(string _text, OnSelection handler)
        {
            text = _text;
            onSelection = handler;
        }
    }

    public void setCaptionAndImages(string speaker, string listener, bool focusOnPlayerListener, string text)
    {
        this.speaker = speaker;
        this.listener = listener;
        focusOnListener = focusOnPlayerListener;

        caption = text;
        // Before draw, gui is null and the values are only stored for draw to use.
        if (gui != null)
        {
            gui.setCaption(text, focusOnPlayerListener);
            gui.setImages(speaker, listener, focusOnPlayerListener);
        }
    }

    public bool quickFillCaption()
    {
        // Dereferences gui without a check, so draw must have run first.
        return gui.quickFillCaption();
    }

    public void setCharGuiGUs(GameUnit player, GameUnit npc,
                          CharacterPortraitAnimator.CharacterExpression playerExpression,
                          CharacterPortraitAnimator.CharacterExpression npcExpression)
    {
        if (gui != null)
        {
            gui.setCharGuiGUs(player, npc, playerExpression, npcExpression);
        }
    }

    public void addAnswer(string text, OnSelection handler)
    {
        addAnswer(new AnswerButton(text, handler));
    }

    void addAnswer(AnswerButton btn)
    {
        answerButtons.Add(btn);
    }

    public void draw()
    {
        // Each call builds a new gui from a snapshot of the answers; answers added afterwards
        // appear only after another draw.
        gui = GameDialogGui.create(speaker, listener, focusOnListener, caption, answerButtons.ToArray());
    }

    public void destroy()
    {
        currentDialog = null;
        if (gui != null)
        {
            gui.gameObject.SetActive(false);
        }
    }

    public void closeImmediate(bool enableController=true)
    {
        closureEasing = null;
        gui.widget.alpha = 1;
        destroy();
    }

    public Easing close(bool enableController=true)
    {
        // Repeated close calls during the fade return the same easing instead of starting another;
        // closeImmediate resets it so a later close can fade again.
        if (closureEasing == null)
        {
            closureEasing = Easing.easeFloat(1, 0, 0.25f, EasingType.InQuintic, "dialogs")
            .setOnEasingProgressFloat((Easing esi, float value) =>
            {
                gui.widget.alpha = value;
            })
            .setOnEasingComplete((Easing es) =>
            {
                closeImmediate(enableController);
            });
        }
        return closureEasing;
    }

    public static void clearDialogs()
    {
        if (currentDialog != null)
        {
            currentDialog.closeImmediate();
        }

        LEBGameDialogSay.clearTalkEasing();
        LEBGameDialogChoice.clearTalkEasing();
        LEBGameDialogSayString.clearTalkEasing();
        // Removing the group also stops a fade that close may have started.
        EasingManager.removeEasingGroup("dialogs");
    }
}
