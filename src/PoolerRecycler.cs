using UnityEngine;

public class PoolerRecycler : MonoBehaviour {

	public float lifeTime;

	void Start () {			
		// The eased value is not used; the ease only serves as a lifeTime-second timer on update
		// time. Start runs once per component, so the timer is armed only for the object's first
		// use, not when the pool hands it out again.
		Easing.easeFloat(0, 1, lifeTime, EasingType.Linear , RenderTimerType.UnityUpdate )
			.setOnEasingComplete((Easing es) => {
				if(this.gameObject != null)
					ResourceManager.freeGameObject(this.gameObject);
			});

	}

	void Update () {	

	}
}
