/*
 * Test component that creates an empty graph bound to itself on Start and draws the graph editor
 * for it on each GUI pass.
 */
using UnityEngine;

public class LogicTest : LogicEngine {
	private LogicEngineEditor editor;
	
	public float panx;
	public float pany;
	public float scale;
	
	void Start() {
		logicGraph=new LogicEngineGraph();
		logicGraph.myEngine=this;
		editor=new LogicEngineEditor(logicGraph,this);
	}
	
	public void OnGUI() {
		editor.drawEditor(0,0);
	}
}
