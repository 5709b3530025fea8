/*
 * Animates a projector each frame, all timed by the gameplay timer. It can rotate the projector,
 * size it along a curve, cycle its hue, and size it from its height above the map.
 */
using UnityEngine;

public class ProjectorAnimator : MonoBehaviour {
	public bool refreshVisibilityEveryFrame = false;
	
	Projector proj;
	float baseSize;
	
	HSBColor currentColor;
	
	public bool rotate = false;
	public Vector3 angularSpeed = Vector3.zero;
	
	public bool rotateSize = false;
	public float resizeSpeed;
	public AnimationCurve rotateSizeFunction;
	
	public bool rotateColor = false;
	public float rotateColorSpeed;

	public bool sizeByRange = false;
	public AnimationCurve sizeByRangeFunction;
	
	int colorPropertyId;
	
	Material materialCopy;
	
	float functionPoint;
	
	void Start() {
		proj = GetComponent<Projector>();
		
		baseSize = proj.orthographicSize;
		if (rotateColor) {
			// The material is copied so hue changes affect only this projector.
			materialCopy = new Material(proj.material);
			proj.material = materialCopy;
			currentColor = new HSBColor(proj.material.GetColor("_Color"));
		}
		colorPropertyId = GameOptions.shaderPropertyId_Color;
	
	}
	
	void Update () {
		if (rotate) {
			transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles + angularSpeed * EvilTimer.gameplayTimer.deltaTime);
		}
		
		if (rotateSize) {
			functionPoint += resizeSpeed * EvilTimer.gameplayTimer.deltaTime;

			// Size is the starting size times the curve at an ever-growing point, e.g. base 2 and
			// a curve value of 1.5 give 3.
			proj.orthographicSize = baseSize * rotateSizeFunction.Evaluate(functionPoint);
		}
		
		if (rotateColor) {
			float hueValue = currentColor.h + rotateColorSpeed * EvilTimer.gameplayTimer.deltaTime;
			// Hue wraps past 1, e.g. 0.95 + 0.1 becomes 0.05.
			if (hueValue > 1)
				hueValue--;
			currentColor.h = hueValue;
			
			materialCopy.SetColor(colorPropertyId, HSBColor.ToColor(currentColor));
		}

		if (sizeByRange) {
			RaycastHit rayHit;
			// Casts up to 50 units down onto the map layer. On a miss, Update returns here and
			// skips the visibility refresh below.
			if (!Physics.Raycast(transform.position, Vector3.down, out rayHit, 50, 1 << GameOptions.mapLayer))
				return;
			float range = Mathf.Abs(transform.position.y - rayHit.point.y);		
			proj.orthographicSize = baseSize * sizeByRangeFunction.Evaluate(range);
		}

		if (refreshVisibilityEveryFrame) {
			proj.enabled = false;
			proj.enabled = true;
		}
	}
}
