/*
 * Paces floating text above a character through two independent queues, info and auxiliary.
 * Callers enqueue FlyingText items. Update releases at most one item per queue per frame, and only
 * once that queue's delay has passed since its last release; both delays are read once from
 * GameOptions in Start. Nothing is shown unless a CharacterController is found on the same object,
 * and pool deactivation drops everything still queued.
 */
using System.Collections.Generic;

using UnityEngine;

public class FlyingNumbersQueueManager : MonoBehaviour
{
    public class FlyingText
    {
        public string text;
        public Color color;

        public FlyingText(string _text, Color _color)
        {
            text = _text;
            color = _color;
        }
    }

    private float lastInfoTime;
    private float lastAuxTime;

    private float baseInfoQueueDelay;
    private float baseAuxQueueDelay;
    public Queue<FlyingText> infoQueue = new Queue<FlyingText>();
    public Queue<FlyingText> auxQueue = new Queue<FlyingText>();

    private float lastCoinCheckTime;
    private int salamiToWrite = 0;
    public int kibblesToWrite = 0;

    public void addSalamiToWrite(int amount)
    {
        salamiToWrite += amount;
    }

    public void addKibblesToWrite(int amount)
    {
        kibblesToWrite += amount;
    }


    private CharacterController character;
    private bool hasCharacter;

    private void Start()
    {
        PooledObjectControllerBehaviour poc = GetComponent<PooledObjectControllerBehaviour>();
        poc.onActivation += onObjectActivated;
        poc.onDeactivation += onObjectDeactivated;
        // Start runs the activation handler itself, so the character is looked up for the first
        // use as well as on each later pool activation.
        onObjectActivated(poc);

        baseInfoQueueDelay = GameOptions.Self.infoQueueDelay;
        baseAuxQueueDelay = GameOptions.Self.auxQueueDelay;
    }

    private void onObjectDeactivated(PooledObjectControllerBehaviour myself)
    {
        infoQueue.Clear();
        auxQueue.Clear();
    }

    private void onObjectActivated(PooledObjectControllerBehaviour myself)
    {
        character = GetComponent<CharacterController>();
        if (character != null)
        {
            hasCharacter = true;
        }
        else
        {
            hasCharacter = false;
        }
    }

    private void Update()
    {
        // hasCharacter caches the lookup, so frames without a character return at once.
        if (!hasCharacter)
        {
            return;
        }

        if (infoQueue.Count != 0)
        {
            // Example: with a 0.3 s delay, five queued items appear at least 0.3 s apart and take
            // about 1.5 s in all.
            if (EvilTimer.gameplayTimer.time - lastInfoTime > baseInfoQueueDelay)
            {
                lastInfoTime = EvilTimer.gameplayTimer.time;
                FlyingText ft = infoQueue.Dequeue();
                FlyingNumbersGui.createInfo(character, ft.text, ft.color);
            }
        }

        if (auxQueue.Count != 0)
        {
            if (EvilTimer.gameplayTimer.time - lastAuxTime > baseAuxQueueDelay)
            {
                lastAuxTime = EvilTimer.gameplayTimer.time;
                FlyingText ft = auxQueue.Dequeue();
                FlyingNumbersGui.createAuxiliary(character, ft.text, ft.color);
            }
        }
    }
}
