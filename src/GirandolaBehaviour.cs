/*
 * Full-screen transition that fills the camera view each frame and spins its rainbows. It runs a
 * timeline factor equal to elapsed interface time divided by easingTime. From 0 to 1 the circle
 * grows and the rainbows fade in; at 1 the callback fires once; from 1 to 2 both shrink and fade
 * out; beyond 2 the object is destroyed. At 0.5 it also starts a white camera fade-out that fades
 * back in.
 */
using UnityEngine;

public class GirandolaBehaviour : MonoBehaviour {

	public Transform rainbows;
	public Transform circle;

	public float rotationSpeed = -10f;

	public float easingTime = 2f;
	float startTime;

	public delegate void OnEasing();

	OnEasing onEasing;

	public static GirandolaBehaviour create(OnEasing onEasing)
	{
		GameObject entityObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Gui/girandola"));
		
		GirandolaBehaviour entity = entityObject.GetComponent<GirandolaBehaviour>();
		entity.onEasing = onEasing;
		return entity;
        
	}

	void Start () {
		startTime = EvilTimer.interfaceTimer.time;
	}

	/// <summary>
	/// Ensures onEasing fires only on the first frame past factor 1.
	/// </summary>
	bool delegateTriggered;

	bool fadeStarted;
	// Update is called once per frame
	void Update () {
		float factor = ((EvilTimer.interfaceTimer.time - startTime)/easingTime);
		// Twice the orthographic size times the aspect is the view width, and 1.2 adds margin; for
		// example, size 5 with a 16:9 aspect gives about 21.3.
		transform.localScale = Vector3.one * Camera.main.orthographicSize * 2f * Camera.main.aspect * 1.2f;
		transform.position = Camera.main.transform.position + Vector3.forward;
		rainbows.Rotate(0f, Time.deltaTime * rotationSpeed, 0f);
		if(factor < 1f){
			// Doubling makes the circle reach full size by 0.5; at 0.25 it is half size.
			circle.localScale = Vector3.one * Mathf.Clamp01(factor*2f);
			// Writes to the shared material, so every renderer using that material sees the alpha
			// change.
			rainbows.GetComponent<Renderer>().sharedMaterial.color = new Color(1f,1f,1f,Mathf.Clamp01(factor));
		}else{
			
			if(!delegateTriggered){
				delegateTriggered = true;
				if(onEasing != null){
					onEasing();
				}
			}
			// For example, a factor of 1.5 gives a scale and alpha of 0.5.
			circle.localScale = Vector3.one * Mathf.Clamp01(1f - (factor -1f));
			rainbows.GetComponent<Renderer>().sharedMaterial.color = new Color(1f,1f,1f,Mathf.Clamp01(1f - (factor -1f)));
		}
		// fadeStarted limits this to one fade; the fade-out and fade-in each take half of
		// easingTime.
		if(factor > 0.5f && fadeStarted == false){
			EvilCameraManager.Self.FadeOutColor(Color.white, easingTime/2f, EasingType.Linear)
                .setOnEasingComplete((Easing es) => {
                EvilCameraManager.Self.FadeIn(easingTime/2f, EasingType.Linear);
            });
			fadeStarted = true;
		}
        
        

		if(factor > 2f){
			Object.Destroy(gameObject);
		}
	}
}
