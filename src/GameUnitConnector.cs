using UnityEngine;
using System.Collections.Generic;

public class GameUnitConnector : LogicEngine
{
	public delegate void OnRemoved( GameObject go );

	public GameUnit gameUnit;

	public List<IMessageReceiver> messageReceivers=new List<IMessageReceiver>();

	//the ai attached
	public string aiFileName;

	//flags handled by LogicEngine
	public bool restartAi;
	private bool restartAiPaused=false;

	public bool isLogicPaused {
		get { return logicGraph.pauseLogic; }
	}

	private bool aiUpdateDone = true;

	private float aiUpdateDelay;
	private float _aiUpdateDelayOffset=0;

	private float aiUpdateDelayOffset=0;

	private const float aiCicleTime=0.2f;
	
	private float resumeTime=0;

	public bool stackable {
		// A unit is stackable only when stat group 14, entry 124 is exactly 1.0.
		get {return this[14][124].asFloat==1.0f;}
	}

	void Start() {
		// A random offset in [0, 0.2) spreads units so they don't all run their AI in the same
		// frame.
		_aiUpdateDelayOffset=Random.Range(0f,aiCicleTime);
	}

	public override void onMessageReceived(MDMessage message) {
		
		base.onMessageReceived(message);

		foreach(IMessageReceiver receiver in messageReceivers)
			if (receiver!=null)
				receiver.onMessageReceived(message);

	}
	
	public event OnRemoved onRemoved;

	protected override void OnDestroy() {
		if (this.onRemoved != null)
			this.onRemoved (this.gameObject);
		
		// Assumes gameUnit and its rpgUnit are set; a connector destroyed before being filled
		// would throw here.
		gameUnit.rpgUnit.OnDestroy();
		
		base.OnDestroy ();
	}

	public void loadAI(string _aiFileName, bool paused=false) {
		aiFileName=_aiFileName;
		restartAi=true;
		restartAiPaused=paused;

		_loadAI ();
	}

	public bool checkStat(int groupID, int ID) {
		return this.gameUnit.checkStat (groupID, ID);
	}
	
	public bool checkStatGroup(int groupID) {
		return this.gameUnit.checkStatGroup (groupID);
	}

	public void _loadAI() {

		//prevents double restart (starter calls this function on loadAI and Update)
		if (restartAi == false)
			return;

		restartAi=false;
		initEngine(aiFileName);

		if (startEngine ("InitState")) 
			if (restartAiPaused)
				logicGraph.pause ();
	}

	public void resumeAi() {
		restartAiPaused = false;
		// For the next second after resuming, Update runs the AI every frame instead of on the
		// 0.2s cycle.
		this.resumeTime=EvilTimer.gameplayTimer.time;
		
		if (hasEngine)
			logicGraph.resume ();
	}
	
	public void pauseAi() {
		restartAiPaused = true;
		
		if (hasEngine)
			logicGraph.pause ();
	}

	void Update() {

		Gameplay gp= GamePlayManager.Self.getGameplay();
		
		//i gameplay serializzati con l'editor non hanno modo di stoppare questo flag, forse perchè non c'è
		//stata una deserializzazione effettiva ma servirebbe una verifica piu approfondita
		if (gp != null && !gp.gameStarted)
			return;

		//local updating
		bool updateDelta=EvilTimer.gameplayTimer.time - resumeTime < 1;

		// Each 0.2s cycle: once the delay runs out the cycle is rearmed, then after the per-unit
		// offset the AI runs one time. E.g. offset 0.05 runs it 0.05s into every cycle.
		if ((aiUpdateDelayOffset<=0 && !aiUpdateDone) || updateDelta) {
			_loadAI (); //start the logic if not already running 
			updateAI (updateDelta); //call update the logic runner, but this must called once by frame
			aiUpdateDone=true;
		}
		else if (aiUpdateDelay<=0) {
			aiUpdateDone=false;
			aiUpdateDelay=aiCicleTime;
			aiUpdateDelayOffset=_aiUpdateDelayOffset;
		}

		// Timers use the gameplay timer, so they stop advancing while gameplay time is stopped.
		float tmp=EvilTimer.gameplayTimer.deltaTime;

		aiUpdateDelay-=tmp;
		aiUpdateDelayOffset-=tmp;
	}

	void LateUpdate() {
		if (gameUnit!=null)
			gameUnit.lateUpdate ();
	}

	public TorletraStatGroup this [int key]  {
		get { return gameUnit[key]; }
	}

	void OnTriggerEnterEx(Collider other) {
		SendMessage ("OnTriggerEnter", other);
	}

	void OnTriggerExitEx(Collider other) {
		SendMessage ("OnTriggerExit", other);
	}
}
