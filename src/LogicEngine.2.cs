/*
 * Scene component that owns one logic graph. initEngine loads the graph, startEngine queues its
 * start state, incoming messages are queued on it, and each Update processes the queue, except the
 * very first Update, which is skipped. On destroy, the graph goes back to the pooler during play
 * when pooling is on, and the reference is dropped in every case.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

public class LogicEngine : SceneObject {
	private LogicEngineGraph _logicGraph;
	private bool firstFrame=true;

	public LogicEngineGraph logicGraph {
		get {
			return _logicGraph;
		}

		set {
			_logicGraph = value;
		}
	}

	public bool hasEngine {
		get {
			return _logicGraph!=null;
		}
	}

	public void initEngine(string filename) {
		logicGraph=LogicEngineGraph.loadFromFile(filename,this);
	}

	public bool startEngine(string startingState="InitState") {
		if (!hasEngine)
			return false;
		
		// The starting element must exist and be an LEState; otherwise nothing is queued and false
		// is returned.
		if (logicGraph.findStateByName(startingState)==null)
			return false;
		
		// Queued by name, so activation happens in the next processQueue pass, not here.
		logicGraph.scheduleActivation(startingState);
		return true;
	}

	public virtual void onMessageReceived(MDMessage message) {
		if (!hasEngine)
			return;
		
		logicGraph.scheduleMessage(message);
	}

	void Update() {
		//se non faccio un aggiornamento all'inizio, i sottografi non validi non vengono fatti cadere.
		if (firstFrame) {
			firstFrame=false;
			return;
		}

		updateAI(false);
	}

	public void updateAI(bool disableOptimization) {
		if (!hasEngine)
			return;
		
		logicGraph.processQueue(disableOptimization);
	}

	protected virtual void OnDestroy() {        
		// Nothing is pooled outside play mode or while the editor GUI exists.
		if (Application.isPlaying && !EditorGui.singletonExists && GameOptions.Self!=null && GameOptions.Self.logicPoolingEnabled && hasEngine) {
            LogicEngineGraphsPooler.recycleStackElement(logicGraph);
		}

		logicGraph=null;
	}
}
