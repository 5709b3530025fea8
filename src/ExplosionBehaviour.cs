/*
 * Runs one area explosion per enable cycle. setupExplosionParameters must be called first: it
 * picks the visual child, sound, shockwave prefab, optional decal and radius from the explosion
 * type and area, and it wires the damage dealer's owner. The first Update after OnEnable fires the
 * blast once: it shows the visual, spawns the decal and shockwave, plays the sound, damages
 * characters in range and pushes other physics objects. The light then fades. OnDisable hides and
 * forgets the child, so every reuse needs a new setup.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExplosionBehaviour : MonoBehaviour
{
    public GameObject fireExpVisual;
    public List<string> fireDecals;
    public GameObject slimeExpVisual;
    public List<string> slimeDecals;
    public GameObject airExpVisual;
    public List<string> airDecals;
    public GameObject iceExpVisual;
    public List<string> iceDecals;
    public GameObject magicExpVisual;
    public List<string> magicDecals;
    GameObject enabledChild;

    /// <summary>
    /// Sound names per area size, indexed by AreaOfEffect minus one: Small 0, Medium 1, Large 2.
    /// </summary>
    public string[] fireExpAudio = new string[3];
    public string[] slimeExpAudio = new string[3];
    public string[] airExpAudio = new string[3];
    public string[] iceExpAudio = new string[3];
    public string[] magicExpAudio = new string[3];

    Light currentLight;
    float startTime;
    public DamageDealer damageDealer;
    [HideInInspector]
    public int impactPower, stunPower;
    [HideInInspector]
    public string onHitPerks;
    [HideInInspector]
    public int explosionElement; 
    float radius;
    string myExplosionSFX;
    string myDecal;
    string myShockwave;
    private bool explosionReady = true;
    /// <summary>
    /// Objects this blast must not touch. Setup fills the list and the blast clears it.
    /// </summary>
    public List<ObjectController> objectsToAvoid = new List<ObjectController>();

    /// <summary>
    /// A character must carry at least one of these tags to be damaged. Null or empty lets every
    /// character be hit.
    /// </summary>
    private string[] hittableTags;

    public enum AreaOfEffect
    {
        None = 0,
        Small = 1,
        Medium = 2,
        Large = 3,
    }

    public enum ExplosionType
    {
        None = 0,
        Fire = 1,
        Air = 2,
        Slime = 3,
        Ice = 4,
        Magic = 5
    }

    [ContextMenu("Get Damage Delaer")]
    public void getDamageDealer()
    {
        damageDealer = GetComponent<DamageDealer>();
        if (damageDealer == null)
        {
            damageDealer = gameObject.AddComponent<DamageDealer>();
        }
        damageDealer.setDamageDealer(DamageDealerTypes.Explosion);
    }
    void OnEnable()
    {
        // Re-arms the one-shot blast each time an instance is enabled.
        explosionReady = true;
    }

    void Update()
    {
        if (explosionReady)
        {
            explosionReady = false;
            enabledChild.SetActive(true);
            if (myDecal.IsNullOrEmpty() == false)
            {
                // The decal is laid flat with a 90° turn about X, lifted 0.5 above the centre,
                // spun randomly and sized to the blast radius. The shockwave below gets the same
                // placement at 0.1 height.
                DecalAutoRemover drb = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/" + myDecal, transform.position + new Vector3(0, 0.5f, 0), Quaternion.Euler(90, 0, Random.Range(0, 360))).GetComponent<DecalAutoRemover>();
                drb.setRadius(radius);
            }
            ExplosionAreaTween eat = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/" + myShockwave, transform.position + new Vector3(0, 0.1f, 0), Quaternion.Euler(90, 0, Random.Range(0, 360))).GetComponent<ExplosionAreaTween>();
            eat.setRadius(radius);
            startTime = EvilTimer.gameplayTimer.time;
            EvilAudioManager.Self.PlaySFX3D("3DSOUND", myExplosionSFX, transform.position, EvilAudioManager.LoopType.NoLoop);

            // Collects colliders on the character and pickable layers within the radius into the
            // shared detectedColliders buffer. Each hit is handled separately.
            int numberOfCollisions = Physics.OverlapSphereNonAlloc(transform.position, radius, GameOptions.detectedColliders, (1 << GameOptions.characterLayer) | (1 << GameOptions.pickableLayer));
            for(int i = 0; i < numberOfCollisions; i++){
                ObjectController oc = SceneManager.GetRootGameObject(GameOptions.detectedColliders[i].transform).GetComponent<ObjectController>();
                if (oc == null)
                    continue;
                DamageReceiver dr = oc.GetComponent<DamageReceiver>();
                // Objects in the avoid list are skipped, whether they are characters or loose
                // objects.
                if (objectsToAvoid.Contains(oc))
                    continue;
                // Receivers with a connected character take damage; everything else is treated as
                // a loose physics object.
                if (dr != null && dr.hasCharConnected)
                {
                    bool mightBeHit = false;
                    if (hittableTags == null || hittableTags.Length == 0)
                    {
                        mightBeHit = true;
                    }
                    else
                    {
                        for (int t = 0; t < hittableTags.Length; t++)
                        {
                            if (dr.gameUnit.isTagged(hittableTags[t]))
                            {
                                mightBeHit = true;
                                break;
                            }
                        }
                    }
                    if (mightBeHit)
                    {
                        // CanDamageStunned lets the blast hurt stunned targets. Knockback is
                        // applied only when damage was actually inflicted. It points from the
                        // centre to the target, projected onto the XZ plane, and is scaled by
                        // explosionKnockback.
                        DamageOutcome outcome = damageDealer.dealDamage(dr, GameOptions.detectedColliders[i].transform.position, DamageDealer.HitFlags.CanDamageStunned);
                        if (DamageReceiver.hasInflictedDamage(outcome))
                        {
                            dr.characterController.knockForce = UtilityMethods.projectOnPlaneXZ(dr.transform.position - transform.position, true) * GameOptions.Self.explosionKnockback;
                        }
                    }
                }
                else
                {
                    // One unit of upward lift is added, so loose objects are thrown up and out.
                    // Power falls linearly with this lifted distance. With radius 4 and a body 2
                    // units away at the same height, |dir| = √5 ≈ 2.24 and power ≈ 0.44 ×
                    // baseExplosionPower. VelocityChange ignores mass, and a random spin of up to
                    // one unit about Z is added.
                    Vector3 dir = GameOptions.detectedColliders[i].transform.position - transform.position + Vector3.up;
                    float power = GameOptions.Self.baseExplosionPower * ((radius - dir.magnitude) / radius);
                    Rigidbody rb = oc.GetComponent<Rigidbody>();
                    rb.AddForce(dir.normalized * power, ForceMode.VelocityChange);
                    rb.AddTorque(new Vector3(0, 0, Random.Range(-1f, 1f)), ForceMode.VelocityChange);
                }
            }
            // Clearing the avoid list here limits it to this one blast.
            objectsToAvoid.Clear();
        }

        if (currentLight)
        {
            // The light fades from 0.5 intensity to 0 over half a second after the blast, because
            // Lerp clamps its factor.
            float t = Mathf.Lerp(1, 0, (EvilTimer.gameplayTimer.time - startTime) * 2f);
            currentLight.intensity = t * 0.5f;
        }
    }

    public void setupExplosionParameters(int _impactPower, int _stunPower, string _onHitPerks, AreaOfEffect aoE, ExplosionType type, int element, CharacterController owner, GameUnit ownerGameUnit, List<string> hitTags)
    {
        // Converts the tag list to an array before calling the full overload. A null list means no
        // tag filter.
        if (hitTags != null)
        {
            setupExplosionParameters(_impactPower, _stunPower, _onHitPerks, aoE, type, element, owner, ownerGameUnit, hitTags.ToArray(), objectsToAvoid, false);
        }
        else
        {
            setupExplosionParameters(_impactPower, _stunPower, _onHitPerks, aoE, type, element, owner, ownerGameUnit, (string[])null);
        }
    }

    public void setupExplosionParameters(int _impactPower, int _stunPower, string _onHitPerks, AreaOfEffect aoE, ExplosionType type, int element, CharacterController owner, GameUnit ownerGameUnit, string[] hitTags = null, List<ObjectController> _objectsToAvoid = null, bool denyDecal = false)
    {
        if (_objectsToAvoid != null)
            objectsToAvoid.AddRange(_objectsToAvoid);

        if (damageDealer == null)
        {
            Debug.LogError("Object " + this.name + " was missing Damage Dealer");
        }
        else
        {
            damageDealer.trueDealer = owner;
            if (owner == null)
            {
                damageDealer.trueDealerGameUnit = null;
            }
            else
            {
                damageDealer.trueDealerGameUnit = ownerGameUnit;
            }
        }
        explosionElement = element;
        hittableTags = hitTags;
        impactPower = _impactPower;
        stunPower = _stunPower;
        // Area maps to an index into explosionRadiuses as Small 0, Medium 1, Large 2. The owner's
        // game unit is stored only when an owner is given. Each type selects its child, sound,
        // shockwave prefab and a random decal from its list. An empty list or denyDecal leaves
        // myDecal empty, and Update then skips the decal.
        radius = GameOptions.Self.explosionRadiuses[(int)aoE - 1];
        onHitPerks = _onHitPerks;
        switch (type)
        {
            case ExplosionType.Air:
                enabledChild = airExpVisual;
                myExplosionSFX = airExpAudio[(int)aoE - 1];
                myShockwave = "ExplosionShockwaveAir";
                if (airDecals.Count > 0 && denyDecal == false)
                {
                    myDecal = airDecals[Random.Range(0, airDecals.Count)];
                }
                else
                {
                    myDecal = string.Empty;
                }
                break;
            case ExplosionType.Fire:
                enabledChild = fireExpVisual;
                myExplosionSFX = fireExpAudio[(int)aoE - 1];
                myShockwave = "ExplosionShockwaveFire";
                if (fireDecals.Count > 0 && denyDecal == false)
                {
                    myDecal = fireDecals[Random.Range(0, fireDecals.Count)];
                }
                else
                {
                    myDecal = string.Empty;
                }
                break;
            case ExplosionType.Slime:
                enabledChild = slimeExpVisual;
                myExplosionSFX = slimeExpAudio[(int)aoE - 1];
                myShockwave = "ExplosionShockwaveSlime";
                if (slimeDecals.Count > 0 && denyDecal == false)
                {
                    myDecal = slimeDecals[Random.Range(0, slimeDecals.Count)];
                }
                else
                {
                    myDecal = string.Empty;
                }
                break;
            case ExplosionType.Ice:
                enabledChild = iceExpVisual;
                myExplosionSFX = iceExpAudio[(int)aoE - 1];
                myShockwave = "ExplosionShockwaveIce";
                if (iceDecals.Count > 0 && denyDecal == false)
                {
                    myDecal = iceDecals[Random.Range(0, iceDecals.Count)];
                }
                else
                {
                    myDecal = string.Empty;
                }
                break;
            case ExplosionType.Magic:
                enabledChild = magicExpVisual;
                myExplosionSFX = magicExpAudio[(int)aoE - 1];
                myShockwave = "ExplosionShockwaveMagic";
                if (magicDecals.Count > 0 && denyDecal == false)
                {
                    myDecal = magicDecals[Random.Range(0, magicDecals.Count)];
                }
                else
                {
                    myDecal = string.Empty;
                }
                break;
        }
        // The child scales with the area value, 1 for Small and 3 for Large. Its animator is
        // registered, and its light, if any, reaches 1.5 × radius, so radius 3 gives range 4.5.
        enabledChild.transform.localScale = Vector3.one * (int)aoE;
        GamePlayManager.registerAnimator(enabledChild.GetComponent<Animator>());
        currentLight = enabledChild.GetComponent<Light>();
        if (currentLight)
        {
            currentLight.range = 1.5f * radius;
        }
    }

    void OnDisable()
    {
        // Hides and unregisters the chosen child and forgets it, so the next enable cycle needs a
        // fresh setup call.
        if (enabledChild != null)
        {
            enabledChild.SetActive(false);
            GamePlayManager.unregisterAnimator(enabledChild.GetComponent<Animator>());
            enabledChild = null;
        }
    }
}
