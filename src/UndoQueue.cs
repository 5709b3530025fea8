/*
 * Editor undo history kept as a stack of events. Moves are gathered target by target and pushed as
 * one event, placements are pushed at once, and undo pops and reverts the latest event. Moves and
 * placements share the stack, so they are undone strictly in reverse order.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class UndoQueue
{
	Stack<UndoEvent> undoStack = new Stack<UndoEvent>();

	#region moved
	/// <summary>
	/// The pending move batch: addMoveEvent fills it and registerMoveEvent pushes and clears it, so
	/// one undo restores every object moved together.
	/// </summary>
	Moved moved;

	public void addMoveEvent(Transform obj, Vector3 oldPos, Quaternion oldRot) {
		if (this.moved == null) {
			this.moved = new Moved();
		}

		Moved.Target target = new Moved.Target();
		target.obj = obj;
		target.oldPos = oldPos;
		target.oldRot = oldRot;
		this.moved.targets.Add(target);
	}

	public void registerMoveEvent()
	{
		this.undoStack.Push(this.moved);
		this.moved = null;
	}

	class Moved : UndoEvent {
		public List<Target> targets = new List<Target>();
		
		public class Target {
			public Transform obj;
			public Vector3 oldPos;
			public Quaternion oldRot;
		}

		public override void undo ()
		{
			foreach (Target target in this.targets) {
				// Targets destroyed since the move fail Unity's null check and are skipped.
				if (target.obj != null) {
					target.obj.position = target.oldPos;
					target.obj.rotation = target.oldRot;
				}
			}
		}
	}
	#endregion

	#region placed
	public void registerPlaceGameUnit(GameObject go) {
		Placed undoEvent = new Placed();
		undoEvent.obj = go;
		undoEvent.gameUnit = true;
		this.undoStack.Push(undoEvent);
	}

	public void registerPlaceGamePrefab(GameObject go) {
		Placed undoEvent = new Placed();
		undoEvent.obj = go;
		undoEvent.gameUnit = false;
		this.undoStack.Push(undoEvent);
	}

	class Placed : UndoEvent {
		public GameObject obj;
		public bool gameUnit;

		public override void undo () {
			if (this.obj != null) {
				// The object is deselected before removal so the editor selection does not keep
				// pointing at it.
				if (EditorGui.Self.selectedObjects.Contains(this.obj)) {
					EditorGui.Self.deselectGameObject(true);
				}
				if (this.gameUnit) {
					// Game units are removed with false as the second argument and prefabs with
					// true; SceneManager decides what that flag does.
					SceneManager.Self.removeGameUnit(this.obj.GetComponent<GameUnitConnector>().gameUnit, false);
				} else {
					SceneManager.Self.removeGamePrefab(this.obj.GetComponent<GamePrefab>(), true);
				}
			}
		}
	}
	#endregion

	public void undo()
	{
		// Undo on an empty history does nothing.
		if (this.undoStack.Count == 0) {
			return;
		}
		UndoEvent undoEvent = this.undoStack.Pop();
		undoEvent.undo();
	}

	class UndoEvent {
		public virtual void undo() {
		}
	}
}
