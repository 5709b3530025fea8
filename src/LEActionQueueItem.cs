/*
 * Pooled queue entries, each carrying one pending activation, deactivation or message for a logic
 * graph. Each factory method pops a recycled item from the shared static stack, or allocates one
 * when the stack is empty, then sets only the fields its kind uses. clear nulls the references and
 * pushes the item back for reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LEActionQueueItem {
	public LEActionQueueType actionType;
	public LEGraphElement targetState;
	public MDMessage messageToDispatch;
	public object param;

	/// <summary>
	/// Shared by every graph. After an item is pushed here, the next factory call may hand it out
	/// again, so the old holder must stop using it.
	/// </summary>
	public static Stack<LEActionQueueItem> freePool=new Stack<LEActionQueueItem>();

	public static LEActionQueueItem activate(LEGraphElement target, object param) {
		LEActionQueueItem res;
		if (freePool.Count>0)
			res=freePool.Pop();
		else
			res=new LEActionQueueItem();

		res.actionType=LEActionQueueType.Activate;
		res.targetState=target;
		res.param=param;
		return res;
	}

	public static LEActionQueueItem deactivate(LEGraphElement target) {
		LEActionQueueItem res;
		if (freePool.Count>0)
			res=freePool.Pop();
		else
			res=new LEActionQueueItem();
		
		res.actionType=LEActionQueueType.Deactivate;
		res.targetState=target;
		
		return res;		
	}

	public static LEActionQueueItem message(MDMessage _message) {
		LEActionQueueItem res;
		if (freePool.Count>0)
			res=freePool.Pop();
		else
			res=new LEActionQueueItem();

		res.actionType=LEActionQueueType.Message;
		res.messageToDispatch=_message;
		return res;		
	}
	
	public static void clear(LEActionQueueItem qai) {
		qai.messageToDispatch=null;
		qai.param=null;
		qai.targetState=null;
		freePool.Push(qai);
	}
}
