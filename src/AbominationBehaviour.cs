/*
 * Drives a spawned character in a horizontal circle around the point where it first appears, and
 * exposes animator triggers to the logic engine. Update waits until the CharacterPrefab has a
 * character controller, then picks a random phase, plays a spawn effect and sound, shows the
 * renderer and subscribes to the controller's pre-death and destroy events. Pre-death clears the
 * controller's child mobs and bullets and slows the orbit to a fifth; destroy hides the renderer
 * and clears initialized so a later controller runs the setup again.
 */
using UnityEngine;

[LogicEngineClass]
public class AbominationBehaviour : MonoBehaviour {



	Animator anim;
	CharacterPrefab characterPrefab;

	public float radius;
	public float speed;
	Vector3 startingPosition;
	float timer;
	bool initialized;
	bool moving;

	public Renderer myRenderer;

	// Use this for initialization
	void Awake () {
		// Inside the editor the component is turned off, so Update never runs there.
		if(EditorGui.Self!=null) {
			enabled=false;
		}
		// Hidden until Update finds a character controller, so nothing shows before the spawn
		// effect.
		myRenderer.enabled=false;
		anim=GetComponent<Animator>();
		characterPrefab=GetComponent<CharacterPrefab>();
	}
	
	// Update is called once per frame
	void Update () {
		if(!initialized) {
			if(characterPrefab.characterController!=null) {
				initialized=true;
				// The phase is chosen so timer*speed lies in [0, 2π): with speed 2 and
				// Random.value 0.5, timer is π/2, the angle is π and the first position is
				// startingPosition + (-radius, 0, 0).
				timer=Random.value*2f*Mathf.PI/speed;
				moving=true;
				startingPosition=transform.position;
				transform.position=startingPosition+getNewLocation();
				SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/greenSpawnblast", transform.position+new Vector3(0f,0.2f,0.2f), Quaternion.identity);
				EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosionMagicL", transform.position,EvilAudioManager.LoopType.NoLoop);
				characterPrefab.characterController.onCharacterPreDeath+=killedEffects;
                characterPrefab.characterController.onCharacterControllerDestroy+=resetBehaviour;
				myRenderer.enabled=true;
			}
		} else {
			float deltaTime=EvilTimer.gameplayTimer.deltaTime;
			if(!moving) {
				// After death the orbit keeps going, but at 0.2 of gameplay time.
				deltaTime*=0.2f;
			}
			timer+=deltaTime;
			transform.position=startingPosition+getNewLocation();
		}
	}

	private Vector3 getNewLocation()
	{
		// A point on a circle of the given radius in the XZ plane; one lap takes 2π/speed seconds
		// of gameplay time.
		return new Vector3(Mathf.Cos(timer*speed)*radius,0,Mathf.Sin(timer*speed)*radius);
	}

	private void killedEffects()
	{
		((NPCController)characterPrefab.characterController).destroyAllChildrenMobsAndBulletsCore();
		// Unsubscribing here makes the cleanup run only once for each controller.
		characterPrefab.characterController.onCharacterPreDeath-=killedEffects;		
		moving=false;

	}

	private void resetBehaviour()
	{
		myRenderer.enabled=false;
		// Clearing initialized makes Update run the whole spawn setup again as soon as a
		// controller is present.
		initialized=false;
		characterPrefab.characterController.onCharacterControllerDestroy-=resetBehaviour;
	}




	// Methods

	[LogicEngineMethod(null, new string[] { "propagate" })]	
	public void lightAttack(LEBCallMethod.MessageCallback callback) {
		// Each logic-engine method sets its animator trigger, then calls the callback with
		// "propagate" at once without waiting for the animation.
		anim.SetTrigger("LightAttack");
		callback("propagate");
	}
	
	[LogicEngineMethod(null, new string[] { "propagate" })]	
	public void heavyAttack(LEBCallMethod.MessageCallback callback) {
		anim.SetTrigger("LightAttack");
		callback("propagate");		
	}

	[LogicEngineMethod(null, new string[] { "propagate" })]	
	public void resetIdle(LEBCallMethod.MessageCallback callback) {
		anim.SetTrigger("resetAnimator");
		callback("propagate");		
	}

	[LogicEngineMethod(null, new string[] { "propagate" })]	
	public void shaking(LEBCallMethod.MessageCallback callback) {
		anim.SetTrigger("Shaking");
		callback("propagate");		
	}
}
