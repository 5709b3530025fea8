/*
 * Fixed-size ring buffer that overwrites its oldest entry once full and is indexed backwards from
 * the newest, so index 0 is the last value added.
 */
using UnityEngine;

public class CircularArray<T> {
	private T[] data;
	/// <summary>
	/// Highest fill level reached, capped at the array length; this is what Count reports.
	/// </summary>
	private int maxCursor;
	private int cursor;

	public CircularArray(uint size){
		data = new T[size];
	}

	public void Add(T v) {
		data[cursor] = v;
		cursor++;
		maxCursor = System.Math.Max(cursor, maxCursor);
		if (cursor >= data.Length) {
			cursor = 0;
		}
	}

	public int Count {
        get {
            return maxCursor;
        }
    }

	public T this[uint i] {
	    get {
	      	if (i >= maxCursor) {
	      		throw new System.IndexOutOfRangeException();
	      	}
			// Size 3 after adding a, b, c, d holds [d, b, c] with cursor 1: index 0 reads slot 0
			// (d), and index 1 reads ((1-1-1)%3+3)%3 = slot 2 (c).
			return data[((cursor - 1 - i) % data.Length + data.Length) % data.Length];
	    }
	    set {
	      	if (i >= maxCursor) {
	      		throw new System.IndexOutOfRangeException();
	      	}
			data[((cursor - 1 - i) % data.Length + data.Length) % data.Length] = value;
	    }
	}
}
