/*
 * Bobs the object along direction around the position recorded on its third LateUpdate, scaling
 * direction by (cos(time*timeMul)+1)/4, which runs from 0 to 0.5. With shake off, it eases back
 * towards that recorded position.
 */
using UnityEngine;

public class shakatore : MonoBehaviour {

    Vector3 original;
    int n;
    public float timeMul = 25f ;
    public Vector2 direction=(Vector2)(Vector3.right*0.01f) ;
    public bool shake=true;
    // Use this for initialization
    void Start () {

    }

    void LateUpdate() {
        n++;
        if (n == 3)
        {
            original = transform.position;
            foreach(UIWidget w in gameObject.GetComponentsInChildren<UIWidget>()){
                w.updateAnchors = UIRect.AnchorUpdate.OnEnable;
            }
        }
        if (n>2){
            if (shake) transform.position = original + (Vector3)direction * ((Mathf.Cos(Time.time * timeMul) + 1) / 4);
            else transform.position = Vector3.Lerp(transform.position, original, .1f * Time.deltaTime);
        }
    }
}
