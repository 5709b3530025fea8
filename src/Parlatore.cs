/*
 * Holds a text queue and consumes it one character at a time. The wait before the next character
 * depends on the kind of character just taken: vowel, space/comma/period, or any other. Say
 * appends text, and ticking say in the inspector queues phrase once.
 */
using UnityEngine;

public class Parlatore : MonoBehaviour {
	
	public bool say = false;
	public string phrase;
	public float vocalsDelayMS;
	public float othersDelayMS;
	public float spaceDelayMS;
	public float randomPitch;
	public float questionPitch;

	[Header("DEBUG")]
	
	public float letterElapsed;
	public string queue;
	public float nextDelayMS;

	// Use this for initialization
	void Start () {
		Initialize();
	}
	
	public void Initialize() {
		EvilAudioManager.Self.masterAudioVolume = 1;
		queue = string.Empty;
	}
	
	// Update is called once per frame
	void Update () {
		if (say) {
			say = false;
			Say(phrase);
		}
		
		letterElapsed += Time.deltaTime;
		
		// Delays are in milliseconds, so 120 becomes 0.12 seconds. The timer resets after each
		// character and keeps counting while the queue is empty.
		if (letterElapsed >= nextDelayMS / 1000 && queue.Length > 0) {
			SayNextLetter();
			letterElapsed = 0;
		}
	}
	
	void SayNextLetter() {
		if (queue.Length < 1) return;
		
		// Lowercased so that capital vowels also match IsVocal.
		string currentLetter = queue[0].ToString().ToLower();
		
		queue = queue.Substring(1, queue.Length -1); // dequeue the next one
		if (IsVocal(currentLetter)) {
			nextDelayMS = vocalsDelayMS;
		} else if (currentLetter == " " || currentLetter == "," || currentLetter == ".") {
			nextDelayMS = spaceDelayMS;
		} else {
			nextDelayMS = othersDelayMS;
		}
		
	}
	
	bool IsVocal(string _letter) {
		if (_letter == "a" ||
			_letter == "e" ||
			_letter == "i" ||
			_letter == "o" ||
			_letter == "u") {
          return true;
		}
		return false;
	}
	
	public void Say(string _string) {
		queue += _string;
	}
}
