/*
 * Common base for perk components: in Awake it binds to the CharacterController on the same
 * object. The lazy playerController property casts that controller and yields null for characters
 * that are not players.
 */
using UnityEngine;

public class PerkScript : MonoBehaviour {
    protected GameUnit trueDealerGameUnit;
    protected CharacterController trueDealer;
	public CharacterController characterController;

    /// <summary>
    /// Stores the dealer controller and game unit for use by subclasses.
    /// </summary>
    public void SetTrueDealer(CharacterController trueDealer, GameUnit trueDealerGameUnit) {
        this.trueDealer = trueDealer;
        this.trueDealerGameUnit = trueDealerGameUnit;
    }

    private PlayerController _playerController;
	protected PlayerController playerController {
		get {
            // A null cast result is not cached, so for non-players the cast is repeated on every
            // access.
            if (_playerController == null) {
                _playerController = characterController as PlayerController;
            }
            return _playerController;
        }
	}

    // Use this for initialization
   
    void Awake() {
        characterController = GetComponent<CharacterController>();
    }

}
