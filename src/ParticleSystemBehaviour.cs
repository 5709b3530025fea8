/*
 * Exposes a logic-engine method that plays or stops the attached ParticleSystem; the callback is
 * not used.
 */
using UnityEngine;






[LogicEngineClass]
public class ParticleSystemBehaviour : MonoBehaviour {

	[LogicEngineMethod]
    public void emit(bool emit, LEBCallMethod.MessageCallback callback)
    {
        if (emit)
            GetComponent<ParticleSystem>().Play();
        else
            GetComponent<ParticleSystem>().Stop();
    }

}
