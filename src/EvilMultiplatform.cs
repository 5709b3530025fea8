/*
 * Keeps one cached EvilMultiPlatform; Self returns the cache and searches the scene only while it
 * is null, so it can still return null.
 */
using UnityEngine;

public class EvilMultiPlatform : MonoBehaviour {

    protected static EvilMultiPlatform _self;

    public EvilMultiPlatform() { }

    public static EvilMultiPlatform Self {
        get {
            //first attempt: cache search
            if(_self == null) {
                //second attempt: use scene search
                _self = FindObjectOfType(typeof(EvilMultiPlatform)) as EvilMultiPlatform;
            }
            return _self;
        }
    }

    private void Start() {

    }
}
