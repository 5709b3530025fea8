/*
 * Keeps the most recently awoken instance reachable through the static Self property.
 */
using UnityEngine;


public class SecretGenerator : MonoBehaviour {

	protected static SecretGenerator _self;

	void Awake() {
		_self = this;
	}

	public static SecretGenerator Self {
		get {
			return _self;
		}
	}

	public void generate() {
	} // Generate()

} // SecretGenerator
