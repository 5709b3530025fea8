/*
 * Logic-graph block that runs a named camera along a registered spline. On activation it looks up
 * the spline game unit, fits the requested start and end nodes to the path's point count, and asks
 * the camera manager to follow the path for the given time. It keeps the returned easing so that
 * the easing's completion can fire the End socket and reset can cancel it.
 */
using UnityEngine;

// blocco che fa eseguire un cammino ad una telecamera
[System.Serializable]
public class LEBCameraFollowPath : LEBlock {

	Easing easing;

	public LEBCameraFollowPath() { }

	public override void setup() {
		addProperty("Name", LEBlockPropertyType.PTString);		
		addProperty("SplineName", LEBlockPropertyType.PTString);
		addProperty("Time", LEBlockPropertyType.PTFloat);
		addProperty("AlignWithSpeed", LEBlockPropertyType.PTBool);
		addProperty("StartNode", LEBlockPropertyType.PTFloat);
		addProperty("EndNode", LEBlockPropertyType.PTFloat);
		addSocket("End", LESocketType.Multiple, null, LESocketMode.Out);
	}

    public override bool onActivate() {
		// acquisisce riferimento allo script di percorso
		GameUnitConnector splineConnector = SceneManager.Self.getRegisteredGameUnit(getPropertyString("SplineName"), "spline");
		if(splineConnector == null) {
			Debug.LogError("connector not found: " + getPropertyString("SplineName"));
			return false;
		}
		PathScript splineScript = splineConnector.GetComponent<PathScript>();
		if(splineScript == null) {
			Debug.LogError("PathScript not found: " + getPropertyString("SplineName"));
			return false;
		}
		float startNode = getPropertyFloat("StartNode");
		float endNode = getPropertyFloat("EndNode");
		// adatta i nodi negativi
		// nodo a partire dalla fine
		if(startNode < 0) {
			// A negative start counts back from the end. With 10 path points, -1 becomes 10-2-1 =
			// 7. Any value still below 1 is then raised to 1.
			startNode = splineScript.path.Count-2+startNode;
		}
		if(startNode < 1) {
			startNode = 1;
		}
		if(endNode < 0) {
			endNode = splineScript.path.Count-2+endNode;
		}
		if(endNode < 1) {
			// An end of zero, or one still below 1 after the negative adjustment, means the last
			// usable node, Count-2. That is 8 for a path of 10 points.
			endNode = splineScript.path.Count-2;
		}
		
		// avvia la camera
		easing = CameraManager.Self.followPath(
			getPropertyString("Name"),
			splineScript,
			getPropertyFloat("Time"),
			getPropertyBool("AlignWithSpeed")
		);
		if(easing != null) {
			easing.pathStartEndNodes(startNode, endNode);
			easing.setOnEasingComplete(delegate(Easing es) {
				propagate("End", true, null);
			});
		}
		
		// Returns false whether or not the camera started. In LEState.onActivate a true result
		// would stop the state's later blocks from activating.
		return false;
	}

	public override string stringInfo() {
		return "CameraFollowPath: " + getPropertyString("Name");
	}

	public override void reset(bool reinitialize) {
		// cancella eventuali easing
		if(easing != null) {
			// Drops the running easing at once so that a reset graph does not later fire End from
			// an old path.
			EasingManager.removeEasingImmediate(easing);
		}
		easing = null;
	}
}
