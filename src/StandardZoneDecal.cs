/*
 * Configures a pooled damage decal. Each pool activation disables the sibling AreaTrap; the first
 * setupDecal call after that re-enables it, sets the recycle and fade timers, scales the damage by
 * the active level tier and chooses the tags it hits. Further setupDecal calls before the next
 * activation do nothing.
 */
using UnityEngine;

/// <summary>
/// Script designed for decal that only inflict damage, work together with DecalAutoRemover and AreaTrap
/// </summary>
public class StandardZoneDecal : MonoBehaviour {
	
	[HideInInspector]
	CharacterController owner;
	public float duration = 0f;
	public float fadeTime = 0.5f;

	public float radius = 0f;
	public int damage = 0;
	public string perksToApply = null;
	public DamageReceiver.GameElementTypes element = DamageReceiver.GameElementTypes.None;

	public string hitTags;
	
	DecalAutoRemover decalAutoRemover;
	AreaTrap areaTrap;
	EffectRecycler recycler;

	void Awake(){
		decalAutoRemover = GetComponent<DecalAutoRemover>();
		areaTrap = GetComponent<AreaTrap>();
		recycler = GetComponent<EffectRecycler>();
	}

	void Start(){
		PooledObjectControllerBehaviour eidb = GetComponent<PooledObjectControllerBehaviour>();
		eidb.onActivation += onObjectActivated;
	}
	
	public void setupDecal(CharacterController _owner){
		if(areaTrap.disabled){
			areaTrap.disabled = false;
			owner = _owner;


			//update timers and areaTrap's parameters
			recycler.setRecycleTime(duration + fadeTime + 1f, false);
			// A radius of 0 leaves the remover's current radius in place.
			if (radius != 0f){
				decalAutoRemover.setRadius(radius);
			}
			decalAutoRemover.setFadeTimes(duration,duration+fadeTime);




			// Damage 10 at level tier 3 gives 30; the product is truncated to int when passed on.
			float damageValue =  damage*BelsalorGameplay.Self.activeLevel.levelConfiguration.levelTier;

			areaTrap.overrideTrapValues(0.5f,0f,(int)damageValue,0,perksToApply,(int)element);
			// hitTags is translated relative to the owner's game unit; the string[] overload below
			// uses its tags exactly as given.
			areaTrap.hittableTags = DamageDealer.friendOrFoeTagTranslator(owner.connector.gameUnit, hitTags);
		}
	}

    public void setupDecal(string[] _hitTags) {
        if (areaTrap.disabled) {
            areaTrap.disabled = false;
            owner = null;


            //update timers and areaTrap's parameters
            recycler.setRecycleTime(duration + fadeTime + 1f, false);
            if (radius != 0f) {
                decalAutoRemover.setRadius(radius);
            }
            decalAutoRemover.setFadeTimes(duration, duration + fadeTime);




            float damageValue = damage * BelsalorGameplay.Self.activeLevel.levelConfiguration.levelTier;

            areaTrap.overrideTrapValues(0.5f, 0f, (int)damageValue, 0, perksToApply, (int)element);
            areaTrap.hittableTags = _hitTags;
        }
    }

    /// <summary>
    /// Subscribed in Start; disabling the trap here is what lets the next setupDecal call take
    /// effect.
    /// </summary>
    void onObjectActivated(PooledObjectControllerBehaviour myself){
		//this object is new, it doesn't have any owner
		owner = null;
		if(areaTrap != null){
			areaTrap.disabled = true;
		}
	}
}
