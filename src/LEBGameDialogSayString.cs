/*
 * Turns the tagged Text property into a list of dialog captions, plays them one after another in a
 * GameDialog, then closes the dialog, optionally waits, lifts the dialog pause and propagates end.
 * onActivate parses the speaker tags and [P] breaks and builds captions through addDialogCaption
 * and tagToCharExpression. It then chains one easing per caption: each start handler draws its
 * caption, each progress handler polls the Skip button, and each completion advances a shared
 * index until dialogClosure and dialogClosureWait finish the sequence. The static talkEasing and
 * lastListenerGu are shared by every instance, and reset removes the easings this instance
 * created.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// LEBGameDialogSayString
/// </summary>
[System.Serializable]
public class LEBGameDialogSayString : LEBlockGameUnitOwned
{
    /// <summary>
    /// Because this field is static, a new say block from any instance removes the last easing of
    /// the previous chain before starting its own.
    /// </summary>
    [System.NonSerialized]
    private static Easing talkEasing = null;

    /// <summary>
    /// Holds every caption easing this instance creates, so reset can remove all of them and not
    /// just the last.
    /// </summary>
    [System.NonSerialized]
    private List<Easing> easings = new List<Easing>();

    public override void setup()
    {
        addProperty("Text", LEBlockPropertyType.PTString);
        addProperty("TalkToPlayerLead", LEBlockPropertyType.PTBool, false);
        addProperty("Skippable", LEBlockPropertyType.PTBool, true);
        addProperty("DisableController", LEBlockPropertyType.PTBool, true);
        addProperty("Time", LEBlockPropertyType.PTFloat);
        addProperty("ImmediateClose", LEBlockPropertyType.PTBool, false);
        addProperty("AfterCloseDelay", LEBlockPropertyType.PTFloat, 0.0f);
        addProperty("ManageDialogPause", LEBlockPropertyType.PTBool, false);

        // output
        addSocket("end", LESocketType.Multiple, null, LESocketMode.Out);
    }

    /// <summary>
    /// Removes the current caption easing at once, from code outside a running activation.
    /// </summary>
    public static void clearTalkEasing()
    {
        if (talkEasing != null)
        {
            EasingManager.removeEasingImmediate(talkEasing, false);
        }
    }

    /// <summary>
    /// Listener of the latest dialog. It is drawn as the player-side portrait, used for the
    /// [PLAYER] and gender substitutions, and cleared when a dialog closes.
    /// </summary>
    public static GameUnit lastListenerGu = null;

    public override bool onActivate()
    {
        /// setup
        
        if(easings == null)
        {
            // Recreated when null, so the Add calls below and the Clear in reset never hit a null
            // list.
            easings = new List<Easing>();
        }

        // Records the triggering unit, so the end propagation later carries an MDMessage from that
        // unit.
        readGameUnitOwnerFromMessage();

        // The pause set here is lifted in dialogClosureWait, which checks the same property.
        if (getPropertyBool("ManageDialogPause")) GamePlayManager.dialogPause(true);

        string _text = getPropertyString("Text");
        // The talker is the unit that owns this graph's engine, and that engine must be a
        // GameUnitConnector for the cast to succeed.
        GameUnit npcTalkerGU = ((GameUnitConnector)this.parentState.parentGraph.myEngine).gameUnit;

        // The first three characters are read as a tag; a shorter Text has none. A leading [W]
        // warps all players to the talker and is stripped before the speaker tag is read.
        if (_text.StartsWith("[W]", StringComparison.Ordinal))
        {
            PlayerController.warpAllPlayersToTarget(npcTalkerGU);
            _text = _text.Remove(0, 3);
        }

        string speakerTag;
        string otherTag = string.Empty;
        bool speakerIsPlayer;
        // Example: "[N]Hi[G]Yo" sets speakerTag to [N], otherTag to [G] and speakerIsPlayer to
        // false, and leaves "Hi[G]Yo". Untagged text such as "Welcome" is treated as a player-led
        // sign: the tags become [G] and [N], and the text becomes "[NT]Welcome", which gives its
        // first caption the talking expression.
        switch ((speakerTag = (_text.Length >= 3 ? _text.Substring(0, 3) : string.Empty)))
        {
            case "[G]":
                otherTag = "[N]";
                speakerIsPlayer = true;
                _text = _text.Remove(0, 3);
                break;
            case "[N]":
                otherTag = "[G]";
                speakerIsPlayer = false;
                _text = _text.Remove(0, 3);
                break;
            default:
                speakerTag = "[G]";
                otherTag = "[N]";
                speakerIsPlayer = true;
                _text = "[NT]" + _text;
                Debug.LogWarning("Speaker Tag Not Found in Dialog " + getPropertyString("Text") + " (define [G] or [N]!). Assuming it's a Sign");
                break;
        }
        
        // Each piece is one turn opened by the first speaker, possibly followed by the other
        // speaker's reply. For example, "Hi[G]Yo[N]Bye" under the [N] tag splits into "Hi[G]Yo"
        // and "Bye".
        var exits = _text.Split(new string[] { speakerTag }, StringSplitOptions.None);
        var lines = new List<DialogCaption>();

        // Any open dialog is destroyed before the new one is built.
        if (GameDialog.currentDialog != null)
            GameDialog.currentDialog.destroy();

        /// finding speakers

        GameUnit listenerGu = null;

          // The listener is either the party leader or the registered message sender. If the param
          // is not an MDMessage or the sender is unregistered, listenerGu stays null and
          // lastListenerGu keeps its earlier value.
          if (getPropertyBool("TalkToPlayerLead"))
          {
              listenerGu = (GamePlayManager.Self.getGameplay() as BelsalorGameplay).getLeaderPlayerGU();
              lastListenerGu = listenerGu;
          }
          else
          {
              object obj = this.parentState.activeParam;

              if (obj is MDMessage)
              {
                  int sender = ((MDMessage)obj).sender;
                  // find unit by sender
                  if (MessageDispatcher.units.ContainsKey(sender))
                  {
                      listenerGu = (GameUnit)MessageDispatcher.units[sender];
                      if (listenerGu != null)
                      {
                          lastListenerGu = listenerGu;
                      }
                      else lastListenerGu = null;
                  }
              }
          }

        for (int i = 0; i < exits.Length; i++)
        {
            // find typed text
            var _talkers = exits[i].Split(new string[] { otherTag }, StringSplitOptions.None);

            // [P] breaks one speaker's text into separate captions, and each one is shown by its
            // own easing.
            foreach (string line in _talkers[0].Split(new string[] { "[P]" }, StringSplitOptions.None))
            {
                addDialogCaption(ref lines, line, lastListenerGu, speakerIsPlayer);
            }

            if (_talkers.Length > 1)
            {
                 foreach (string line in _talkers[1].Split(new string[] { "[P]" }, StringSplitOptions.None))
                 {
                     addDialogCaption(ref lines, line, lastListenerGu, !speakerIsPlayer);
                 }
            }
        }

        var lineslist = lines.ToArray();

        // Shared by all the closures below: each start handler reads lineslist[currentI] and each
        // completion increments it. The captions therefore line up with their easings only because
        // the easings run one after another.
        int currentI = 0;

        /// tear down
        if (talkEasing != null)
            EasingManager.removeEasingImmediate(talkEasing, false);

        talkEasing = null;

        float readtime = getPropertyFloat("Time");

        // A Time of zero or less, or the click-to-advance option, gives each caption an endless
        // easing that ends only through Skip.
        if (readtime <= 0.0f || GameOptions.Self.clickToAdvanceDialogs)
        {
            readtime = Mathf.Infinity;
        }

        string npcTalker = npcTalkerGU.gameUnitName;

        // The placeholder logic unit, or a unit tagged sign, gets no name, no portrait and no
        // facing turn.
        if (npcTalker == "LogicEngineDummy" || npcTalkerGU.isTagged("sign"))
        {
            npcTalkerGU = null;
            npcTalker = null;
        }

        // Talker and listener turn toward each other only when both are known.
        if(npcTalkerGU != null && listenerGu != null)
        {
            npcTalkerGU.gameObject.GetComponent<CharacterController>().setDirectionToFaceTarget(listenerGu.gameObject.transform.position);
            listenerGu.gameObject.GetComponent<CharacterController>().setDirectionToFaceTarget(npcTalkerGU.gameObject.transform.position);
        }

        for (int i = 0; i < lineslist.Length; i++)
        {
            var easingPrev = talkEasing;
            // One easing per caption, queued after the previous one below so the captions play in
            // sequence.
            talkEasing = Easing.easeFloat(0f, 1.0f, readtime, EasingType.Linear, "dialogs", RenderTimerType.UnityUpdate);
            talkEasing.setOnEasingProgressFloat(delegate (Easing es, float val)
            {
                if (GameDialog.currentDialog != null)
                {
                    bool gotoNext = false;

                    // In this mode a Skip press from any playing player counts; otherwise only the
                    // dialog owner's press counts.
                    if (BelsalorGameplay.finalDogModeEnabled)
                    {
                        foreach (var pl in GamePlayManager.Self.playingPlayers)
                        {
                            if (pl.playerRewiredInput.GetButtonDown("Skip"))
                            {
                                gotoNext = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        gotoNext = GameDialog.currentDialog.ownerPlayerEntity.playerRewiredInput.GetButtonDown("Skip");
                    }

                    // Skip is ignored before dialogSkipMinTime has elapsed and while the game is
                    // paused. If quickFillCaption returns false for a press, easeTime is zeroed so
                    // this caption's easing finishes.
                    if (es.elapsed >= GameOptions.Self.dialogSkipMinTime && gotoNext && !GamePlayManager.gamePaused)
                    {
                        if (!GameDialog.currentDialog.quickFillCaption())
                        {
                            es.easeTime = 0.0f;
                        }
                    }
                }
            })
            .setOnEasingStart(delegate (Easing es)
            {
                string _listenerName = string.Empty;

                if(lastListenerGu != null)
                {
                    _listenerName = lastListenerGu.gameUnitName;
                }

                /// setup dialog box

                if (currentI == 0)
                {
                    // Only the first caption creates a new GameDialog; later captions reuse it.
                    GameDialog.currentDialog = new GameDialog();
                }

                GamePlayManager.PlayerEntity ownerPlayer;

                // The dialog owner, whose Skip button is polled above, is the listener's player
                // entity, or the leader's when there is no listener.
                if (listenerGu != null)
                {
                    ownerPlayer = listenerGu.connector.GetComponent<PlayerController>().playerEntity;
                }
                else
                    ownerPlayer = (GamePlayManager.Self.getGameplay()as BelsalorGameplay).getLeaderPlayerPC().playerEntity;

                GameDialog.currentDialog.ownerPlayerEntity = ownerPlayer;
                GameDialog.currentDialog.setCaptionAndImages(npcTalker, _listenerName, lineslist[currentI].focusOnPlayer, lineslist[currentI].content);

                GameDialog.currentDialog.draw();

                // The two expressions are swapped so talkerExpression always goes to whoever
                // speaks this caption: the listener unit when the player talks, the NPC otherwise.
                if (lineslist[currentI].focusOnPlayer)
                {
                    GameDialog.currentDialog.setCharGuiGUs(lastListenerGu, npcTalkerGU, lineslist[currentI].talkerExpression, lineslist[currentI].listenerExpression);
                }
                else
                {
                    GameDialog.currentDialog.setCharGuiGUs(lastListenerGu, npcTalkerGU, lineslist[currentI].listenerExpression, lineslist[currentI].talkerExpression);
                }
            })
            .setOnEasingComplete(delegate (Easing es)
            {
                // When the index reaches the caption count, the last caption is done and the
                // dialog closes.
                currentI++;

                if (currentI == lineslist.Length && GameDialog.currentDialog != null)
                {
                    dialogClosure();
                }
                else if (currentI == lineslist.Length)
                {
                    dialogClosure();
                }
            });

            easings.Add(talkEasing);
            if (easingPrev != null)
                easingPrev.queueEasing(talkEasing, false);
        }

        return false;
    }

    public override void reset(bool reinitialize)
    {
        if(easings == null)
        {
            easings = new List<Easing>();
        }

        // Removes every easing this instance created, including those still queued, and then
        // clears the shared tail.
        foreach (var e in easings)
        {
            EasingManager.removeEasingImmediate(e, false);
        }
        easings.Clear();
        talkEasing = null;
    }

    /// <summary>
    /// Runs after the last caption. If no dialog is open at that point, nothing follows and end is
    /// not propagated.
    /// </summary>
    private void dialogClosure()
    {
        // This clears the listener stored on LEBGameDialogSay and the one stored on this class.
        LEBGameDialogSay.lastListenerGu = null;
        lastListenerGu = null;

        if (GameDialog.currentDialog != null)
        {
            // An immediate close continues at once; otherwise the wait starts when the closing
            // easing completes.
            if (getPropertyBool("ImmediateClose"))
            {
                GameDialog.currentDialog.closeImmediate(true);
                dialogClosureWait();
            }
            else
            {
                GameDialog.currentDialog.close(true).setOnEasingComplete(delegate (Easing es)
                {
                    dialogClosureWait();
                });
            }
        }
    }

    private void dialogClosureWait()
    {
        float t = getPropertyFloat("AfterCloseDelay");

        // A positive AfterCloseDelay holds back the pause release and end by that many seconds,
        // using a separate timer.
        if (t > 0.0f)
        {
            Easing.easeFloat(0f, 1f, t, EasingType.Linear, "dialogs", RenderTimerType.UnityUpdate).setOnEasingComplete(delegate (Easing es)
            {
                if (getPropertyBool("ManageDialogPause")) GamePlayManager.dialogPause(false);
                propagate("end");
            });
        }
        else
        {
            if (getPropertyBool("ManageDialogPause")) GamePlayManager.dialogPause(false);
            propagate("end");
        }
    }

    public override string  stringInfo()
	{
		return "Say: " + getPropertyString("Text");
	}

	/// <summary>
	/// Builds one caption. It replaces [PLAYER] with the listener's story name, resolves gendered
	/// [#ITA] endings, then strips up to two leading expression tags. A null listener falls back to
	/// the leader player.
	/// </summary>
	void addDialogCaption(ref List<DialogCaption> lines, string unPolishedText, GameUnit playerGameUnit, bool isPlayerTalking)
	{
        if (playerGameUnit == null)
            playerGameUnit = (GamePlayManager.Self.getGameplay() as BelsalorGameplay).getLeaderPlayerGU();

		string polishedText = unPolishedText.Replace("[PLAYER]", playerGameUnit.getStoryName(false));

        // For a female listener, "o[#ITA]" becomes "a" and "n[#ITA]" becomes "n'"; otherwise every
        // [#ITA] is simply removed. So "buono[#ITA]" reads "buona" or "buono".
        if (playerGameUnit.isFemale())
        {
       		polishedText = polishedText.Replace("o[#ITA]", "a");
       		polishedText = polishedText.Replace("O[#ITA]", "A");
       		polishedText = polishedText.Replace("n[#ITA]", "n'");
       		polishedText = polishedText.Replace("N[#ITA]", "N'");
       	}

       	else
       	{
       		polishedText = polishedText.Replace("[#ITA]", string.Empty);
       	}

        bool talkerHasCustomTag = false;
        bool listenerHasCustomTag = false;

        CharacterPortraitAnimator.CharacterExpression talkerExpression = CharacterPortraitAnimator.CharacterExpression.IdleSilent;

        // The first four characters may hold the talker's expression and the next four the
        // listener's. "[AT][NS]Go" gives AngryTalking for the talker, IdleSilent for the listener,
        // and the text "Go".
        if (polishedText.Length >= 4)
        {
            var v = tagToCharExpression(polishedText.Substring(0, 4));
            
            if(v != null)
            {
                talkerHasCustomTag = true;
                talkerExpression = v.Value;
            }
        }

        CharacterPortraitAnimator.CharacterExpression listenerExpression = CharacterPortraitAnimator.CharacterExpression.IdleSilent;

        if (polishedText.Length >= 8)
        {
            var v = tagToCharExpression(polishedText.Substring(4, 4));

            if (v != null)
            {
                listenerHasCustomTag = true;
                listenerExpression = v.Value;
            }
        }

        if (talkerHasCustomTag)
        {
            polishedText = polishedText.Remove(0, 4);
        }

        if (listenerHasCustomTag)
        {
            polishedText = polishedText.Remove(0, 4);
        }

		lines.Add(new DialogCaption(polishedText, isPlayerTalking, talkerExpression, listenerExpression));
	}

    /// <summary>
    /// Maps a four-character tag to an expression. The nullable return tells an unknown tag apart
    /// from an explicit [NS], since both would otherwise mean IdleSilent.
    /// </summary>
    Nullable<CharacterPortraitAnimator.CharacterExpression> tagToCharExpression(string tag)
    {
        switch (tag)
        {
            case "[NS]":
                return CharacterPortraitAnimator.CharacterExpression.IdleSilent;

            case "[NT]":
                return CharacterPortraitAnimator.CharacterExpression.Talking;

            case "[AS]":
                return CharacterPortraitAnimator.CharacterExpression.AngrySilent;

            case "[AT]":
                return CharacterPortraitAnimator.CharacterExpression.AngryTalking;

            case "[FS]":
                return CharacterPortraitAnimator.CharacterExpression.ScaredSilent;

            case "[FT]":
                return CharacterPortraitAnimator.CharacterExpression.ScaredTalking;

            case "[SS]":
                return CharacterPortraitAnimator.CharacterExpression.SadSilent;

            case "[ST]":
                return CharacterPortraitAnimator.CharacterExpression.SadTalking;
        }

        return null;
    }
}
