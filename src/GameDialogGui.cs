/*
 * Drives the conversation box: create reuses the one instance held by GameOptions rather than
 * building a new one, picks the plain "say" layout or the answer layout, sets portraits and
 * caption, and wires the answer buttons. After that, Update types the caption out one character
 * per talkCaptionLetterTime on the interface timer, refreshes the name labels every frame, and
 * shows the answer list once the cursor reaches the end. quickFillCaption finishes the typing at
 * once. The caption target, the character array, the cursor and the start time are shared by
 * setCaption, Update and quickFillCaption, so create (which fills them) must run before Update
 * relies on them. setCharGuiGUs supplies the speaking units separately from create.
 */
using System;
using UnityEngine;
#pragma warning disable 0108

public class GameDialogGui : MonoBehaviour {

  /// <summary>
  /// Restarted by create each time the answer buttons are rewired.
  /// </summary>
  public UISelectButtonWithKeys selector;
  public UILabel captionSay;

  public UILabel captionAnswer;
  /// <summary>
  /// Points at captionSay or captionAnswer, depending on the layout create picks; all typing goes
  /// into whichever one is chosen.
  /// </summary>
  private UILabel caption;
  public UILabel skipButton;
  public UISelectButtonWithKeys answersRoot;
  [HideInInspector]
  public UIWidget widget;
  public UILabel leftCharacterName;
  public UILabel rightCharacterName;

  public GameObject answerFullGui;
  public GameObject sayFullGui;

  /// <summary>
  /// Answer button objects; create walks all of them and pairs index a with answerButtons[a].
  /// </summary>
  public GameObject[] answers;
  private Transform left;
  private Transform right;
  private UIWidget leftWidget;
  private UIWidget rightWidget;
  private UITexture leftTexture;
  private UITexture rightTexture;
  private GUICharacterPortrait leftPortrait;
  private GUICharacterPortrait rightPortrait;
  /// <summary>
  /// The shared dialog instance; the answer click closures read it back to reach every button.
  /// </summary>
  private static GameDialogGui guiPrefab;
  /// <summary>
  /// Set only by setCharGuiGUs; Update rebuilds both name labels from these two units every frame.
  /// </summary>
  private GameUnit currentPlayerSpeaker;
  private GameUnit currentNpcSpeaker;
  /// <summary>
  /// Typing state: the full caption, the time the last character was written, and the index of the
  /// next character to write.
  /// </summary>
  private char[] currentCaption;
  private float currentCaptionWriteStartTime;
  private int currentCaptionWriteCursor;

  /// <summary>
  /// Example: with two answerButtons, answerFullGui is shown and caption becomes captionAnswer,
  /// each answers[a] gets its label text and a click handler, and answersRoot stays hidden until
  /// the caption has been fully written. With none, sayFullGui is shown instead and no buttons are
  /// touched.
  /// </summary>
  public static GameDialogGui create(string speaker, string listener, bool focusOnListener, string caption, GameDialog.AnswerButton[] answerButtons) {
    guiPrefab = GameOptions.Self.gameDialogGui;
    guiPrefab.gameObject.SetActive(true);
    // Makes the skip label fully opaque; enableAnswerSelection later drops its alpha to 0 when the
    // answers appear.
    guiPrefab.skipButton.color = new Color(1f, 1f, 1f, 1f);
    if (answerButtons.Length > 0) {
      guiPrefab.answerFullGui.SetActive(true);
      guiPrefab.sayFullGui.SetActive(false);
      guiPrefab.caption = guiPrefab.captionAnswer;
    } else {
      guiPrefab.answerFullGui.SetActive(false);
      guiPrefab.sayFullGui.SetActive(true);
      guiPrefab.caption = guiPrefab.captionSay;
    }
    // The skip key text follows the leader player's input device: controller binding or
    // mouse/keyboard binding.
    if (BelsalorGameplay.Self.getLeaderPlayerPC().isUsingController)
      guiPrefab.skipButton.text = ControlsMenuGuiRewired.getControllerKeyStringForAction("Skip");
    else
      guiPrefab.skipButton.text = ControlsMenuGuiRewired.getMouseKeyStringForAction("Skip");

    guiPrefab.setImages(speaker, listener, focusOnListener);
    // Must come after caption is chosen above, because setCaption writes into this.caption.
    // focusOnListener becomes isplayerTalking and selects the player text colour.
    guiPrefab.setCaption(caption, focusOnListener);


    if (answerButtons.Length > 0) {
      guiPrefab.answersRoot.setOwner(GameDialog.currentDialog.ownerPlayerEntity);
      for (var a = 0; a < guiPrefab.answers.Length; a++) {
        // button is declared inside the loop, so each closure captures its own entry.
        GameDialog.AnswerButton button = answerButtons[a];
        guiPrefab.answers[a].GetComponentInChildren<UILabel>().text = button.text;
        var sc = guiPrefab.answers[a].GetComponent<SimpleGameMenuButtonBehaviour>();
        // On click, runs the answer's onSelection if set, then sets the handler of every answer
        // button to null.
        sc.setOnClick(delegate (GameObject sender) {
          if (button.onSelection != null)
            button.onSelection();
          for (var b = 0; b < guiPrefab.answers.Length; b++) {
            var sC = guiPrefab.answers[b].GetComponent<SimpleGameMenuButtonBehaviour>();
            sC.setOnClick(null);
          }
        });
      }
      guiPrefab.selector.restart();
    }
    // Always hidden here, even when there are answers; enableAnswerSelection shows it once typing
    // ends.
    guiPrefab.answersRoot.gameObject.SetActive(false);
    return guiPrefab;
  }

  void Awake() {
    // Expects children named CHARACTER_LEFT and CHARACTER_RIGHT, each carrying a UIWidget, a
    // UITexture and a GUICharacterPortrait.
    widget = this.GetComponent<UIWidget>();

    left = transform.Find("CHARACTER_LEFT");
    right = transform.Find("CHARACTER_RIGHT");

    leftWidget = left.GetComponent<UIWidget>();
    rightWidget = right.GetComponent<UIWidget>();
    leftTexture = left.GetComponent<UITexture>();
    rightTexture = right.GetComponent<UITexture>();

    leftPortrait = left.GetComponent<GUICharacterPortrait>();
    rightPortrait = right.GetComponent<GUICharacterPortrait>();
  }

  /// <summary>
  /// The player unit goes on the left portrait and the NPC on the right; a null unit hides that
  /// side's name label. In finalDogModeEnabled mode the left name is the catalog entry "Zero";
  /// otherwise it is the story name followed by the two global counters, each passed through
  /// NumberPrefixCorrector.fixValue with 2.
  /// </summary>
  public void setCharGuiGUs(GameUnit player, GameUnit npc, CharacterPortraitAnimator.CharacterExpression playerExpression, CharacterPortraitAnimator.CharacterExpression npcExpression) {
    currentPlayerSpeaker = player;
    currentNpcSpeaker = npc;
    if (currentNpcSpeaker != null) {
      rightPortrait.linkCharacterPreset(npc.gameObject.GetComponent<CharacterPreset>());
      rightPortrait.setCharacterDialogExpression(npcExpression);
      rightCharacterName.gameObject.SetActive(true);
      rightCharacterName.text = currentNpcSpeaker.getStoryName(true);
    } else
      rightCharacterName.gameObject.SetActive(false);
    if (currentPlayerSpeaker != null) {
      leftPortrait.linkCharacterPreset(player.gameObject.GetComponent<CharacterPreset>());
      leftPortrait.setCharacterDialogExpression(playerExpression);
      leftCharacterName.gameObject.SetActive(true);
      if (BelsalorGameplay.finalDogModeEnabled)
        leftCharacterName.text = CatalogManager.Self["Zero"];
      else
        leftCharacterName.text = currentPlayerSpeaker.getStoryName(false) + "    [salame] " + NumberPrefixCorrector.fixValue(PlayerController.globalSalami, 2) + " [coin] " + NumberPrefixCorrector.fixValue(PlayerController.globalDogCoins, 2);
    }
    else
      leftCharacterName.gameObject.SetActive(false);
  }

  /// <summary>
  /// The listener goes on the left and the speaker on the right; a null name hides that side. The
  /// focused side gets a top anchor of 1 and full white, and the other side gets 0.8 and a 0.7 grey
  /// tint. Both branches use the same uvRect.
  /// </summary>
  public void setImages(string speaker, string listener, bool focusOnListener) {
    leftPortrait.character = listener;
    if (listener != null)
      left.gameObject.SetActive(true);
    else
      left.gameObject.SetActive(false);
    rightPortrait.character = speaker;
    if (speaker != null)
      right.gameObject.SetActive(true);
    else
      right.gameObject.SetActive(false);

    // Example: focusOnListener true means the left listener portrait is lit and raised, and the
    // right speaker is dimmed.
    if (focusOnListener) {
      rightWidget.topAnchor.relative = 0.8f;
      leftWidget.topAnchor.relative = 1f;

      rightTexture.uvRect = new Rect(0.2f, 0.35f, 0.5f, 0.5f);
      leftTexture.uvRect = new Rect(0.2f, 0.35f, 0.5f, 0.5f);

      rightTexture.color = new Color(0.7f, 0.7f, 0.7f, 1);
      leftTexture.color = new Color(1f, 1f, 1f, 1);
    } else {
      leftWidget.topAnchor.relative = 0.8f;
      rightWidget.topAnchor.relative = 1f;

      rightTexture.uvRect = new Rect(0.2f, 0.35f, 0.5f, 0.5f);
      leftTexture.uvRect = new Rect(0.2f, 0.35f, 0.5f, 0.5f);

      leftTexture.color = new Color(0.7f, 0.7f, 0.7f, 1);
      rightTexture.color = new Color(1, 1, 1, 1);
    }
  }

  public void setCaption(string caption, bool isplayerTalking) {
    // An empty caption only hides the label. The typing fields keep their old values, and Update
    // stops early because the label is inactive.
    if (caption != string.Empty) {
      this.caption.gameObject.SetActive(true);
      // Records the start time, so the first character appears one talkCaptionLetterTime after
      // this call.
      currentCaptionWriteStartTime = EvilTimer.interfaceTimer.time;
      currentCaption = caption.ToCharArray();

      if (isplayerTalking)
        this.caption.color = GameOptions.Self.playerTalkingColor;
      else
        this.caption.color = GameOptions.Self.npcTalkingColor;

      // Starts from blank; Update appends the characters one tick at a time.
      this.caption.text = string.Empty;
      EvilAudioManager.Self.PlaySFX("GLOBAL", "dialogCharWrite", EvilAudioManager.LoopType.NoLoop);
      currentCaptionWriteCursor = 0;
    } else
      this.caption.gameObject.SetActive(false);
  }

  /// <summary>
  /// Does nothing while the game is paused or the caption label is hidden. Name labels are rebuilt
  /// every frame, so the counters shown stay current.
  /// </summary>
  void Update() {
    if (GamePlayManager.gamePaused || !caption.gameObject.activeSelf) {
      return;
    }
    if (currentNpcSpeaker != null) {
      rightCharacterName.gameObject.SetActive(true);
      rightCharacterName.text = currentNpcSpeaker.getStoryName(true);
    } else {
      rightCharacterName.gameObject.SetActive(false);
    }
    if (currentPlayerSpeaker != null) {
      leftCharacterName.gameObject.SetActive(true);
      if (BelsalorGameplay.finalDogModeEnabled)
        leftCharacterName.text = CatalogManager.Self["Zero"];
      else
        leftCharacterName.text = currentPlayerSpeaker.getStoryName(false) + "    [salame] " + NumberPrefixCorrector.fixValue(PlayerController.globalSalami, 2) + " [coin] " + NumberPrefixCorrector.fixValue(PlayerController.globalDogCoins, 2);
    } else {
      leftCharacterName.gameObject.SetActive(false);
    }

    // Once the caption is complete, this calls enableAnswerSelection on every following frame,
    // setting the same state each time.
    if (currentCaptionWriteCursor == currentCaption.Length) {
      enableAnswerSelection();
      return;
    }
    // Writes at most one visible character per interval. Example: with an interval of 0.05 and the
    // text "Hi  there", the tick after "Hi" flushes both spaces along with "t", so "  t" appears
    // at once.
    if (currentCaptionWriteCursor < currentCaption.Length && EvilTimer.interfaceTimer.time > currentCaptionWriteStartTime + GameOptions.Self.talkCaptionLetterTime) {
      // Spaces are appended without waiting or playing a sound, so they never use up an interval.
      while (currentCaptionWriteCursor < currentCaption.Length && currentCaption[currentCaptionWriteCursor] == ' ') {
        caption.text += currentCaption[currentCaptionWriteCursor];
        currentCaptionWriteCursor += 1;
      }
      if (currentCaptionWriteCursor < currentCaption.Length) {
        // A §-delimited run is written in one tick and every § is then stripped. Example:
        // "§[b]§Go" appends "§[b]§", which becomes "[b]", and then "G" is added by the lines below
        // in the same tick.
        if (currentCaption[currentCaptionWriteCursor] == '§') {
          do {
            caption.text += currentCaption[currentCaptionWriteCursor];
            currentCaptionWriteCursor += 1;
          } while (currentCaption[currentCaptionWriteCursor] != '§');
          caption.text += currentCaption[currentCaptionWriteCursor];
          currentCaptionWriteCursor += 1;
          caption.text = caption.text.Replace("§", string.Empty);
        }
        EvilAudioManager.Self.PlaySFX("GLOBAL", "dialogCharWrite", EvilAudioManager.LoopType.NoLoop);
        // Resets the clock after each character, so each interval is measured from the last
        // character written.
        currentCaptionWriteStartTime = EvilTimer.interfaceTimer.time;
        caption.text += currentCaption[currentCaptionWriteCursor];
        currentCaptionWriteCursor += 1;
      }
    }
  }

  /// <summary>
  /// Acts only in the answer layout: it hides the skip label by zeroing its alpha and shows the
  /// answer list.
  /// </summary>
  public void enableAnswerSelection() {
    if (answers == null || !answerFullGui.activeSelf)
      return;
    skipButton.color = new Color(1f, 1f, 1f, 0f);
    answersRoot.gameObject.SetActive(true);
  }

  /// <summary>
  /// Returns true when it completed an unfinished caption and false when nothing was left. The
  /// remaining characters, § markers included, are appended and then all § are removed.
  /// </summary>
  public bool quickFillCaption() {
    if (currentCaptionWriteCursor < currentCaption.Length) {
      enableAnswerSelection();
      EvilAudioManager.Self.PlaySFX("GLOBAL", "dialogCharWrite", EvilAudioManager.LoopType.NoLoop);
      while (currentCaptionWriteCursor < currentCaption.Length) {
        caption.text += currentCaption[currentCaptionWriteCursor];
        currentCaptionWriteCursor += 1;
      }
      caption.text = caption.text.Replace("§", string.Empty);
      return true;
    }
    return false;
  }

  /// <summary>
  /// Clears both portrait characters whenever the dialog object is turned off.
  /// </summary>
  void OnDisable() {
    leftPortrait.character = null;
    rightPortrait.character = null;
  }
}
