/*
 * Weighted random picker. Elements and their weights sit in parallel lists, and weightsSum holds
 * running totals that extractElement walks to pick an element with probability weight divided by
 * sum. Every mutator marks the data dirty, and most call recalcSum at once; addElement with
 * doNotRecalcSum defers this, and extractElement then recomputes on its next call. Elements can
 * also be loaded from a comma-separated TYPE:weight string.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class EvilWRandom<T> {

	public delegate T parseConfigElementDelegate(string elementString);

	private float sum = 0f;
	
	private bool dirty = false;

	private List<T> elements = new List<T>();
	
	private List<float> weights = new List<float>();

	/// <summary>
	/// Cumulative totals aligned with weights, for example weights 2, 1, 3 give 2, 3, 6.
	/// </summary>
	private List<float> weightsSum = new List<float>();

	public List<T> getElementsList(){
		return elements;
	}
		
	public void clear(){
		elements.Clear();
		weights.Clear();
		weightsSum.Clear();
		sum = 0;
	}
	
	public bool isEmpty(){
		return elements.Count == 0;
	}

	public void addElement(T element, float weight, bool doNotRecalcSum = false){
		dirty = true;
		elements.Add(element);
		weights.Add(weight);
		// Holds the raw weight until recalcSum overwrites it with the running total.
		weightsSum.Add(weight);
		if (doNotRecalcSum) {
			return;
		}
 		recalcSum();
	}

	public void addWeight(T element, float weight){
		if (elements.Contains(element)) {
			dirty = true;			
			// Only the first element equal to the argument is changed.
			int index  = elements.IndexOf(element);
			weights[index] +=weight;
			recalcSum();
		} else {
			addElement(element, weight);
		}
	}

	public void setElement(T element, float weight){
		if (elements.Contains(element)) {
			dirty = true;			
			int index  = elements.IndexOf(element);
			weights[index] = weight;
			recalcSum();
		} else {
			addElement(element, weight);
		}
	}
		
	public void removeElement(T element){
		if (elements.Contains(element)) {
			dirty = true;			
			int index  = elements.IndexOf(element);
			elements.RemoveAt(index);
			weights.RemoveAt(index);
			weightsSum.RemoveAt(index);
			recalcSum();
		}
	}

	
	public T extractElement(){
		if (dirty) {
			Debug.LogWarning("Random List was dirty");
			recalcSum();
		}
		if (elements.Count == 0) {
			return default(T);
		}
		
        // With sums 2, 3, 6 and rnd 2.5, the loop stops at the first total not below rnd, which is
        // 3, so index 1 is returned.
        float rnd  = Random.Range (0, sum);
		
		 int index = 0;
        foreach ( var w in weightsSum ){
            if( rnd <= w ){
                // Die Gewichte sind aufsteigend sortiert, daher kann mann aufhoeren, wenn wir zu weit sind.
                break;
            }
            else{
                index++;
            }
        }
        return elements[index];
	}
	
	public List<T> extractAllElements(){
		if (elements.Count == 0) {
			return null;
		}
		// Returns the internal list itself, so changes made by the caller bypass the weights and
		// the dirty flag.
		return elements;		
	}
	
	public void setCutoff( float lowCut = 0.0f, float highCut = float.MaxValue ){
		for (int i = 0; i < weights.Count; i++) {
			if ( weights[i] < lowCut || weights[i] > highCut ) {
				// Zeroed rather than removed, so all three lists keep the same indices.
				weights[i] = 0;
			}
		}
		recalcSum();
	}
		
	public Dictionary<T, int> testRandom(int rolls){
		Dictionary<T, int> countDict = new Dictionary<T,int>();
		// Because of <=, the loop rolls rolls+1 times.
		for (int i =0; i <= rolls; i ++) {
			T el = extractElement();
			if (!countDict.ContainsKey(el)) {
				countDict[el] = 0;
			}
			countDict[el]++;			
		}
 
		return countDict;
	}

	public void parseConfigurationString( string conf, parseConfigElementDelegate onElementToParse){
		string[]elementsList = conf.Trim().Split(',');
 		foreach (string element in elementsList) {
			string[] typedata = element.Split(':');// "TYPE:0.6"
			// An entry without exactly one colon gets weight 1, so "A:0.6, B" gives A a weight of
			// 0.6 and B a weight of 1; the invariant culture makes the decimal point a dot.
			float weight = typedata.Length == 2 ? float.Parse(typedata[1].Trim(), CultureInfo.InvariantCulture) : 1;
			T type = onElementToParse(typedata[0].Trim());
			addElement(type, weight);
		}		
	}

	public void recalcSum(){
		dirty = false;
		sum = 0f;
		for (int i = 0; i < weights.Count; i++) {			
			sum += weights[i];
			weightsSum[i] = sum;
		}		
	}
	
	public float getSum()
	{
		return sum;
	}
		
}
