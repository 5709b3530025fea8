/*
 * Adds two audio sources to this object and gives each its own instantiated copy of audioClip at a
 * different volume. It plays the first source on A and the second on S.
 */
using UnityEngine;

public class audioTester2 : MonoBehaviour {
	public AudioClip audioClip;
	public AudioSource as1;
	public AudioSource as2;
		// Use this for initialization
	void Start () {
		as1 = gameObject.AddComponent<AudioSource>();
		as2 = gameObject.AddComponent<AudioSource>();
		
		as1.clip = Instantiate(audioClip) as AudioClip;
		as2.clip = Instantiate(audioClip) as AudioClip;
		as1.volume = 1;
		as2.volume = 2;
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.A)) { as1.Play(); }
		if (Input.GetKeyDown(KeyCode.S)) { as2.Play(); }
	}
}
