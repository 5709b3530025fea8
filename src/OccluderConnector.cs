/*
 * Keeps a placed occluder's serializable record in step with its object: every frame it copies
 * position, Euler rotation and local scale into the shared Occluder instance.
 */
using UnityEngine;







public class OccluderConnector : MonoBehaviour {

	public NavmeshBehaviour.Occluder occluder;

    void Update()  {
        occluder.x = transform.position.x;
        occluder.y = transform.position.y;
        occluder.z = transform.position.z;
        occluder.rx = transform.rotation.eulerAngles.x;
        occluder.ry = transform.rotation.eulerAngles.y;
        occluder.rz = transform.rotation.eulerAngles.z;
        occluder.sx = transform.localScale.x;
        occluder.sy = transform.localScale.y;
        occluder.sz = transform.localScale.z;
    }

}
