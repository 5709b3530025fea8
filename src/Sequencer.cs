/*
 * A Unity component that updates every registered, unpaused SequenceManager each frame. The lists
 * are static, so registration needs no reference to the component.
 */
using UnityEngine;
using System.Collections.Generic;

public class Sequencer : MonoBehaviour
{
	public static List<SequenceManager> sequences;
	public static List<SequenceManager> toUnregister;
	
	public void Awake ()
	{
		sequences = new List<SequenceManager>();
		toUnregister = new List<SequenceManager> ();
	}
	
	public static void register (SequenceManager seq)
	{
		if (sequences == null) {
			sequences = new List<SequenceManager>();
		}
		
		sequences.Add (seq);
	}
	
	public static void unregister (SequenceManager seq)
	{
		toUnregister.Add (seq);
	}
	
	
	public void  Update ()
	{
		if (sequences != null) {
			// Iterates over a copy so that sequences can register during the loop; removals are
			// deferred until after the loop through toUnregister.
			foreach (SequenceManager sequence in sequences.ToArray ()) {
				if (!sequence.isPaused ()) {
					sequence.update ();
				}
			}
		}
		
		if (toUnregister != null) {
			foreach (SequenceManager sequence in toUnregister) {
				sequences.Remove (sequence);
			}
			toUnregister.Clear ();
		}
	}
}
