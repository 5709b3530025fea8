/*
 * Ties a particle system to a pool and to the game's pause state. It plays when its pooled object
 * is activated and stops on deactivation, pauses and resumes with the global pause flag, and can
 * hand itself back to its recycler once it has finished.
 */
using UnityEngine;

public class ParticleEffect : MonoBehaviour
{
	private EffectRecycler myRecycler;

	public bool recycleWhenFinished;

	public ParticleSystem particleSystemComp;

	private void Start()
	{
		PooledObjectControllerBehaviour pooledObjectControllerBehaviour = GetComponent<PooledObjectControllerBehaviour>();
		if (pooledObjectControllerBehaviour == null)
		{
			// Falls back to the parent's pool controller; if neither object has one, no events are
			// hooked and no recycler is looked up.
			pooledObjectControllerBehaviour = base.transform.parent.GetComponent<PooledObjectControllerBehaviour>();
		}
		if (!(pooledObjectControllerBehaviour == null))
		{
			pooledObjectControllerBehaviour.onActivation += onObjectActivated;
			pooledObjectControllerBehaviour.onDeactivation += onObjectDeactivated;
			myRecycler = GetComponent<EffectRecycler>();
			if (particleSystemComp == null)
			{
				particleSystemComp = GetComponent<ParticleSystem>();
			}
		}
	}

	private void onObjectActivated(PooledObjectControllerBehaviour myself)
	{
		particleSystemComp.Play();
	}

	private void onObjectDeactivated(PooledObjectControllerBehaviour myself)
	{
		particleSystemComp.Stop();
	}

	private void Update()
	{
		if (GamePlayManager.gamePaused)
		{
			if (!particleSystemComp.isPaused)
			{
				particleSystemComp.Pause();
			}
			return;
		}
		if (particleSystemComp.isPaused)
		{
			particleSystemComp.Play();
		}
		// Checked on each unpaused frame, so a finished effect is recycled on the first frame it
		// reports stopped.
		if (particleSystemComp.isStopped && recycleWhenFinished)
		{
			myRecycler.recycleMe();
		}
	}
}
