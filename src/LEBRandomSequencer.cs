/*
 * Fires each Propagate_i output once in a random order, one output per activation, then fires
 * EndSocket and starts a new order. EndSlot sets how many outputs exist. refreshSockets keeps
 * Propagate_0 up to the one before EndSlot alongside the fixed EndSocket.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LEBRandomSequencer : LEBlockGameUnitOwned
{
	public int iteration;
	/// <summary>
	/// Holds the current shuffled order and is rebuilt whenever iteration is 0.
	/// </summary>
	private int[] sequence;
    public int numSlots = 3;

    public override void setup()
    {    	
    	addProperty("EndSlot",LEBlockPropertyType.PTInt,numSlots);		
    	addSocket("EndSocket",LESocketType.Multiple,null,LESocketMode.Out);
    }
    
    public override void init()
	{
		refreshSockets();
    }
    
    private void refreshSockets()
    {
    	numSlots = getPropertyInt("EndSlot");
    	List<LESocket> removeList = new List<LESocket>();
    	// EndSocket is counted among the sockets, hence the minus one. Dropping from 5 outputs to
    	// 3 removes Propagate_3 and Propagate_4.
    	for(int i = numSlots; i < sockets.Count - 1; i++)
    	{
    		removeList.Add(sockets["Propagate_"+i]);
    	}
    	
    	foreach(LESocket rem in removeList)
    	{
    		rem.disconnect();
    		sockets.Remove(rem.name);
    	}
    	
    	for(int i = sockets.Count - 1; i < numSlots; i++)
    	{
    		addSocket("Propagate_"+i,LESocketType.Multiple,null,LESocketMode.Out);
    	}
    }
    
	public override bool onActivate()
	{
		readGameUnitOwnerFromMessage();
		
		// A new shuffle is drawn at the start of every cycle by taking a random remaining index
		// from the pool each time, which gives a permutation of 0 to numSlots - 1.
		if(iteration == 0)
		{
			sequence = new int[numSlots];
			List<int> pool = new List<int>();
			for(int i = 0; i < sequence.Length; i++)
			{
				pool.Add(i);
			}
			
			for(int i = 0; i < sequence.Length; i++)
			{
				int rand = UnityEngine.Random.Range(0,pool.Count);
				sequence[i] = pool[rand];
				pool.RemoveAt(rand);
			}
		}
		
		//unique property that detrmines length of sequence
		if(iteration >= numSlots || iteration >= sequence.Length || iteration >= getPropertyInt("EndSlot"))
		{
			propagate("EndSocket");
			iteration = 0;
		}
		else
		{
			// With the sequence 2, 0, 1, the activations fire Propagate_2, Propagate_0 and
			// Propagate_1, and the fourth activation fires EndSocket.
			propagate("Propagate_"+sequence[iteration]);
			iteration++;
		}
		
		return false;
	}
	
	public override string stringInfo()
	{
		return ("Random Sequencer: "+iteration+"/"+getPropertyInt("EndSlot"));
	}
	
	public override void reset(bool reinitialize)
	{
		//should wait until it's full finish, unless demanded (remote trigger).
		if(reinitialize)
		{
			iteration = 0;
		}
	}
	
	public override void onPropertyValueChange(string name)
	{
		if(name == "EndSlot")
		{
			refreshSockets();
		}
	}
}
