/*
 * Opens a gate when its room is completed or when the logic engine calls open, and closes it when
 * close is called. The animator's open flag changes at once, but the blocking collider only
 * changes after a 0.5 second delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[LogicEngineClass]
public class RoomCompletedGate : RoomObjectBehaviour {

	
    Animator anim;
    public Collider gateCollider;
    protected override void _Start()
    {
        anim = GetComponent<Animator>();
        gateCollider.enabled = true;
    }

    public override void onRoomCompleted()
    {
        openGate();
    }

    void openGate()
    {
        anim.SetBool("open", true);
        StartCoroutine(disableCollider());
    }

    void closeGate()
    {
        anim.SetBool("open", false);
        StartCoroutine(enableCollider());
    }

    /// <summary>
    /// Each call starts its own coroutine. If open and close are issued within 0.5 seconds, the
    /// collider ends in the state of whichever call came last.
    /// </summary>
    IEnumerator disableCollider()
    {
        yield return Yielders.Get(0.5f);
        gateCollider.enabled = false;
    }

    IEnumerator enableCollider()
    {
        yield return Yielders.Get(0.5f);
        gateCollider.enabled = true;
    }

    [LogicEngineMethod(typeof(void))]
    public void open(LEBCallMethod.MessageCallback callback)
    {
        openGate();
    }

    [LogicEngineMethod(typeof(void))]
    public void close(LEBCallMethod.MessageCallback callback)
    {
        closeGate();
    }
}
