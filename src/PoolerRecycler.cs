using UnityEngine;

public class PoolerRecycler : MonoBehaviour {

	public float lifeTime;

	private bool started;

	void Start () {			
		started = true;
		armTimer();
	}

	void OnEnable () {
		if(started)
			armTimer();
	}

	private void armTimer () {
		// The eased value is not used; the ease only serves as a lifeTime-second timer on update
		// time. Start runs once per component, so OnEnable arms the timer again each time the
		// pool hands the object out again.
		Easing.easeFloat(0, 1, lifeTime, EasingType.Linear , RenderTimerType.UnityUpdate )
			.setOnEasingComplete((Easing es) => {
				if(this.gameObject != null)
					ResourceManager.freeGameObject(this.gameObject);
			});

	}

	void Update () {	

	}
}
