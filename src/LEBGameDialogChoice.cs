/*
 * Shows a yes/no question from the Text property in GameDialog.currentDialog and fires SelectedYes
 * or SelectedNo from the picked answer. onActivate strips a leading [W] warp marker and reads the
 * [G]/[N] speaker tag. It splits the text into captions through addDialogCaption, then builds one
 * easing per caption, each queued on the one before, whose start callback draws the caption with
 * its two answers. An answer runs dialogClosure, which clears both listener statics, closes the
 * dialog, waits AfterCloseDelay in dialogClosureWait, ends the dialog pause if ManageDialogPause
 * is set, and fires the socket.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LEBGameDialogChoice : LEBlockGameUnitOwned
{
	public LEBGameDialogChoice()
		:base()
	{
		
	}
	/// <summary>
	/// Holds the last easing built by any Choice block; because it is static, clearTalkEasing and
	/// reset act on whichever instance built it most recently.
	/// </summary>
	[System.NonSerialized]
	static Easing talkEasing;
	
	/// <summary>
	/// Holds the listener of the current question, shared across instances; captions fall back to
	/// the leader player when it is null, and dialogClosure clears it.
	/// </summary>
	public static GameUnit lastListenerGu = null;
	
	public override void setup()
	{
		addProperty("Text",LEBlockPropertyType.PTCatalog);
		addProperty("TalkToPlayerLead",LEBlockPropertyType.PTBool,false);
		addProperty("DisableController",LEBlockPropertyType.PTBool,true);
		addProperty("ImmediateClose",LEBlockPropertyType.PTBool,false);
		addProperty("AfterCloseDelay",LEBlockPropertyType.PTFloat,0f);
		addProperty("ManageDialogPause",LEBlockPropertyType.PTBool,false);
		
		addSocket("SelectedYes",LESocketType.Multiple);
		addSocket("SelectedNo",LESocketType.Multiple);
		
	}
	
	public static void clearTalkEasing() {
		if(talkEasing!=null) {	
			EasingManager.removeEasingImmediate(talkEasing, false);
		}
	}
	
	public override bool onActivate()
	{
		readGameUnitOwnerFromMessage();
		if (getPropertyBool("ManageDialogPause"))
			GamePlayManager.dialogPause(true);
		string text = getPropertyString("Text");

		// The unit behind this block's own engine is the NPC speaker; the cast expects the graph
		// to be driven by a GameUnitConnector.
		GameUnit npcTalkerGU = (parentState.parentGraph.myEngine as GameUnitConnector).gameUnit;
		
		if(text.StartsWith("[W]", StringComparison.Ordinal))
		{
			PlayerController.warpAllPlayersToTarget(npcTalkerGU);
			
			text = text.Remove(0,3);
		}

		// Example: "[N]Help?[1]Yes[2]No" gives talkerTag "[N]", listenerTag "[G]" and
		// playerTalking false. Any other prefix logs an error, ends the dialog pause and aborts.
		string talkerTag = text.Length >= 3 ? text.Substring(0,3) : string.Empty;
		string listenerTag = string.Empty;//setted in next if
		bool playerTalking;
		if(talkerTag=="[G]")
		{
			listenerTag= "[N]";
			playerTalking = true;
		}
		else if(talkerTag=="[N]")
		{
			listenerTag= "[G]";
			playerTalking = false;
		}
		else
		{
			UnityEngine.Debug.LogError("Speaker Tag Not Found in Dialog "+getPropertyCatalog("Text")+", define [G] or [N]!");
			if (getPropertyBool("ManageDialogPause"))
				GamePlayManager.dialogPause(false);
			return false;
		}
		
		text = text.Remove(0,3);
		
		// Each talkerTag occurrence starts a new exchange. Within an exchange, listenerTag
		// separates the talker's part from the reply, and [P] splits either part into separate
		// captions; "Hi[P]Sure?[1]Y[2]N" gives two captions, "Hi" and "Sure?[1]Y[2]N".
		string[] sentences = text.Split(new string[] {talkerTag},StringSplitOptions.None);
		List<DialogCaption> linesList = new List<DialogCaption>();
		if(GameDialog.currentDialog!=null)
		{
			GameDialog.currentDialog.destroy();
		}
		GameUnit listenerGu=null;
		// The listener is the leader player when TalkToPlayerLead is set, otherwise the sender of
		// the activating MDMessage if it is a registered unit. When neither applies,
		// lastListenerGu keeps its earlier value and the captions use that.
		if (getPropertyBool("TalkToPlayerLead"))
		{
			listenerGu= (GamePlayManager.Self.getGameplay() as BelsalorGameplay).getLeaderPlayerGU();
			lastListenerGu = listenerGu;
		}
		else if(parentState.activeParam is MDMessage)
		{
			int senderGUId = (parentState.activeParam as MDMessage).sender;
			if(MessageDispatcher.units.ContainsKey(senderGUId))
			{
				listenerGu=(GameUnit)(MessageDispatcher.units[senderGUId]);
				if(listenerGu != null)
					lastListenerGu=listenerGu;
				else
				{
					listenerGu=null;
					lastListenerGu = listenerGu;					
				}
			}
		}
		for(int sentence=0;sentence<sentences.Length;sentence++)
		{
			
			string[] interlocuzioni = sentences[sentence].Split(new string[] {listenerTag},StringSplitOptions.None);
			
			
			foreach(string frase in interlocuzioni[0].Split(new string[] {"[P]"},StringSplitOptions.None))
			{
				addDialogCaption(ref linesList, frase, lastListenerGu,playerTalking);
			}
			if(interlocuzioni.Length>1)
			{
				foreach(string frase in interlocuzioni[1].Split(new string[] {"[P]"},StringSplitOptions.None))
				{
					// Text after the listener tag belongs to the other speaker, so the talking
					// flag is inverted.
					addDialogCaption(ref linesList, frase, lastListenerGu,!playerTalking);
				}
			}
			
		}
		DialogCaption[] lines = linesList.ToArray();
		int currentI = 0;
		
		talkEasing = null;
		
		float time;
		// Captions get an infinite duration, so a skip press only fills the caption text; zeroing
		// easeTime in an answer callback is the shown way a caption ends.
		time = float.PositiveInfinity;
		
		string npcTalker = npcTalkerGU.gameUnitName;
		// For a LogicEngineDummy owner, the speaker unit and name are nulled, which also skips
		// turning the two units toward each other below.
		if(npcTalker == "LogicEngineDummy")
		{
			npcTalkerGU=null;
			npcTalker=null;
		}
		if(npcTalkerGU!=null && listenerGu!=null)
		{
			npcTalkerGU.gameObject.GetComponent<CharacterController>().setDirectionToFaceTarget(listenerGu.gameObject.transform.position);
			listenerGu.gameObject.GetComponent<CharacterController>().setDirectionToFaceTarget(npcTalkerGU.gameObject.transform.position);
		}
		for(int linesIdx = 0; linesIdx<lines.Length;linesIdx++)
		{
			// Each new easing is queued on the one built before it so captions play in order; the
			// first caption is not queued.
			Easing parent = talkEasing;
			talkEasing = Easing.easeFloat(0f,1f, time, EasingType.Linear, "dialogs",RenderTimerType.UnityUpdate);
			// Runs on each update. Once dialogSkipMinTime has elapsed and the game is not paused,
			// a Skip press fills the caption at once. In finalDogModeEnabled any playing player's
			// Skip counts; otherwise only the dialog owner's does.
			talkEasing.setOnEasingProgressFloat(delegate(Easing es, float val) {
				if(GameDialog.currentDialog!=null)
				{
					bool skipDialog = false;
					
					if(BelsalorGameplay.finalDogModeEnabled) {
						for(int i=0; i < GamePlayManager.Self.playingPlayers.Count ; i++) {
							GamePlayManager.PlayerEntity player = GamePlayManager.Self.playingPlayers[i];
							if(player.playerRewiredInput.GetButtonDown("Skip")) {
								skipDialog = true;
								break;
							}
						}
					}
					else {
						skipDialog = (GameDialog.currentDialog.ownerPlayerEntity.playerRewiredInput.GetButtonDown("Skip"));
					}
					
					if(es.elapsed >= GameOptions.Self.dialogSkipMinTime)
					{
						if(skipDialog && !GamePlayManager.gamePaused)
						{
							GameDialog.currentDialog.quickFillCaption();
						}
					}
				}
			});
			// The start callback creates a fresh GameDialog for the first caption. The owner is
			// the listener's PlayerController entity, or the leader player's when there is no
			// listener.
			talkEasing.setOnEasingStart( delegate(Easing es) {
						string listenerName = string.Empty;
						if(lastListenerGu!=null)
						{
							listenerName=lastListenerGu.gameUnitName;
						}
				if(currentI==0)
				{
					GameDialog.currentDialog = new GameDialog();
				}
				
				GamePlayManager.PlayerEntity owner;
				if(listenerGu!=null)
				{
					owner = (listenerGu.connector as Component).GetComponent<PlayerController>().playerEntity;
				}
				else
				{
					owner = (GamePlayManager.Self.getGameplay() as BelsalorGameplay).getLeaderPlayerPC().playerEntity;
				}
				
				GameDialog.currentDialog.ownerPlayerEntity = owner;
				
				// The caption content must contain "[1]" and then "[2]": "Help?[1]Yes[2]No" gives
				// caption "Help?", yes "Yes" and no "No".
				string[] captionParts = lines[currentI].content.Split(new string[] {"[1]"},StringSplitOptions.None);
				string[] answers = captionParts[1].Split(new string[] {"[2]"},StringSplitOptions.None);
				
				string caption = captionParts[0];
				string answerYes = answers[0];
				string answerNo = answers[1];

				GameDialog.currentDialog.setCaptionAndImages(npcTalker,listenerName,lines[currentI].focusOnPlayer,caption);
				// Both answers zero easeTime on this caption's easing, then close the dialog and
				// fire their own socket.
				GameDialog.currentDialog.addAnswer(answerYes,
				                                   delegate() {
							es.easeTime=0;
							dialogClosure("SelectedYes");
						});
				GameDialog.currentDialog.addAnswer(answerNo,
				                                   delegate() {
							es.easeTime=0;
							dialogClosure("SelectedNo");
						});
				
				GameDialog.currentDialog.draw();
				// When the player speaks, the talker expression is passed first, next to the
				// player unit; otherwise the two expressions swap so the talker expression sits
				// next to the NPC.
				if(lines[currentI].focusOnPlayer)
				{
					GameDialog.currentDialog.setCharGuiGUs(lastListenerGu,npcTalkerGU,
					                                       (lines[currentI]).talkerExpression, (lines[currentI]).listenerExpression);
				}
				else
				{
					GameDialog.currentDialog.setCharGuiGUs(lastListenerGu,npcTalkerGU,
					                                       (lines[currentI]).listenerExpression,(lines[currentI]).talkerExpression);
				}
			});
			
			if(parent!=null)
			{
				parent.queueEasing(talkEasing, false);
			}
		}
		return(false);
	}
	
	/// <summary>
	/// Removes the static easing, which another Choice instance may have built, and forgets it.
	/// </summary>
	override public void reset(bool reinitialize)
	{
		if(talkEasing!=null) {
			EasingManager.removeEasingImmediate(talkEasing, false);
		}
		talkEasing = null;
	}
	
	void dialogClosure(string propagation)
	{
		// Clears the Say block's listener and this block's, so the next dialogue cannot inherit
		// this conversation's listener.
		LEBGameDialogSay.lastListenerGu = null;
		lastListenerGu = null;
		if(GameDialog.currentDialog!=null)
		{
			// ImmediateClose decides whether the wait starts now or after the close easing
			// completes; either way dialogClosureWait does the firing.
			if(getPropertyBool("ImmediateClose"))
			{
				GameDialog.currentDialog.closeImmediate(true);
				dialogClosureWait(propagation);
			}
			else
			{
				GameDialog.currentDialog.close(true).setOnEasingComplete( delegate(Easing es) {
					dialogClosureWait(propagation);
				});
			}
		}
	}
	
	/// <summary>
	/// Fires the chosen socket after an easing lasting AfterCloseDelay, or at once when the delay
	/// is 0 or less. When ManageDialogPause is set, the pause ends just before firing.
	/// </summary>
	void dialogClosureWait(string propagation)
	{
		float delay = getPropertyFloat("AfterCloseDelay");
		if (delay > 0)
		{
			Easing.easeFloat(0f,1f,delay,EasingType.Linear,"dialogs" ,RenderTimerType.UnityUpdate).setOnEasingComplete(delegate(Easing es) {
				if (getPropertyBool("ManageDialogPause"))
					GamePlayManager.dialogPause(false);
				propagate(propagation,false,null);
			});
		}
		else
		{
			if (getPropertyBool("ManageDialogPause"))
				GamePlayManager.dialogPause(false);
			propagate(propagation,false,null);
		}
	}
	
	public override string stringInfo()
	{
		return("Question: " + getPropertyString("Text"));
	}
	
	
	/// <summary>
	/// Turns one raw fragment into a DialogCaption. [PLAYER] becomes the player's story name,
	/// [#ITA] markers are resolved by gender, and up to two leading four-character tags set the
	/// talker and then the listener expression, with IdleSilent as the default. Example:
	/// "[AT][NS]Go away" gives AngryTalking, IdleSilent and the text "Go away".
	/// </summary>
	void addDialogCaption(ref List<DialogCaption> lines, string unPolishedText, GameUnit playerGameUnit, bool isPlayerTalking)
	{
		// When there is no listener, the leader player supplies the name and gender.
		if (playerGameUnit == null)
			playerGameUnit = (GamePlayManager.Self.getGameplay() as BelsalorGameplay).getLeaderPlayerGU();
		
		string polishedText = unPolishedText.Replace("[PLAYER]", playerGameUnit.getStoryName(false));
		
		if (playerGameUnit.isFemale())
		{
			// For a female player the letter before the marker is swapped, so "Xo[#ITA]" becomes
			// "Xa"; otherwise the marker is dropped, leaving "Xo".
			polishedText = polishedText.Replace("o[#ITA]", "a");
			polishedText = polishedText.Replace("O[#ITA]", "A");
			polishedText = polishedText.Replace("n[#ITA]", "n'");
			polishedText = polishedText.Replace("N[#ITA]", "N'");		
		}
		else
			polishedText = polishedText.Replace("[#ITA]", string.Empty);
		
		bool talkerMoodChanged = false;
		bool listenerMoodChanged = false;
		
		CharacterPortraitAnimator.CharacterExpression talkerExpression = CharacterPortraitAnimator.CharacterExpression.IdleSilent;
		
		if (polishedText.Length >= 4)
		{
			CharacterPortraitAnimator.CharacterExpression? exp = tagToCharExpression(polishedText.Substring(0, 4));
			
			if (exp != null)
			{
				talkerMoodChanged = true;
				talkerExpression = exp.Value;
			}
		}
		
		CharacterPortraitAnimator.CharacterExpression listenerExpression = CharacterPortraitAnimator.CharacterExpression.IdleSilent;
		if (polishedText.Length >= 8)
		{
			CharacterPortraitAnimator.CharacterExpression? exp = tagToCharExpression(polishedText.Substring(4, 4));
			if (exp != null)
			{
				listenerMoodChanged = true;
				listenerExpression = exp.Value;
			}
		}
		
		if (talkerMoodChanged)
			polishedText = polishedText.Remove(0,4);	//Remove TalkerMood Tag
		if (listenerMoodChanged)
			polishedText = polishedText.Remove(0,4);	//Remove ListenerMood Tag
		lines.Add(new DialogCaption(polishedText, isPlayerTalking, talkerExpression, listenerExpression));
	}
	
	/// <summary>
	/// Maps a four-character mood tag to an expression; null means the fragment does not start with
	/// a known tag, so nothing is stripped for it.
	/// </summary>
	CharacterPortraitAnimator.CharacterExpression? tagToCharExpression(string tag)
	{
		switch(tag)
		{
		case "[NS]": return CharacterPortraitAnimator.CharacterExpression.IdleSilent;
		case "[NT]": return CharacterPortraitAnimator.CharacterExpression.Talking;
		case "[AS]": return CharacterPortraitAnimator.CharacterExpression.AngrySilent;
		case "[AT]": return CharacterPortraitAnimator.CharacterExpression.AngryTalking;
		case "[FS]": return CharacterPortraitAnimator.CharacterExpression.ScaredSilent;
		case "[FT]": return CharacterPortraitAnimator.CharacterExpression.ScaredTalking;
		case "[SS]": return CharacterPortraitAnimator.CharacterExpression.SadSilent;
		case "[ST]": return CharacterPortraitAnimator.CharacterExpression.SadTalking;
		default: return null;
		}
	}
	
}
