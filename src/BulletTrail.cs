/*
 * Attaches a particle trail to a pooled bullet. It subscribes to the bullet's pooling controller,
 * so each activation spawns a trail prefab from the Effects folder. Each deactivation stops the
 * trail's emission and hands the trail to its recycler after three seconds. Update keeps the trail
 * at this object's position while one exists.
 */
using UnityEngine;

public class BulletTrail : MonoBehaviour {

    public BulletBehaviour myBullet;

    public string trailPrefabName;

    private ParticleSystem trail; 

	// Use this for initialization
	void Start ()
    {
        // A missing reference is recovered from the parents, but it is still logged as an error.
        if (myBullet == null)
        {
            myBullet = GetComponentInParent<BulletBehaviour>();
            Debug.LogError("missing bullet ref");
        }
        PooledObjectControllerBehaviour controller = myBullet.GetComponent<PooledObjectControllerBehaviour>();
        controller.onActivation += new PooledObjectControllerBehaviour.ObjectActivated(onObjectActivated);
        controller.onDeactivation += new PooledObjectControllerBehaviour.ObjectActivated(onObjectDeactivated);
        // The handlers are subscribed after the bullet is already live, so the first trail is
        // created by calling the handler directly.
        onObjectActivated(controller);
	}


    private void onObjectActivated(PooledObjectControllerBehaviour myself)
    {
        trail = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/" + trailPrefabName, transform.position, Quaternion.identity, null).GetComponent<ParticleSystem>();
        trail.Play();
    }

    private void onObjectDeactivated(PooledObjectControllerBehaviour myself)
    {
        trail.Stop(true,ParticleSystemStopBehavior.StopEmitting);
        // Stopping emission lets the existing particles finish, and the recycler reclaims the
        // trail after 3 seconds.
        trail.GetComponent<EffectRecycler>().setRecycleTime(3f, true);
        trail = null;
    }

    // Update is called once per frame
    void Update () 
	{
        if (trail != null)
        {
            trail.transform.position = transform.position;
        }
	}
}
