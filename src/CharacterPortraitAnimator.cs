/*
 * Drives the animation of a character model shown in a portrait: a body pose through Animator
 * bools and triggers, and a face through two AnimationUvSlider components set by hand.
 * setExpression picks the body pose and the starting face frame and records whether the character
 * is talking. Update then swaps the face between two frames at a randomised interval while
 * talking, using the expression that setExpression stored. Start removes any NPCController from
 * the object and, unless the portrait belongs to a paused GUI, registers the Animator with
 * GamePlayManager; OnDestroy unregisters it.
 */
using UnityEngine;

#pragma warning disable 0618

public class CharacterPortraitAnimator : MonoBehaviour
{
    /// <summary>
    /// Body poses; setBodyAnimation maps each one to at most one of the four Talking* Animator
    /// bools.
    /// </summary>
    private enum BodyExpression
    {
        Idle,
        Talking,
        Scared,
        Sad,
        Angry
    }

    /// <summary>
    /// Each mood comes as a silent and a talking variant, except that the neutral pair is
    /// IdleSilent and Talking; the talking variants are the only ones Update animates.
    /// </summary>
    public enum CharacterExpression
    {
        IdleSilent,
        Talking,
        ScaredSilent,
        ScaredTalking,
        SadSilent,
        SadTalking,
        AngrySilent,
        AngryTalking
    }
    /// <summary>
    /// Stored so that Update can choose the alternate face frames for the same expression later on.
    /// </summary>
    private CharacterExpression currentExpression;
    private Animator _anim
        ;
    private AnimationUvSlider head16, head4Npc;

    private CharacterPreset preset;
    public bool isAnimatedPausedGui;
    /// <summary>
    /// True only for the talking variants; while false, Update leaves the face frame alone.
    /// </summary>
    private bool talking;
    /// <summary>
    /// Gameplay-timer time of the last face frame swap, used by Update to time the next one.
    /// </summary>
    private float lastFaceChange;
    /// <summary>
    /// Either 0 or 1: 0 means the rest frame is shown and the next swap goes to the alternate
    /// frame, 1 means the reverse.
    /// </summary>
    private int faceAnimCounter;

    /// <summary>
    /// Looks up the Animator once and caches it, so the first call may come before Awake or Start.
    /// </summary>
    private Animator anim
    {
        get
        {
            if (_anim != null) return _anim;
            _anim = gameObject.GetComponent<Animator>();
            return _anim;
        }
    }

    /// <summary>
    /// Finds the face sliders through a local CharacterPreset lookup; the preset field itself is
    /// filled in Start.
    /// </summary>
    private void Awake()
    {
        CharacterPreset preset = GetComponent<CharacterPreset>();
        if(preset.headNpc != null)
        {
            head4Npc = preset.headNpc.GetComponent<AnimationUvSlider>();
        }
        else
        {
            // Without an explicit NPC head, a child named "faceNPC" is searched for; if neither
            // exists, head4Npc stays null and every use of it is skipped.
            GameObject faceNpc = UtilityMethods.findFirstChildByName("faceNPC", gameObject);
            if(faceNpc != null)
            {
                head4Npc = faceNpc.GetComponent<AnimationUvSlider>();
            }
        }
        
        if(preset.head != null)
        {
            head16 = preset.head.GetComponent<AnimationUvSlider>();
        }
    }

    void Start()
    {
        if (preset == null)
        {
            preset = GetComponent<CharacterPreset>();
        }

        // Removes the NPCController from this object so that only this component drives the
        // portrait's animation.
        NPCController component = GetComponent<NPCController>();
        if (component != null)
        {
            Destroy(component);
        }

        if(!isAnimatedPausedGui)
            GamePlayManager.registerAnimator(anim);
    }

    /// <summary>
    /// Sets the body pose, the talking flag and the first face frame for the expression, then
    /// restarts the talk cycle from the rest frame.
    /// </summary>
    public void setExpression(CharacterExpression expression, bool isDialogFace = false)
    {   
        // Dialog faces turn on manual mode on both sliders so that the positions set below hold;
        // nothing in this class turns it off again.
        if(isDialogFace)
        {
            if(head4Npc)
                head4Npc.manualMode = true;
            if(head16)
                head16.manualMode = true;
        }
            

        currentExpression = expression;

        int[] faceAnimationParams = null;

        // The silent and talking variants of one mood share the same rest frame; for example
        // ScaredSilent and ScaredTalking both start at (2, 3) and differ only in the talking flag.
        switch (currentExpression)
        {
            case CharacterExpression.IdleSilent:
                setBodyAnimation(BodyExpression.Idle);
                talking = false;
                faceAnimationParams = new [] { 0, 2 };
                break;
            case CharacterExpression.Talking:
                setBodyAnimation(BodyExpression.Talking);
                talking = true;
                faceAnimationParams = new[] { 0, 2};
                break;
            case CharacterExpression.ScaredSilent:
                setBodyAnimation(BodyExpression.Scared);
                talking = false;
                faceAnimationParams = new[] { 2, 3 };
                break;
            case CharacterExpression.ScaredTalking:
                setBodyAnimation(BodyExpression.Scared);
                talking = true;
                faceAnimationParams = new[] { 2, 3 };
                break;
            case CharacterExpression.SadSilent:
                setBodyAnimation(BodyExpression.Sad);
                talking = false;
                faceAnimationParams = new[] { 0, 3 };
                break;
            case CharacterExpression.SadTalking:
                setBodyAnimation(BodyExpression.Sad);
                talking = true;
                faceAnimationParams = new[] { 0, 3};
                break;
            case CharacterExpression.AngrySilent:
                setBodyAnimation(BodyExpression.Angry);
                talking = false;
                faceAnimationParams = new[] { 2, 2 };
                break;
            case CharacterExpression.AngryTalking:
                setBodyAnimation(BodyExpression.Angry);
                talking = true;
                faceAnimationParams = new[] { 2, 2 };
                break;
        }
        if(head16)
                head16.setManualPosition(faceAnimationParams[0], faceAnimationParams[1]);
        // The NPC head always goes back to (0, 0) whatever the expression.
        if(head4Npc)
            head4Npc.setManualPosition(0, 0);

        // Setting the timestamp to now means the first talking swap happens one talk period after
        // the expression changes, not straight away.
        faceAnimCounter = 0;
        lastFaceChange = EvilTimer.gameplayTimer.time;
    }
    /// <summary>
    /// Picks the idle variant from the held item each frame, then runs the two-frame talking cycle.
    /// </summary>
    void Update()
    {
        // idleType is 1 when the item's texture is anything other than the one named "clear", and
        // 0 otherwise.
        if(preset.item)
        {
            if(preset.item.sharedMaterial.mainTexture.name != "clear")
                anim.SetFloat("idleType", 1f);
            else
                anim.SetFloat("idleType", 0f);
        }

        // The threshold is drawn again every frame between 0.8 and 1.2 times talkAnimPeriod; with
        // a period of 0.25 the swap happens once more than 0.2 to 0.3 seconds have passed since
        // lastFaceChange.
        if (talking && EvilTimer.gameplayTimer.time  > lastFaceChange + Random.Range(GameOptions.Self.talkAnimPeriod * 0.8f, GameOptions.Self.talkAnimPeriod * 1.2f))
        {
            lastFaceChange = EvilTimer.gameplayTimer.time;

            // Going to the alternate frame raises the first face value by one and keeps the
            // second: Talking goes from (0, 2) to (1, 2) and AngryTalking from (2, 2) to (3, 2).
            if (faceAnimCounter == 0)
            {
                int[] faceAnimationParams = null;
                switch (currentExpression)
                {
                    case CharacterExpression.Talking:
                        setBodyAnimation(BodyExpression.Talking);
                        talking = true;
                        faceAnimationParams = new[] { 1, 2};
                        break;
                    case CharacterExpression.ScaredTalking:
                        setBodyAnimation(BodyExpression.Scared);
                        talking = true;
                        faceAnimationParams = new[] { 3, 3 };
                        break;
                    case CharacterExpression.SadTalking:
                        setBodyAnimation(BodyExpression.Sad);
                        talking = true;
                        faceAnimationParams = new[] { 1, 3 };
                        break;
                    case CharacterExpression.AngryTalking:
                        setBodyAnimation(BodyExpression.Angry);
                        talking = true;
                        faceAnimationParams = new[] { 3, 2 };
                        break;
                }
                if(head16)
                        head16.setManualPosition(faceAnimationParams[0], faceAnimationParams[1]);
                // The NPC head alternates between (2, 0) here and (0, 0) on the way back.
                if(head4Npc)
                    head4Npc.setManualPosition(2, 0);

                faceAnimCounter = 1;
            }
            else
            {
                // Going back restores the same rest frames that setExpression uses, so the face
                // swaps between two frames for as long as talking stays true.
                int[] faceAnimationParams = null;
                switch (currentExpression)
                {
                    case CharacterExpression.Talking:
                        setBodyAnimation(BodyExpression.Talking);
                        talking = true;
                        faceAnimationParams = new[] { 0, 2 };
                        break;
                    case CharacterExpression.ScaredTalking:
                        setBodyAnimation(BodyExpression.Scared);
                        talking = true;
                        faceAnimationParams = new[] { 2, 3 };
                        break;
                    case CharacterExpression.SadTalking:
                        setBodyAnimation(BodyExpression.Sad);
                        talking = true;
                        faceAnimationParams = new[] { 0, 3 };
                        break;
                    case CharacterExpression.AngryTalking:
                        setBodyAnimation(BodyExpression.Angry);
                        talking = true;
                        faceAnimationParams = new[] { 2, 2 };
                        break;
                }
                if(head16)
                        head16.setManualPosition(faceAnimationParams[0], faceAnimationParams[1]);
                if(head4Npc)
                    head4Npc.setManualPosition(0, 0);
                faceAnimCounter = 0;
            }


        }
    }

    public void triggerSpawn()
    {
        anim.speed = 1f;
        anim.SetTrigger("spawn");
    }

    /// <summary>
    /// Puts the character back into idle and silent, which clears all Talking* bools and stops the
    /// face cycle.
    /// </summary>
    private void onSpawnFinished()
    {
        setExpression(CharacterExpression.IdleSilent);
    }

    public void triggerCheer()
    {
        anim.speed = 1f;
        anim.SetTrigger("cheer");
    }

    private void onCheerFinished()
    {
        setExpression(CharacterExpression.IdleSilent);
    }

    /// <summary>
    /// Resets speed to 1 first so that the fall trigger plays at normal rate; the dead bool stays
    /// set until recover clears it.
    /// </summary>
    public void die()
    {
        anim.speed = 1f;
        anim.SetTrigger("fall");
        anim.SetBool("dead", true);
    }

    /// <summary>
    /// Reverses die: fastRecover is triggered and dead is cleared.
    /// </summary>
    public void recover()
    {
        anim.speed = 1f;
        anim.SetTrigger("fastRecover");
        anim.SetBool("dead", false);
    }

    /// <summary>
    /// Each case first clears the other Talking* bools and then sets its own, so at most one is
    /// true; Idle clears all four.
    /// </summary>
    private void setBodyAnimation(BodyExpression bodyExpression)
    {
        switch (bodyExpression)
        {
            case BodyExpression.Idle:
                AnimatorExtensions.SetBool(anim, new[] { "TalkingNormal", "TalkingSad", "TalkingAngry", "TalkingScared" }, false);

                break;

            case BodyExpression.Talking:
                AnimatorExtensions.SetBool(anim, new[] { "TalkingSad", "TalkingAngry", "TalkingScared" }, false);
                anim.SetBool("TalkingNormal", true);

                break;

            case BodyExpression.Scared:
                AnimatorExtensions.SetBool(anim, new[] { "TalkingNormal", "TalkingSad", "TalkingAngry" }, false);
                anim.SetBool("TalkingScared", true);

                break;

            case BodyExpression.Sad:
                AnimatorExtensions.SetBool(anim, new[] { "TalkingNormal", "TalkingAngry", "TalkingScared" }, false);
                anim.SetBool("TalkingSad", true);

                break;

            case BodyExpression.Angry:
                AnimatorExtensions.SetBool(anim, new[] { "TalkingNormal", "TalkingSad", "TalkingScared" }, false);
                anim.SetBool("TalkingAngry", true);

                break;
        }

    }

    /// <summary>
    /// Unregisters the Animator even when Start skipped registering it for a paused GUI.
    /// </summary>
    void OnDestroy()
    {
        GamePlayManager.unregisterAnimator(anim);
    }
}
