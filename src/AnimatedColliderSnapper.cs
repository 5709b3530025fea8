using UnityEngine;

// Snaps the colliders of animated characters around 45 degree angles to perpendicular angles to make edges of corridors more predictable.
public class AnimatedColliderSnapper : MonoBehaviour {
	
	void LateUpdate() {
		// Picks whichever of 0, 180, -90 or 90 degrees is nearest the parent's rotation. With
		// exact ties, no branch matches and the rotation is left as it was.
		float angle0 = Quaternion.Angle(transform.parent.transform.rotation,Quaternion.identity);
		float angle1 = Quaternion.Angle(transform.parent.transform.rotation,Quaternion.Euler(0,0,-90));
		float angle2 = 180-angle0;
		float angle3 = 180-angle1;
				
		if(angle0<angle1 && angle0<angle3 && angle0<angle2) {
			transform.rotation = Quaternion.Euler(0,0,0);
		} else if(angle2<angle1 && angle2<angle3 && angle2<angle0){
			transform.rotation = Quaternion.Euler(0,0,180);
		} else if(angle1<angle0 && angle1<angle3 && angle1<angle2){
			transform.rotation = Quaternion.Euler(0,0,-90);
		} else if(angle3<angle1 && angle3<angle0 && angle3<angle2){
			transform.rotation = Quaternion.Euler(0,0,90);
		}
		
	}
}
