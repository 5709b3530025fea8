/*
 * Drives an NPC's choice of target and position for logic-graph nodes. initialize links an
 * NPCController and clears all state. Each updateTargeting call counts down waits, fires pending
 * health checks, detects hostile characters in range and keeps steering toward a positioning area.
 * The LogicEngineMethod entry points answer by calling the supplied callback with an outcome name.
 * Aggro from hits is kept in a list sorted highest first, and an aggro reset timer decides when
 * the NPC counts as pulled or falls back. Each target carries a heat counter that selecting NPCs
 * raise by aggroTargetHeat and lower on switching away, and the LessHeat and MostAggro criteria
 * prefer low heat.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

[LogicEngineClass]
public class TargetingBehaviour : MonoBehaviour
{
    [Header("Info")]
    //debugmode ONLY for development-testing purposes
    public bool debugMode = false;
    private bool oldDebugMode;
    public CharacterController pointedTarget;
    [Space(20)]
    private NPCController _npcController;

    /// <summary>
    /// Set by initialize and cleared by deinitialize; most methods return early or log an error
    /// while it is false.
    /// </summary>
    public bool hasConnectedNpcController = false;

    public LocalizedArea currentLocalizedArea;
    public LocalizedArea currentDynamicLocalizedArea;

    /// <summary>
    /// Reports whether the NPC stands inside the area; with setNewTargetOffset true it may also
    /// move the target offset. Holds checkPositionInLocalizedArea while a positioning spot is
    /// pending.
    /// </summary>
    public delegate bool SetPositionFromLocalizedArea(LocalizedArea area, bool setNewTargetOffset);

    public SetPositionFromLocalizedArea setPositionFromLocalizedArea;

    public delegate void OnSuddenEvent();

    //the only event that target npc when coming in range!
    public OnSuddenEvent suddenTargetLocationReady;

    /// <summary>
    /// Fired once by updateTargeting when targetingLogicWait is no longer positive, then cleared.
    /// </summary>
    public OnSuddenEvent suddenWaitTimeElapsed;

    /// <summary>
    /// True from the moment activateNpc starts an aggro period until that period is reset;
    /// wasPulled holds the value seen by the previous npcStatusCheck.
    /// </summary>
    private bool hasBeenPulled;
    public bool initialized;

    /// <summary>
    /// Gameplay seconds between range and area checks in updateTargeting.
    /// </summary>
    private const float areaCheckInterval = 0.25f;
    private float lastAreaCheckTime;

    /// <summary>
    /// Gameplay seconds between draws of a new random spot inside the positioning area.
    /// </summary>
    private const float areaSetInterval = 1.5f;
    private float lastAreaSetTime;

    /// <summary>
    /// First tag that friendOrFoeTagTranslator returns for OPPOSITE relative to this NPC's unit;
    /// checkRange looks for it on in-range characters.
    /// </summary>
    private string oppositeTag;

    private bool wasPulled;

    /// <summary>
    /// Radius around the owner for the leash spot, and also the distance under which the owner
    /// counts as already reached.
    /// </summary>
    private const float ownerLeashDistance = 1.5f;

    /// <summary>
    /// Fallback sectors every 45 degrees, used with a 15 degree half width when an area gives no
    /// angles.
    /// </summary>
    private static readonly float[] defaultAllowedAnglesInDeg = new float[] { 0, 45, 90, 135, 180, 225, 270, 315 };

    /// <summary>
    /// Live count of registered children per group name; entries are decremented but never removed,
    /// and they persist until initialize or deinitialize clears them.
    /// </summary>
    private Dictionary<string, int> countedChildren = new Dictionary<string, int>();
    public delegate void OnChildDeactivated(GameObject child, string groupName);

	public void addCountedChild(ObjectController child, string groupName)
	{
		//object destroyed/deactivated: adding event to check when groups becomes zero
		if (countedChildren.ContainsKey(groupName))
			countedChildren[groupName]++;
		else
			countedChildren.Add(groupName, 1);

		string myName = groupName;

		ObjectController.OnEvent del = null;
		// The handler unsubscribes itself after one decrement, so the same child deactivating
		// again later does not lower the count twice; if the dictionary was cleared meanwhile, the
		// missing key makes it a no-op.
		del = () =>     //it HAS to be on deactivate because on destroy causes unity crashes
		{
			if (countedChildren.ContainsKey(myName))
				countedChildren[myName]--;
			child.onObjectDeactivatedEvent -= del;
		};
		child.onObjectDeactivatedEvent += del;
	}

	/// <summary>
	/// Compares the group's current count with value; an unknown group is added with count zero, so
	/// value 1 for a never-registered group answers isBelow.
	/// </summary>
	[LogicEngineMethod(null, "isBelow", "isAbove", "isEqual")]
    public void checkChildrenNumber(string groupName, int value, LEBCallMethod.MessageCallback callback)
    {
        if (!countedChildren.ContainsKey(groupName))
            countedChildren.Add(groupName, 0);

        if (countedChildren[groupName] < value)
            callback("isBelow", null);
        else if (countedChildren[groupName] > value)
            callback("isAbove", null);
        else
            callback("isEqual", null);
    }

    /// <summary>
    /// Check if the npc has a controller connected.
    /// It may happen that the object has been removed from the scene momentarily
    /// </summary>
    /// <returns></returns>
    private bool hasController()
    {
        if (!hasConnectedNpcController)
            Debug.LogError("Npc controller is not present at the moment of this request");
        return hasConnectedNpcController;
    }

    /// <summary>
    /// Returns the stored controller even when none is connected, only logging an error, so after
    /// deinitialize callers get null.
    /// </summary>
    public NPCController myNpcController
    {
        get
        {
			{
				if (!hasConnectedNpcController)
					Debug.LogError("Npc controller is not present at the moment of this request");
				return _npcController;
			}
		}
    }

    public bool hasCharBeenPulled()
    {
        return hasBeenPulled;
    }
    /// <summary>
    /// Call to link a npc controller to this scripts
    /// </summary>
    /// <param name="npcContr"></param>
    public void initialize(NPCController npcContr)
    {
        _npcController = npcContr;
        hasConnectedNpcController = true;
        wasPulled = false;
        hasBeenPulled = false;
        setPositionFromLocalizedArea = null;
        suddenTargetLocationReady = null;
        countedChildren.Clear();
        currentLocalizedArea = null;
        currentDynamicLocalizedArea = null;
        suddenWaitTimeElapsed = null;
        pointedTarget = null;
        aggroList.Clear();
        instantHealthChecks.Clear();
        targetWaitSet = false;
        targetingLogicWait = 0;
        aggroTargetHeat = myNpcController.s_aggroHeat.asInt;
        aggroResetTime = 0f;
        lastAreaCheckTime = 0f;
        lastAreaSetTime = 0f;
        oppositeTag = DamageDealer.friendOrFoeTagTranslator(myNpcController.connector.gameUnit, "OPPOSITE")[0];
    }

	/// <summary>
	/// Undoes initialize, giving back the heat this NPC added to its current target so that
	/// target's counter does not stay raised.
	/// </summary>
	public void deinitialize()
	{
		_npcController = null;
		hasConnectedNpcController = false;
		wasPulled = false;
		hasBeenPulled = false;
		setPositionFromLocalizedArea = null;
		suddenTargetLocationReady = null;
		countedChildren.Clear();
		currentLocalizedArea = null;
		currentDynamicLocalizedArea = null;
		suddenWaitTimeElapsed = null;
		if (pointedTarget != null)
			pointedTarget.currentAggroHeat -= aggroTargetHeat;
		pointedTarget = null;
		aggroList.Clear();
		instantHealthChecks.Clear();
		targetWaitSet = false;
		targetingLogicWait = 0;
		aggroTargetHeat = 0;
		aggroResetTime = 0f;
		lastAreaCheckTime = 0f;
		lastAreaSetTime = 0f;
		oppositeTag = null;
	}

    public void updateTargeting()
    {
        if (!hasConnectedNpcController)
            return;

        // During a dialog pause, or while this NPC allows dialog, nothing counts down, including
        // waits and the aggro timer.
        if (GamePlayManager.dialogPauseActive || myNpcController.s_dialogAllowed.asBool)
        {
			return;
        }

        // The elapsed callback fires on the first call where the wait is no longer positive and is
        // then cleared, so it fires once per setTargetingWait.
        if (targetingLogicWait > 0)
            targetingLogicWait -= EvilTimer.gameplayTimer.deltaTime;
        else if (suddenWaitTimeElapsed != null)
        {
            suddenWaitTimeElapsed();
            suddenWaitTimeElapsed = null;
        }

        // An NPC that is not visible during an aggro period is reset at once instead of waiting
        // for the timer; outside one it just skips the rest.
        if (!myNpcController.objectController.isVisible)
        {
            if (aggroResetTime > 0) //off-screen reset
            {
                aggroResetTime = 0;
                resetCurrentLogic();
                aggroList.Clear();
                hasBeenPulled = false;
            }
            return;
        }

        // During an aggro period the timer counts down and reaching zero resets the logic; outside
        // one the aggro list is emptied on every call.
        if (aggroResetTime > 0)
        {
            aggroResetTime -= EvilTimer.gameplayTimer.deltaTime;
            if (aggroResetTime <= 0f) //reset npc
            {
                resetCurrentLogic();
                aggroList.Clear();
                hasBeenPulled = false;
                return;
            }
        }
        else aggroList.Clear(); //don't keep managing or adding to aggro list

        // Thresholds now crossed answer isBelow once and are removed after the loop, because a
        // dictionary can't be changed while it is enumerated.
        List<float> passed = null;
        foreach(var item in instantHealthChecks)
        {
            if (checkHealthValBelowValue(item.Key))
            {
                item.Value("isBelow", null);
                if (passed == null)
                    passed = new List<float>();
                passed.Add(item.Key);
            }
            //!!!! the else is handled at the active immediate
        }
        if (passed != null)
            foreach (float key in passed)
                instantHealthChecks.Remove(key);

        // A positive stopTime halts targeting, but only after the health checks above have run.
        if (myNpcController.stopTime > 0f)
            return;

        // A dead target drops the whole current logic rather than keeping it as the target.
        if(pointedTarget != null && pointedTarget.isDead())
		{
			resetCurrentLogic();
			return;
		}

        // Range and area checks run at most every areaCheckInterval, e.g. after a check at time
        // 10.0 the next one runs only after 10.25.
        if (EvilTimer.gameplayTimer.time > lastAreaCheckTime + areaCheckInterval)
        {
            lastAreaCheckTime = EvilTimer.gameplayTimer.time;

            bool doNormalRoutine = true;

            // With a hostile character in range, activateNpc returns true only when it starts a
            // new aggro period; that pull replaces the positioning step for this check.
            if (checkRange())
            {
                doNormalRoutine = !activateNpc();
            }

            if (doNormalRoutine)
            {
                bool target = false;

                // While a spot is pending, re-check the dynamic area, allowing a fresh random spot
                // only every areaSetInterval seconds.
                if (setPositionFromLocalizedArea != null && currentDynamicLocalizedArea != null)
                {
                    bool setNewTargetOffset = false;

                    if (EvilTimer.gameplayTimer.time > lastAreaSetTime + areaSetInterval)
                    {
                        lastAreaSetTime = EvilTimer.gameplayTimer.time;
                        setNewTargetOffset = true;
                    }

                    target = setPositionFromLocalizedArea(currentDynamicLocalizedArea, setNewTargetOffset);
                }

                // Once the NPC stands in the area, the ready handler set by
                // selectLocalizedAreaSpot resumes the logic graph.
                if (target && suddenTargetLocationReady != null)
                {
                    suddenTargetLocationReady();
                }
            }
        }
    }

    /// <summary>
    /// Aggro that one character has built up with this NPC.
    /// </summary>
    public class AggroTarget
    {
        public CharacterController characterController;
        public float aggroAmount;
    }

    public List<CharacterController> inRangeCameraCharacters = new List<CharacterController>();
    public List<AggroTarget> aggroList = new List<AggroTarget>();
    /// <summary>
    /// Heat this NPC adds to the character it points at; replaced by the controller's aggro heat on
    /// initialize.
    /// </summary>
    public int aggroTargetHeat = 1;

    /// <summary>
    /// Seconds left in the current aggro period; zero or less means no period is running and the
    /// next activation is a pull.
    /// </summary>
    public float aggroResetTime = 10f;

    /// <summary>
    /// Hits from self, from the NPC's owner, from a dealer without a prefab or from an invulnerable
    /// dealer add nothing; otherwise damage times aggroModifier is added, e.g. 20 damage with
    /// modifier 1.5 adds 30.
    /// </summary>
    public void receiveHit(int damage, CharacterController trueDealer)
    {
        //the npc has been hit
        if (trueDealer != null && hasConnectedNpcController && trueDealer != myNpcController && trueDealer != myNpcController.characterPrefab.myOwner &&
            trueDealer.characterPrefab != null && !trueDealer.characterPrefab.invulnerable)
        {
            //aggro added by a hit is never negative
            addAggro(Mathf.Max(0, damage * trueDealer.aggroModifier), trueDealer);
        }
    }

    /// <summary>
    /// Starts or extends an aggro period and runs one targeting pass straight away.
    /// </summary>
    public void wakeUpNpc()
    {
        activateNpc();
        updateTargeting();
    }

    /// <summary>
    /// Activates the NPC even for a null dealer, then adds to that dealer's entry or creates one,
    /// and re-sorts the list.
    /// </summary>
    public void addAggro(float aggroValue, CharacterController trueDealer)
    {
        activateNpc();

        if (trueDealer == null)
            return;

        AggroTarget aggroTarget = null;
        foreach (AggroTarget item in aggroList)
        {
            if (item.characterController == trueDealer)
            {
                aggroTarget = item;
                break;
            }
        }

        if (aggroTarget != null)
        {
            aggroTarget.aggroAmount += aggroValue;
        }
        else
        {
            aggroList.Add(new AggroTarget() { characterController = trueDealer, aggroAmount = aggroValue });
        }

        // The swapped lambda parameters sort in descending order, e.g. amounts 5, 30, 12 become
        // 30, 12, 5.
        aggroList.Sort((y, x) => x.aggroAmount.CompareTo(y.aggroAmount));
    }

    /// <summary>
    /// Returns true only when no aggro period was running; in that case the logic is reset and the
    /// NPC marked as pulled. With a connector the timer is restarted either way, so repeated hits
    /// keep the period alive.
    /// </summary>
    private bool activateNpc()
    {
        if (!hasController()) return false;

        bool result = false;

        if (aggroResetTime <= 0f)
        {
            resetCurrentLogic();
            hasBeenPulled = true;
            result = true;
        }

        if (myNpcController.connector != null)
        {
            aggroResetTime = myNpcController.s_aggroResetTime.asFloat;
        }

        return result;
    }

    /// <summary>
    /// True if any non-null character in inRangeCameraCharacters carries the opposite tag.
    /// </summary>
    public bool checkRange()
    {
        foreach (CharacterController character in inRangeCameraCharacters)
        {
            if (character != null && character.connector.gameUnit.isTagged(oppositeTag))
                return true;
        }

        return false;
    }

    [LogicEngineMethod(null, "Done")]
    public void clearTargetingSuddenAction(LEBCallMethod.MessageCallback callback)
    {
        suddenTargetLocationReady = null;

        // Cancels only the pending ready answer; setPositionFromLocalizedArea stays set, so area
        // checks in updateTargeting continue.
        callback("Done", null);
    }

    /// <summary>
    /// Tries up to three criteria in order and stops at the first that finds a target. On success
    /// it moves the target marker and shifts heat to the new target; on failure it clears the
    /// target, both positioning delegates and the current NPC action.
    /// </summary>
    [LogicEngineMethod(null, "Found", "NotFound")]
    public void setTargetCharacter([LEStringOptions("MostAggro", "LastTarget", "LessHeat", "MostWounded", "Closest")] string criterium1,
        [LEStringOptions("MostAggro", "LastTarget", "LessHeat", "MostWounded", "Closest")] string criterium2,
        [LEStringOptions("MostAggro", "LastTarget", "LessHeat", "MostWounded", "Closest")] string criterium3,
        bool targetByItem, string targetByallowedTag, bool ignoreSelf, bool targetStunnedChars, LEBCallMethod.MessageCallback callback)
    {
        CharacterController target = null;

        if (searchTargetByCriterium(criterium1, targetByItem, targetByallowedTag, ignoreSelf, targetStunnedChars, ref target)
            || searchTargetByCriterium(criterium2, targetByItem, targetByallowedTag, ignoreSelf, targetStunnedChars, ref target)
            || searchTargetByCriterium(criterium3, targetByItem, targetByallowedTag, ignoreSelf, targetStunnedChars, ref target))
        {
            setTarget(target.connector.gameUnit);
            // Heat moves only on a real switch, so re-selecting the same target does not count it
            // twice.
            if (pointedTarget != target)
            {
                if (pointedTarget != null)
                    pointedTarget.currentAggroHeat -= aggroTargetHeat;
                pointedTarget = target;
                pointedTarget.currentAggroHeat += aggroTargetHeat;
            }
            callback("Found", null);
        }
        else
        {
            _clearTarget();
            suddenTargetLocationReady = null;
            setPositionFromLocalizedArea = null;
            myNpcController.resetCurrentNpcAction();
            callback("NotFound", null);
        }
    }

    /// <summary>
    /// Writes into targetCharController only when returning true; a null, empty or unknown
    /// criterium returns false.
    /// </summary>
    private bool searchTargetByCriterium(string criterium, bool targetByItem, string targetByallowedTag, bool ignoreSelf, bool targetStunnedChars, ref CharacterController targetCharController)
    {
        if (StringExt.IsNullOrEmpty(criterium))
			return false;

        bool result = false;
        switch (criterium)
        {
            // Since the list is sorted highest first, the first allowed entry sets max, and later
            // entries with the same amount win only with lower heat.
            case "MostAggro":
                if (aggroList.Count != 0) //we already removed self, no need to check
                {
                    float max = -1;
                    for (int i = aggroList.Count, j = 0; j < i; j++)
                    {
                        CharacterController character = aggroList[j].characterController;
                        if (ignoreSelf && character == myNpcController) //self
                        {
                            continue;
                        }
                        else if (character == null || character.isDead())
                        {
                            // Removing at j and stepping both i and j back makes the loop look
                            // next at the entry that slid into slot j.
                            aggroList.RemoveAt(j);
                            i--;
                            j--;
                        }
                        else if (aggroList[j].aggroAmount >= max
							&& checkIfTargetIsAllowed(character, targetByItem, targetByallowedTag, targetStunnedChars))
                        {
                            if (!result || character.currentAggroHeat < targetCharController.currentAggroHeat)
                            {
                                max = aggroList[j].aggroAmount;
                                targetCharController = character;
                                result = true;
                            }
                        }
                    }
                }
                break;
            // Keeps the current target if it still passes the target checks.
            case "LastTarget":
                if (ignoreSelf && pointedTarget == myNpcController)
                {
                    break;
                }

                if (pointedTarget != null && checkIfTargetIsAllowed(pointedTarget, targetByItem, targetByallowedTag, targetStunnedChars))
                {
                    targetCharController = pointedTarget;
                    result = true;
                }
                break;
            // Picks the allowed on-camera character with the lowest heat; on a tie the first one
            // found stays.
            case "LessHeat":
                for (int i = 0; i < CameraController.inCameraCharactersCount; i++)
                {
                    CharacterController character = CameraController.inCameraCharacters[i];
					if (ignoreSelf && character == myNpcController) //self
						continue;

					if (checkIfTargetIsAllowed(character, targetByItem, targetByallowedTag, targetStunnedChars))
                    {
                        if (!result || character.currentAggroHeat < targetCharController.currentAggroHeat)
                        {
                            targetCharController = character;
                            result = true;
                        }
                    }
                }
                break;

            // Picks the allowed character missing the most health points; a character missing none
            // is never picked, so the criterium fails when everyone is unhurt.
            case "MostWounded":
                for (int i = 0; i < CameraController.inCameraCharactersCount; i++)
                {
                    CharacterController character = CameraController.inCameraCharacters[i];
                    if (ignoreSelf && character == myNpcController) //self
                        continue;

                    if (checkIfTargetIsAllowed(character, targetByItem, targetByallowedTag, targetStunnedChars))
                    {
						//searching for max missing health (potential higher relative damage)
						int value = character.missingHealthPoints;

                        if ((!result && value != 0) || (result && value > targetCharController.missingHealthPoints))
                        {
                            targetCharController = character;
                            result = true;
                        }
                    }
                }
                break;
            // Squared distances keep the same order as real distances without needing a square
            // root.
            case "Closest":
                float minimumDist = 0f;
                for (int i = 0; i < CameraController.inCameraCharactersCount; i++)
                {
                    CharacterController character = CameraController.inCameraCharacters[i];
					if (ignoreSelf && character == myNpcController) //self
						continue;

					float dist = (character.myTransform.position - transform.position).sqrMagnitude;

                    if (checkIfTargetIsAllowed(character, targetByItem, targetByallowedTag, targetStunnedChars))
                    {
                        if (!result || dist < minimumDist)
                        {
                            targetCharController = character;
                            result = true;
                            minimumDist = dist;
                        }
                    }
                }
                break;
            default:
                break;
        }
        return result;
    }

    /// <summary>
    /// Dead or invulnerable characters fail first. With targetByItem the current combat item action
    /// decides, and having none fails. Otherwise the character must carry the first tag translated
    /// from targetByallowedTag, and a stunned one passes only with targetStunnedChars.
    /// </summary>
    private bool checkIfTargetIsAllowed(CharacterController character, bool targetByItem, string targetByallowedTag, bool targetStunnedChars)
    {
		//never setting invulnerable chars (like props) to avoid pet bug
		if (character.isDead() || character.characterPrefab.invulnerable)
		    return false;
		    
        if (targetByItem)
        {
            if (!hasController())
            {
                Debug.LogError("Missing Controller");
                return false;
            }

            CharacterController.Action action = myNpcController.getCombatItemActionHandler();
            if (action != null)
            {
                return action.isTargetAllowed(character);
            }

            return false;
        }

		//area of effect targeting tags (that's why only useioac = true)
        string myTargetTag = DamageDealer.friendOrFoeTagTranslator(myNpcController.connector.gameUnit, targetByallowedTag)[0];

        if (character.connector.gameUnit.isTagged(myTargetTag))
        {
            if (!targetStunnedChars && character.isStunned())
				return false;

			return true;
        }

        return false;
    }

    /// <summary>
    /// Reports any change in pull state since the previous call: FirstPull or FirstLeash when it
    /// changed, AlreadyPulled or AlreadyLeashing when it did not. The current state is then stored.
    /// </summary>
    [LogicEngineMethod(null, "FirstPull", "AlreadyPulled", "FirstLeash", "AlreadyLeashing")]
    public void npcStatusCheck(LEBCallMethod.MessageCallback callback)
    {
        if (hasBeenPulled)
        {
            if (wasPulled)
                callback("AlreadyPulled", null);
            else
                callback("FirstPull", null);
        }
        else
        {
            if (wasPulled)
                callback("FirstLeash", null);
            else
                callback("AlreadyLeashing", null);
        }

        wasPulled = hasBeenPulled;
    }

    /// <summary>
    /// Takes the area from the combat item, else from a named standard area, else builds one from
    /// the distances and the comma-separated angles. In place it answers ready; otherwise it
    /// answers targeting, and updateTargeting keeps checking until the stored handler answers
    /// ready.
    /// </summary>
    [LogicEngineMethod(null, "ready", "targeting")]
    public void selectLocalizedAreaSpot(bool targetByItem,
        [LEStringOptions("Melee", "Ranged", "Ranged360", "Caster", "CasterClose", "Sniper", "Escaper", "Planted", "BossMelee")]
        string standardArea,
        float minDist, float maxDist, string csvAngles, float angleHalfSize, LEBCallMethod.MessageCallback callback)
    {
        if (targetByItem && myNpcController.getCombatItemActionHandler() != null)
        {
            currentLocalizedArea = myNpcController.getCombatItemActionHandler().getUsageLocalizedArea();
        }
        else if (!standardArea.IsNullOrEmpty())
        {
            currentLocalizedArea = new LocalizedArea(standardArea);
        }
        else
        {
            float[] convertedAngles;
            if (!csvAngles.IsNullOrEmpty())
            {
                // Angles are parsed with the invariant culture, e.g. "0,90,180" gives three
                // sectors; an entry that is not a number makes float.Parse throw.
                string[] splitAngles = csvAngles.Split(',');
                convertedAngles = new float[splitAngles.Length];
                for (int i = 0; i < splitAngles.Length; i++)
                    convertedAngles[i] = float.Parse(splitAngles[i], CultureInfo.InvariantCulture);
            }
            else
                convertedAngles = null;

            currentLocalizedArea = new LocalizedArea()
            {
                minDistanceFromTarget = minDist,
                maxDistanceFromTarget = maxDist,
                allowedAnglesInDeg = convertedAngles,
                angleHalfSizeInDeg = angleHalfSize
            };
        }

        // Starts as the same object as the behaviour area; checkPositionInLocalizedArea later
        // replaces it with a new instance instead of editing this one.
        currentDynamicLocalizedArea = currentLocalizedArea;

        setPositionFromLocalizedArea = null;
        suddenTargetLocationReady = null;
        if (!checkPositionInLocalizedArea(currentDynamicLocalizedArea, true))
        {
            setPositionFromLocalizedArea = checkPositionInLocalizedArea;

            // Clears both delegates before resetting the NPC action and the logic graph, so the
            // handler runs only once.
            suddenTargetLocationReady = () =>
            {
                suddenTargetLocationReady = null;
                setPositionFromLocalizedArea = null;
                myNpcController.resetCurrentNpcAction();
                myNpcController.connector.logicGraph.reset(false);

                callback("ready", null);
            };
            callback("targeting", null);
        }
        else
            callback("ready", null);
    }

    [LogicEngineMethod(null, "close", "far")]
    public void checkLeashDistance(LEBCallMethod.MessageCallback callback)
    {
        if (!hasController()) return;

        // The fixed one-unit threshold is not scaled by size, unlike in checkRangeFromTarget.
        if (Vector3.Distance(myNpcController.myTransform.position, myNpcController.leashPosition) < 1f)
        {
            callback("close", null);
        }
        else
        {
            callback("far", null);
        }
    }

    /// <summary>
    /// With an owner that is alive and farther than ownerLeashDistance, leashes to a random point
    /// around the owner; with a dead or already reached owner, leashes in place; with no owner the
    /// existing leashPosition is kept.
    /// </summary>
    [LogicEngineMethod(null, "completed")]
    public void selectLeashSpot(LEBCallMethod.MessageCallback callback)
    {
        if (!hasController()) return;

        CharacterController owner = myNpcController.characterPrefab.myOwner;
        if (myNpcController.characterPrefab.myOwner != null)
        {
            bool isOwnerInvalid = owner.isDead() ||
                (transform.position - owner.myTransform.position).sqrMagnitude <= ownerLeashDistance * ownerLeashDistance;

            //leashing
            if (isOwnerInvalid)
            {
                myNpcController.leashPosition = transform.position;
            }
            else
            {
                Vector2 direction = UnityEngine.Random.insideUnitCircle;
                // insideUnitCircle can return points short of the rim, so the spot lands within
                // 1.5 units of the owner, not exactly at that distance.
                myNpcController.leashPosition = owner.myTransform.position + ownerLeashDistance * new Vector3(direction.x, 0, direction.y);
            }
        }

        // Set the marker used to keep track of the target.
        myNpcController.target.setTarget(myNpcController.leashPosition, true);

        callback("completed", null);
    }

    

    /// <summary>
    /// Seconds left on the logic wait; updateTargeting counts it down and it may end slightly
    /// negative.
    /// </summary>
    private float targetingLogicWait;
    /// <summary>
    /// Once set, checkPositionInLocalizedArea no longer exits early for an NPC already in place and
    /// goes on to the offset step.
    /// </summary>
    private bool targetWaitSet;

    /// <summary>
    /// Pending thresholds keyed by fraction of max health; adding the same threshold twice throws
    /// from Dictionary.Add.
    /// </summary>
    private Dictionary<float, LEBCallMethod.MessageCallback> instantHealthChecks = new Dictionary<float, LEBCallMethod.MessageCallback>();

    [LogicEngineMethod(null, "isBelow")]
    public void setInstantHealthValueCheck(float value01, LEBCallMethod.MessageCallback callback)
    {
        instantHealthChecks.Add(value01, callback);
    }

    [LogicEngineMethod(null, "isBelow", "isAbove")]
    public void checkHealthValue(float value01, LEBCallMethod.MessageCallback callback)
    {
        if (checkHealthValBelowValue(value01))
            callback("isBelow", null);
        else
            callback("isAbove", null);
    }

    /// <summary>
    /// Without a controller this reports below, so pending checks fire. E.g. 30 of 120 health gives
    /// 0.25, which is below a 0.3 threshold.
    /// </summary>
    private bool checkHealthValBelowValue(float value01)
    {
        if (!hasController()) return true;

        return ((float)myNpcController.healthPoints / (float)myNpcController.maxHealthPoints) < value01;
    }

    /// <summary>
    /// Scales value by the NPC's size and compares squared distances, e.g. value 2 with size 1.5
    /// gives 3, so isBelow holds within 3 units (9 squared). With no controller or no target no
    /// answer is sent.
    /// </summary>
    [LogicEngineMethod(null, "isBelow", "isAbove")]
    public void checkRangeFromTarget(float value, LEBCallMethod.MessageCallback callback)
    {
        if (!hasController()) return;

        if (pointedTarget == null)
        {
			Debug.LogError("Unable to find current target, check Logic Flow !!!");
            return;
        }

        value *= myNpcController.characterPrefab.sizeMultiplier;
        float distance = (myNpcController.myTransform.position - pointedTarget.myTransform.position).sqrMagnitude;
        if (distance <= value * value)
            callback("isBelow", null);
        else
            callback("isAbove", null);
    }

    /// <summary>
    /// A randomFactor r scales the wait by a factor between 1-r and 1+r, e.g. 2 seconds with 0.25
    /// gives 1.5 to 2.5. sumWait adds to any wait still running. onComplete answers now;
    /// OnTimeElapsed comes later from updateTargeting, and a newer call replaces the pending one.
    /// </summary>
    [LogicEngineMethod(null, "onComplete", "OnTimeElapsed")]
    public void setTargetingWait(float waitTime, bool sumWait, float randomFactor, LEBCallMethod.MessageCallback callback)
    {
        if (randomFactor != 0)
            waitTime *= 1f + UnityEngine.Random.Range(-randomFactor, randomFactor);

        if (sumWait)
            targetingLogicWait += waitTime;
        else
            targetingLogicWait = waitTime;

        suddenWaitTimeElapsed = () => { callback("OnTimeElapsed", null); };
        targetWaitSet = true;

        callback("onComplete", null);
    }

    /// <summary>
    /// Answers Ready as soon as the wait is no longer positive, whether or not OnTimeElapsed has
    /// fired yet.
    /// </summary>
    [LogicEngineMethod(null, "Ready", "StillWaiting")]
    public void checkTargetingWait(LEBCallMethod.MessageCallback callback)
    {
        if (targetingLogicWait > 0)
            callback("StillWaiting", null);
        else
            callback("Ready", null);
    }

    [LogicEngineMethod(null, "propagate")]
    public void clearTarget(LEBCallMethod.MessageCallback callback)
    {
        _clearTarget();
        callback("propagate", null);
    }

    /// <summary>
    /// Clears the target and points the marker at a random spot within one unit of the NPC;
    /// targetIsLost is passed to both setTarget calls.
    /// </summary>
    [LogicEngineMethod(null, "propagate")]
    public void setTargetRandomDirection(bool targetIsLost, LEBCallMethod.MessageCallback callback)
    {
        if (!hasController()) return;

        _clearTarget(targetIsLost);

        Vector2 randomDirection = UnityEngine.Random.insideUnitCircle;
        if (myNpcController.target != null)
            myNpcController.target.setTarget(transform.position + new Vector3(randomDirection.x, 0, randomDirection.y), targetIsLost);

        callback("propagate", null);
    }

    /// <summary>
    /// Gives this NPC's heat back to the old target and points the marker at the NPC's own
    /// position.
    /// </summary>
    public void _clearTarget(bool clearTargetTransform = true)
    {
        if (!hasController()) return;

        if (pointedTarget != null)
            pointedTarget.currentAggroHeat -= aggroTargetHeat;
        pointedTarget = null;

        if (myNpcController.target != null)
            myNpcController.target.setTarget(transform.position, clearTargetTransform);
    }

    /// <summary>
    /// Only moves the marker; pointedTarget and heat are left to the caller.
    /// </summary>
    public void setTarget(GameUnit gameUnit)
    {
        myNpcController.target.setTarget(gameUnit);
    }

    /// <summary>
    /// Tests, on the flat XZ plane, whether the NPC is in the band between min and max distance
    /// from the target, both widened by the NPC's size, and inside an allowed angle sector. With
    /// setNewTargetOffset it also draws a random distance and bearing inside the area and sends
    /// them as the new target offset. Unless it exits early it stores a copy of the area with
    /// resolved angles as the dynamic area.
    /// </summary>
    private bool checkPositionInLocalizedArea(LocalizedArea area, bool setNewTargetOffset)
    {
        if (!hasController())
            return false;

        bool inRange = true;
        Vector3 setOffsetInDirection = Vector3.zero;

        Vector3 targetPosition = myNpcController.target.getTarget(); //position
        Vector3 myPosition = myNpcController.myTransform.position;

        Vector3 flatTarget = new Vector3(targetPosition.x, 0, targetPosition.z);
        Vector3 flatMyPosition = new Vector3(myPosition.x, 0, myPosition.z);

        //if the target position is out of borders, reset it to a border spot
        Vector3 dirTargetMe = -(flatMyPosition - flatTarget);

        float mySize = myNpcController.characterPrefab.sizeMultiplier;

        // E.g. size 2 with min 1 and max 4 gives a band from 2 to 6 units.
        float flatMinDistance = area.minDistanceFromTarget + (mySize * 0.5f); //kept here for consistency
        float flatDist = area.maxDistanceFromTarget + (mySize); //can't use the same hitbox height

        float distance = dirTargetMe.magnitude;
        if (distance < flatMinDistance || distance > flatDist)
        {
            if (!setNewTargetOffset)
                return false;

            inRange = false;

            // Outside the band, a new distance is drawn from the interval IntervalReductor1D
            // returns for it.
            Vector2 distanceBorder = UtilityMethods.IntervalReductor1D(flatMinDistance, flatDist);
            distance = UnityEngine.Random.Range(distanceBorder.x, distanceBorder.y);
        }

        //Calculating border angle
        float angleOnY = Vector3.Angle(Vector3.forward, dirTargetMe);
        //checking if the player is in one of the two SE, SW sectors
        if (dirTargetMe.x < 0)
            angleOnY = 360 - angleOnY;

        //default
        bool angleMatches = false;
        float angleFound = angleOnY;
        //checking if angles are available and if the possible target position matches
        float angleHalfSize = area.angleHalfSizeInDeg;
        float[] allowedAngles = area.allowedAnglesInDeg;

        // An area without angles falls back to the eight default sectors with a 15 degree half
        // width.
        if (allowedAngles == null)
        {
            allowedAngles = defaultAllowedAnglesInDeg;
            angleHalfSize = 15;
        }

        if (allowedAngles != null)
        {
            //managing the out of angle range position
            float minDifference = 360;
            float finalMin = 0;
            float finalMax = 360;

            for (int i = 0; i < allowedAngles.Length; i++)
            {
                // A zero half width is widened to 10 degrees, so no sector is a single angle.
                if (angleHalfSize == 0)
                    angleHalfSize = 10;

                float anglePlusMinus1 = allowedAngles[i] - angleHalfSize;
                float anglePlusMinus2 = allowedAngles[i] + angleHalfSize;

                // The angle shifted by 360 either way lets sectors crossing zero match, e.g.
                // sector 0 with half width 15 spans -15 to 15 and accepts bearing 350 as -10.
                if ((angleOnY >= anglePlusMinus1 && angleOnY <= anglePlusMinus2)
                    || (angleOnY - 360 >= anglePlusMinus1 && angleOnY - 360 <= anglePlusMinus2)
                    || (angleOnY + 360 >= anglePlusMinus1 && angleOnY + 360 <= anglePlusMinus2))
                {
                    // Already placed with no logic wait set: report in range without touching the
                    // offset or the dynamic area.
                    if (inRange && !targetWaitSet)
                        return true; //early exit
                    else //else needs to continue to calculate the following lines
                        angleMatches = true;
                }


                if (!setNewTargetOffset)
                    continue;

                //management of the insertion in an allowed angle range, choose the closest one
                float difference = Mathf.Abs(anglePlusMinus1 - angleOnY);
                float difference2 = Mathf.Abs(anglePlusMinus2 - angleOnY);
                if (difference < minDifference || difference2 < minDifference)
                {
                    minDifference = Mathf.Min(difference, difference2);
                    finalMin = anglePlusMinus1;
                    finalMax = anglePlusMinus2;
                }
            }

            // A new bearing is drawn inside the chosen sector only when setNewTargetOffset allowed
            // the edge comparison.
            if (minDifference != 360) //an angle has been found
            {
                Vector2 angleBorder = UtilityMethods.IntervalReductor1D(finalMin, finalMax);

                angleFound = UnityEngine.Random.Range(angleBorder.x, angleBorder.y);
            }
        }

        //saving recalculated area in the dynamic area to avoid affecting the behaviour ones
        currentDynamicLocalizedArea = new LocalizedArea()
        {
            minDistanceFromTarget = currentLocalizedArea.minDistanceFromTarget,
            maxDistanceFromTarget = currentLocalizedArea.maxDistanceFromTarget,
            allowedAnglesInDeg = allowedAngles,
            angleHalfSizeInDeg = angleHalfSize
        };

        //if the target-me angle is not in any allowed sector, the npc is not in range and a new target angle offset is set
        if (!angleMatches)
            inRange = false;

        // The sent vector is the bearing direction scaled by distance and negated, e.g. bearing 90
        // at distance 3 gives (-3,0,0).
        if (setNewTargetOffset)
        {
            setOffsetInDirection = Quaternion.Euler(0f, angleFound, 0f) * Vector3.forward;
            setOffsetInDirection *= distance;

            //setting a new target offset
            myNpcController.target.setTargetDirection(new Vector3(-setOffsetInDirection.x, 0f, -setOffsetInDirection.z));
        }

        return inRange;
    }

    /// <summary>
    /// Only for prefabs that use targeting: clears the target and both pending positioning
    /// delegates.
    /// </summary>
    public void onResetLogic()
    {
        if (!hasController()) return;

        if (!myNpcController.characterPrefab.usesTargeting) return;

        _clearTarget();
        suddenTargetLocationReady = null;
        setPositionFromLocalizedArea = null;
    }

    /// <summary>
    /// After onResetLogic, and unless the prefab keeps its state on state changes, resets the NPC
    /// action and, when a logic graph exists, resets it and starts the engine at AggroReset.
    /// </summary>
    private void resetCurrentLogic()
    {
        if (!hasController()) return;

        if (!myNpcController.characterPrefab.usesTargeting) return;

        onResetLogic();

        if (myNpcController.characterPrefab.dontResetOnStateChange)
            return;

        myNpcController.resetCurrentNpcAction();
        GameUnitConnector conn = myNpcController.connector;
        if (conn.logicGraph != null)
        {
            conn.logicGraph.reset(false);
            conn.startEngine("AggroReset");
        }
    }	
	
	/// <summary>
	/// Drops a pending wait callback so it does not fire after the component is enabled again.
	/// </summary>
	private void OnDisable()
	{
		suddenWaitTimeElapsed = null;		
	}		
}
