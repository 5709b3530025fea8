/*
 * Plays the Text property as a timed sequence of captions in GameDialog.currentDialog and fires
 * "end" after the last caption and the dialog's close. Parsing follows the Choice block, except
 * that text without a [G]/[N] tag is treated as a sign: [G] is assumed and "[NT]" is prepended.
 * Each caption gets an easing queued on the previous one; start callbacks draw caption currentI,
 * and completion callbacks advance it and call dialogClosure after the last. Every easing, closing
 * ones included, goes into the per-instance easings list so reset can cancel them. DialogCaption
 * holds one parsed caption.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LEBGameDialogSay : LEBlockGameUnitOwned
{
	public LEBGameDialogSay()
		:base()
	{
		
	}
	
	/// <summary>
	/// Holds the most recently built caption easing across all Say instances; each activation
	/// removes the previous one before building new captions.
	/// </summary>
	[System.NonSerialized]
	static Easing talkEasing;
	
	/// <summary>
	/// Records every easing this block instance starts, caption, closing and delay ones, so reset
	/// can remove them all.
	/// </summary>
	[System.NonSerialized]
	List<Easing> easings = new List<Easing>();
	

	public static GameUnit lastListenerGu = null;
	
	public override void setup()
	{
		addProperty("Text",LEBlockPropertyType.PTCatalog);
		addProperty("TalkToPlayerLead",LEBlockPropertyType.PTBool,false);
		addProperty("Skippable",LEBlockPropertyType.PTBool,true);
		addProperty("DisableController",LEBlockPropertyType.PTBool,true);
		addProperty("Time",LEBlockPropertyType.PTFloat);
		addProperty("ImmediateClose",LEBlockPropertyType.PTBool,false);
		addProperty("AfterCloseDelay",LEBlockPropertyType.PTFloat,0f);
		addProperty("ManageDialogPause",LEBlockPropertyType.PTBool,false);
		
		addSocket("end",LESocketType.Multiple);
		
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

		GameUnit npcTalkerGU = (parentState.parentGraph.myEngine as GameUnitConnector).gameUnit;
		
		string npcTalkerTag = string.Empty;
		// Text shorter than three characters logs an error and continues with an empty tag, ending
		// in the sign branch below.
		if(text.Length>=3)
		{
			npcTalkerTag = text.Substring(0,3);
		}
		else
		{
			UnityEngine.Debug.LogError("Empty dialog string: "+properties["Text"].stringValue);
		}
		// A leading [W] warps all players to the speaker and is stripped, then the speaker tag is
		// read again from the remaining text.
		if(npcTalkerTag=="[W]")
		{
			PlayerController.warpAllPlayersToTarget(npcTalkerGU);
			
			text = text.Remove(0,3);
			
			npcTalkerTag = string.Empty;
		}
		
		
		if(text.Length>=3)
		{
			npcTalkerTag = text.Substring(0,3);
		}
		string listenerTag = string.Empty;//setted in next if
		bool playerTalking;
		if(npcTalkerTag=="[G]")
		{
			listenerTag= "[N]";
			playerTalking = true;
			text = text.Remove(0,3);
		}
		else if(npcTalkerTag=="[N]")
		{
			listenerTag= "[G]";
			playerTalking = false;
			text = text.Remove(0,3);
		}
		else
		{
			// Untagged text becomes a sign: "Welcome" turns into "[NT]Welcome" with [G] as the
			// talker tag. It yields one caption with a Talking expression and focusOnPlayer true.
			npcTalkerTag="[G]";
			listenerTag= "[N]";
			playerTalking = true;
			text = "[NT]"+text;
			UnityEngine.Debug.LogWarning("Speaker Tag Not Found in Dialog "+getPropertyCatalog("Text")+" (define [G] or [N]!). Assuming it's a Sign");
		}

		// Example: after the tag is removed, "[N]Hi[G]Hello[N]Bye" leaves "Hi[G]Hello[N]Bye",
		// which splits into "Hi[G]Hello" and "Bye". The first gives NPC caption "Hi" and player
		// caption "Hello"; the second gives NPC caption "Bye".
		string[] sentences = text.Split(new string[] {npcTalkerTag},StringSplitOptions.None);
		List<DialogCaption> linesList = new List<DialogCaption>();
		if(GameDialog.currentDialog!=null)
		{
			GameDialog.currentDialog.destroy();
		}

		GameUnit listenerGu=null;
		// The listener is chosen as in the Choice block: the leader player for TalkToPlayerLead,
		// else a registered MDMessage sender. Otherwise lastListenerGu keeps its earlier value for
		// the captions.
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
					addDialogCaption(ref linesList, frase, lastListenerGu,!playerTalking);
				}
			}
			
		}
		DialogCaption[] lines = linesList.ToArray();
		int currentI = 0;
		
		// Only the previous static caption easing is removed here; easings from earlier
		// activations stay in the list until reset.
		if(talkEasing!=null) {
			EasingManager.removeEasingImmediate(talkEasing, false);
		}
		talkEasing = null;
		
		float time;
		time = getPropertyFloat("Time");
		// A Time of 0 or less, or the clickToAdvanceDialogs option, gives each caption infinite
		// duration. Example: Time 3 gives captions lasting 3, while Time 0 makes them last until
		// skipped.
		if(time <= 0 || GameOptions.Self.clickToAdvanceDialogs)
		{
			time = float.PositiveInfinity;
		}
		
		string npcTalker = npcTalkerGU.gameUnitName;
		// Dummy or sign-tagged owners show no speaker: the unit and name are nulled, which also
		// skips turning both units toward each other.
		if(npcTalker == "LogicEngineDummy" || npcTalkerGU.isTagged("sign"))
		{
			npcTalkerGU=null;
			npcTalker=null;
		}
		if(npcTalkerGU!=null && listenerGu!=null)
		{
			npcTalkerGU.gameObject.GetComponent<CharacterController>().setDirectionToFaceTarget(listenerGu.gameObject.transform.position);
			listenerGu.gameObject.GetComponent<CharacterController>().setDirectionToFaceTarget(npcTalkerGU.gameObject.transform.position);
		}

		if(easings==null)
		{
			easings = new List<Easing>();
		}
		bool skippable = getPropertyBool("Skippable");
		for(int linesIdx = 0; linesIdx<lines.Length;linesIdx++)
		{
			Easing parent = talkEasing;
			talkEasing = Easing.easeFloat(0f,1f, time, EasingType.Linear, "dialogs" ,RenderTimerType.UnityUpdate);
			// On each update, this runs only if Skippable is set, the game is not paused and
			// dialogSkipMinTime has passed. A Skip press first fills the caption; a press after
			// quickFillCaption returns false zeroes easeTime so the caption moves on. In
			// finalDogModeEnabled any playing player may skip; otherwise only the dialog owner
			// can.
			talkEasing.setOnEasingProgressFloat(delegate(Easing es, float val) {
				if(GameDialog.currentDialog != null && skippable && !GamePlayManager.gamePaused)
				{
					if(es.elapsed >= GameOptions.Self.dialogSkipMinTime)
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
						
						if(skipDialog)
						{
							if(GameDialog.currentDialog.quickFillCaption() == false)
							{
								es.easeTime=0;
							}
						}
					}
				}
			});
			// Creates the GameDialog on the first caption only and sets the owner player as in the
			// Choice block. It then draws lines[currentI] and swaps the expressions by
			// focusOnPlayer so the talker expression sits next to the speaking unit.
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
				
				
				
				GameDialog.currentDialog.setCaptionAndImages(npcTalker,listenerName,lines[currentI].focusOnPlayer,lines[currentI].content);
				GameDialog.currentDialog.draw();
				
				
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
					
			})
				.setOnEasingComplete( delegate(Easing es) {
						
						// currentI is shared by every caption callback of this activation; once it
						// reaches lines.Length after the last completion, the dialog is closed.
						currentI++;
						if((currentI)==lines.Length && GameDialog.currentDialog != null)
						{
							dialogClosure();
						}
						else if((currentI)==lines.Length)
						{
							dialogClosure();
						}
					});
			// Tracked for reset, then queued on the previous easing so captions play one after
			// another.
			easings.Add(talkEasing);
			if(parent!=null)
			{
				parent.queueEasing(talkEasing, false);
			}
		}
		return(false);
	}
	
	/// <summary>
	/// Removes every easing this instance started, caption and closing ones alike, and clears the
	/// shared static reference even if another instance set it.
	/// </summary>
	override public void reset(bool reinitialize)
	{
		if(easings==null)
		{
			easings = new List<Easing>();
		}
		foreach(Easing easing in easings)
		{
			EasingManager.removeEasingImmediate(easing, false);
		}
		easings.Clear();
		talkEasing = null;
	}
	
	/// <summary>
	/// Clears only this block's listener static. With ImmediateClose the wait starts now; otherwise
	/// it starts after the tracked close easing completes. Without a current dialog nothing further
	/// happens and "end" does not fire.
	/// </summary>
	void dialogClosure()
	{
		lastListenerGu = null;
		if(GameDialog.currentDialog!=null)
		{
			if(getPropertyBool("ImmediateClose"))
			{
				GameDialog.currentDialog.closeImmediate(true);
				dialogClosureWait();
			}
			else
			{
				Easing newEasing = GameDialog.currentDialog.close(true);
				newEasing.setOnEasingComplete( delegate(Easing es) {
					dialogClosureWait();
				});
				easings.Add(newEasing);
			}
		}
	}
	
	/// <summary>
	/// Fires "end" after an AfterCloseDelay easing, which is tracked for reset, or at once when the
	/// delay is 0 or less. When ManageDialogPause is set, the pause ends just before firing.
	/// </summary>
	void dialogClosureWait()
	{
		float delay = getPropertyFloat("AfterCloseDelay");
		if (delay > 0)
		{
			Easing newEasing = Easing.easeFloat(0f,1f,delay,EasingType.Linear,"dialogs" ,RenderTimerType.UnityUpdate).setOnEasingComplete(delegate(Easing es) {
				if (getPropertyBool("ManageDialogPause"))
					GamePlayManager.dialogPause(false);
				propagate("end",false,null);
			});
			easings.Add(newEasing);
		}
		else
		{
			if (getPropertyBool("ManageDialogPause"))
				GamePlayManager.dialogPause(false);
			propagate("end",false,null);
		}
	}
	
	public override string stringInfo()
	{
		return("Say: " + getPropertyString("Text"));
	}
	
	
	/// <summary>
	/// Builds captions the same way as in the Choice block: [PLAYER] and [#ITA] substitution, then
	/// up to two leading mood tags for the talker and listener expressions.
	/// </summary>
	void addDialogCaption(ref List<DialogCaption> lines, string unPolishedText, GameUnit playerGameUnit, bool isPlayerTalking)
	{
		if (playerGameUnit == null)
			playerGameUnit = (GamePlayManager.Self.getGameplay() as BelsalorGameplay).getLeaderPlayerGU();
		
		string polishedText = unPolishedText.Replace("[PLAYER]", playerGameUnit.getStoryName(false));
		
		if (playerGameUnit.isFemale())
		{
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
	/// Returns null for anything other than the eight known mood tags, which leaves the text
	/// unstripped.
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

/// <summary>
/// Holds one parsed caption. focusOnPlayer is the playerTalking flag at parse time, and the two
/// expressions come from the leading mood tags, IdleSilent when a tag is absent.
/// </summary>
public class DialogCaption
{
	public string content;
	public bool focusOnPlayer;
	public CharacterPortraitAnimator.CharacterExpression talkerExpression;
	public CharacterPortraitAnimator.CharacterExpression listenerExpression;
	
	public DialogCaption(string _content, bool _focusOnPlayer, CharacterPortraitAnimator.CharacterExpression _talkerExpression, CharacterPortraitAnimator.CharacterExpression _listenerExpression)
	{
		content=_content;
		focusOnPlayer=_focusOnPlayer;
		talkerExpression=_talkerExpression;
		listenerExpression=_listenerExpression;
	}
}
