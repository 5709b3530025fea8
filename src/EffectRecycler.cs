/*
 * Counts down an effect's lifetime on the gameplay timer and hands the object back to the
 * SceneManager when the time runs out. A zero or negative autoRecycleAfterTime turns automatic
 * recycling off, and each pool activation restarts the countdown.
 */
using UnityEngine;

public class EffectRecycler : MonoBehaviour
{
    public GameObject objectToRecycle;
    public float autoRecycleAfterTime = -1;
    float lifeTimer;

    void Start()
    {
        PooledObjectControllerBehaviour poc = GetComponent<PooledObjectControllerBehaviour>();
        if (poc != null)
        {
            poc.onActivation += onObjectActivated;
        }
    }

    public void destroyMe()
    {
        Debug.LogError("Spostare recycle su fine animazione effetto per item " + name + " !!!");
    }

    public void recycleMe()
    {
        if (objectToRecycle == null)
        {
            // Without an explicit target, the effect recycles its own GameObject.
            objectToRecycle = gameObject;
        }

        if (objectToRecycle != null && SceneManager.Self != null)
        {
            SceneManager.Self.NewRemoveGamePrefab(objectToRecycle, false);
        }
    }

    public void setRecycleTime(float time, bool setAutoRecyclerTime = false)
    {
        lifeTimer = time;

        if (setAutoRecyclerTime)
        {
            autoRecycleAfterTime = time;
        }
    }

    private void onObjectActivated(PooledObjectControllerBehaviour myself)
    {
        if (autoRecycleAfterTime > 0)
        {
            lifeTimer = autoRecycleAfterTime;
        }
    }

    void Update()
    {
        // Example: with autoRecycleAfterTime at 2, activation starts a two-second countdown; once
        // the timer is at zero or below, recycleMe is called on every frame until the timer is set
        // again.
        if (lifeTimer > 0)
        {
            lifeTimer -= EvilTimer.gameplayTimer.deltaTime;
        }
        else if (autoRecycleAfterTime > 0)
        {
            recycleMe();
        }
    }
}
