/*
 * Serializable logic graph: its named elements, their editor layout and exposed properties, plus
 * runtime queues that drive execution. Elements schedule activations, deactivations and messages
 * as pooled queue items. processQueue drains the items present when it starts, then activates
 * elements queued by name, then recurses into each subgraph. loadFromFile deserializes a .logic
 * file through a static byte cache, or takes a graph from the pooler when pooling is on. Runtime
 * fields are not serialized, so initData must run after deserializing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;

[System.Serializable]
public class LogicEngineGraph  {
    /// <summary>
    /// MustReInitialize is set by reset(true), so the next init passes true to each element's init.
    /// </summary>
    private enum InitState {
		NotInitialized,
		Initialized,
		MustReInitialize
	}

	/// <summary>
	/// Raw file bytes keyed by short file name and shared across graphs, so outside the editor GUI
	/// each file is read from disk once.
	/// </summary>
	static Dictionary<string,byte[]> logicFilesCache=new Dictionary<string,byte[]>();
	/// <summary>
	/// Shared loader that uses the same surrogate selector as saveToFile, so saved files load back.
	/// </summary>
	static BinaryFormatter formatter=new BinaryFormatter { SurrogateSelector=new TypeSerializationSurrogate() };
		
	LogicEngineGraph.InitState initState=InitState.NotInitialized;
	
	public Dictionary<string,LEGraphElement> graphElements;
	public Dictionary<string,LEElementDrawInfo> elementDrawInfo;
	public List<LEBProperty> exposedProperties;
		
	/// <summary>
	/// Keyed by the hash of the element name; activation, deactivation and removeGraphElement all
	/// use this same key.
	/// </summary>
	[System.NonSerialized]public Dictionary<int,LEGraphElement> activeElements;
	[System.NonSerialized]public Queue<LEActionQueueItem> actionQueue;
	/// <summary>
	/// Element names filled by scheduleActivation(string) and drained after the item queue in
	/// processQueue.
	/// </summary>
	[System.NonSerialized]public Queue<string> activationQueue;
	public delegate void AdditionalReset(LogicEngineGraph graph);
	[System.NonSerialized]public LogicEngine myEngine;
	[System.NonSerialized]public GameObject myPrefab;
        
	[System.NonSerialized]public bool pauseLogic;
	[System.NonSerialized]public string filename;
	
	/// <summary>
	/// While set, both scheduleActivation overloads drop the request.
	/// </summary>
	public bool recycled;
	/// <summary>
	/// Called once by the next reset(true), then cleared.
	/// </summary>
	public AdditionalReset additionalReset;
	
	private int initNum;
	/// <summary>
	/// Countdown of the queue items processQueue still has to handle in this pass.
	/// </summary>
	private int actionsForThisFrame;
	
	public LogicEngineGraph() {
		graphElements=new Dictionary<string,LEGraphElement>();
		// The runtime queues are also created in initData, because BinaryFormatter does not run
		// constructors when deserializing.
		initData();
	}
	
	/// <summary>
	/// Highest window id in the layout; 0 when there is no layout or it is empty.
	/// </summary>
	public int getMaxDrawStateID() {
		if (elementDrawInfo==null)
			return 0;
		
		int res=0;
		foreach(KeyValuePair<string,LEElementDrawInfo> sdi in elementDrawInfo)
			res=Mathf.Max(res,sdi.Value.windowID);
		return res;		
	}

	public void initData() {
		activeElements=new Dictionary<int,LEGraphElement>();
		actionQueue=new Queue<LEActionQueueItem>();
		activationQueue=new Queue<string>();		
	}
	
	[OnDeserialized()]
	void onDeserialized(StreamingContext sc) {
		initState=InitState.NotInitialized;
	}
	
	public void init() {
		if (elementDrawInfo==null)
			elementDrawInfo=new Dictionary<string,LEElementDrawInfo>();
	
		if (exposedProperties==null)
			exposedProperties=new List<LEBProperty>();
			
		// The Initialized state does nothing here, so repeated init calls leave elements alone
		// until a reset(true) or a new load.
		switch(initState) {
			case InitState.NotInitialized:
				foreach(LEGraphElement lege in graphElements.Values) {
					lege.init(false);
				}
			break;
			
			case InitState.MustReInitialize:
				foreach(LEGraphElement lege in graphElements.Values) {
					lege.init(true);
				}			
			break;
		
		}
	
		initState=InitState.Initialized;
	}
	
	/// <summary>
	/// Clears the queues and the active set. Without reInitialize, each element gets reset(false).
	/// With it, subgraphs are reset (and, when pooling in play, hand their graphs back to the
	/// pooler), probe links are cut, and other elements get reset(true).
	/// </summary>
	public void reset(bool reInitialize=false) {
		actionsForThisFrame=0;
		actionQueue.Clear();
		activeElements.Clear();
		activationQueue.Clear();
		
		if (reInitialize) {
			
			if (additionalReset!=null) {
				additionalReset(this);
				additionalReset=null;
			}
			
			initState=InitState.MustReInitialize;
			foreach(KeyValuePair<string,LEGraphElement> kvp in graphElements) {				
				if (kvp.Value as LESubGraph!=null) {
					LESubGraph subGraph=((LESubGraph)kvp.Value);		
					
					// When pooling, the subgraph's graph returns to the pooler and the reference
					// is set to null, so a graph must be obtained again before the subgraph runs.
					if (Application.isPlaying && !EditorGui.singletonExists && GameOptions.Self.logicPoolingEnabled) {
						if (subGraph.myGraph!=null) {
							LogicEngineGraphsPooler.recycleStackElement(subGraph.myGraph);
							subGraph.reset(true);
							subGraph.myGraph=null;
						}		
					} else {		
                    	subGraph.reset(true);
					}
                } else if (kvp.Value as LEProbe!=null) {
                    //pulisco le connessioni con le sonde variabili.
                    LEProbe pb=kvp.Value as LEProbe;
                    // Probe elements are not reset; only their socket links or wired variable are
                    // dropped.
                    pb.inoutSocket.linkedSockets.Clear();
                } else if (kvp.Value as LEVProbe!=null) {
                    LEVProbe pb=kvp.Value as LEVProbe;
                    pb.probeVariable=null;
                } else
					kvp.Value.reset(true);
			}			
		} else {
			foreach(KeyValuePair<string,LEGraphElement> kvp in graphElements)
				kvp.Value.reset(false);
		}
	}
	
	public void pause() {
		pauseLogic=true;
	}
	
	/// <summary>
	/// Runs a pending init, then resumes nested subgraphs. The exact type comparison skips
	/// subclasses of LESubGraph.
	/// </summary>
	public void resume() {
		pauseLogic=false;

		if (initState!=InitState.Initialized)
			init();

		foreach(string key in graphElements.Keys) {
			if (graphElements[key].GetType()==typeof(LESubGraph)) {
				((LESubGraph)graphElements[key]).resume();
			}
		}
	}
	
	public void scheduleActivation(LEGraphElement target, object param=null) {
		// Ignored without a message on a recycled graph, whereas the string overload logs an
		// error.
		if (recycled) return;

		actionQueue.Enqueue(LEActionQueueItem.activate(target,param));
	}
		
	public void scheduleActivation(string target) {
		if (recycled) {
			Debug.LogError("Activation on recycled graph");
			return;
		}	
		
		activationQueue.Enqueue(target);
	}

	public void scheduleMessage(MDMessage message) {
		// Messages that arrive while paused are dropped, not deferred; activations and
		// deactivations are still queued.
		if (pauseLogic)
			return;
			
		actionQueue.Enqueue(LEActionQueueItem.message(message));
	}
	
	public void scheduleDeactivation(LEGraphElement target) {
		actionQueue.Enqueue(LEActionQueueItem.deactivate(target));
	}
	
	public void processQueue(bool disableOptimization=false) {	        
        if (pauseLogic)
			return;
			
		//La singola specializzazione di un evento può accodarne un'altra su uno stato a valle, che viene eseguita prima del messaggio.
		actionsForThisFrame=actionQueue.Count;
		while(actionsForThisFrame>0) {
			actionsForThisFrame--;
			LEActionQueueItem lecc=actionQueue.Dequeue();
			switch (lecc.actionType) {
				case LEActionQueueType.Activate:
					// The element is stored before _onActivate so later messages reach it, and
					// activeParam is set first so the element can read it while activating.
					activeElements[lecc.targetState.name.GetHashCode()]=lecc.targetState;
                    lecc.targetState.activeParam=lecc.param;
					lecc.targetState._onActivate();
					break;

				case LEActionQueueType.Deactivate:
					// activeParam is cleared only after _onDeactivate, so the element still sees
					// its parameter while deactivating.
					activeElements.Remove(lecc.targetState.name.GetHashCode());
					lecc.targetState._onDeactivate();
                    lecc.targetState.activeParam=null;
					break;

				case LEActionQueueType.Message:
					// Every active element receives the message. Scheduling from a handler only
					// touches the queue, so it leaves this enumeration intact; changing
					// activeElements directly here would break it.
					foreach(KeyValuePair<int,LEGraphElement> kvp in activeElements) {
						kvp.Value._onMessageReceived(lecc.messageToDispatch);
					}
					break;
				default:
					Debug.Log("oh oh!");
					break;
			}
			
			// Each item returns to the shared pool once handled, and the reference must not be
			// used afterwards.
			LEActionQueueItem.clear(lecc);
			if (disableOptimization)
				actionsForThisFrame=actionQueue.Count;
		}
		
		//gestione attivazione differita
		int aq=activationQueue.Count;
		for (int i=0;i<aq;i++) {
			string aqi=activationQueue.Dequeue();
			LEGraphElement state;
			if (graphElements.TryGetValue(aqi,out state)) {
				activeElements[aqi.GetHashCode()]=state;
				state._onActivate();
			}
		}
		
		//le azioni degli stati dei sottografi devono essere processare!
		foreach(KeyValuePair<string,LEGraphElement> kvp in graphElements) {
			LESubGraph sg=kvp.Value as LESubGraph;
			if (sg!=null) {
				sg.processQueue(disableOptimization);
			}
		}	
		
	}
	
	/// <summary>
	/// True when the name is free.
	/// </summary>
	public bool checkSGName(string name) {
		//mi assicuro che nessuno stato contenga name
		return !graphElements.ContainsKey(name);
	}
	
	/// <summary>
	/// A repeated add is ignored. A non-empty name renames the property object itself, which every
	/// holder of that object will see.
	/// </summary>
	public void exposeProperty( LEBProperty prop, string name="") {
		if (exposedProperties.Contains(prop)) {
			return;		
		}
			
		if (name!=string.Empty)
			prop.name=name;
		
		exposedProperties.Add(prop);
	}
		
	public void hideProperty(LEBProperty prop) {
		exposedProperties.Remove(prop);
	}
	
	public bool isPropertyExposed(LEBProperty prop) {
		return exposedProperties.Contains(prop);
	}
	
	/// <summary>
	/// Fails on a duplicate name. Sets the back reference that variables use to reach the engine.
	/// </summary>
	public bool addGraphElement(LEGraphElement sta) {
		if (!checkSGName(sta.name)) return false;
		graphElements[sta.name]=sta;
		sta.parentGraph=this;
		return true;
	}
	
	public void removeGraphElement(LEGraphElement sta) {
		sta.unload();
		elementDrawInfo.Remove(sta.name);
		activeElements.Remove(sta.name.GetHashCode());
		graphElements.Remove(sta.name);	
	}
	
	/// <summary>
	/// Fails only when the element is not stored under its current name.
	/// </summary>
	public bool renameState(LEGraphElement sta, string newName) {
		if (!graphElements.ContainsKey(sta.name)) {
			return false;
		}
		graphElements.Remove(sta.name);
		sta.name=newName;
		
		graphElements[sta.name]=sta;
		return true;
	}
	
	public bool serializeToString() {
		return true;
	}
	
	public LEState findStateByName(string name) {
		if (graphElements.ContainsKey(name))
			return graphElements[name] as LEState;
		
		return null;
	}
	
	/// <summary>
	/// Adds the .logic extension and the streaming-assets AI folder when they are missing, so
	/// "boss" becomes streamingAssets/aiPath/boss.logic. FileMode.Create overwrites any existing
	/// file.
	/// </summary>
	public static void saveToFile(string filename, LogicEngineGraph graph) {
		if (GameOptions.Self.debugFileSystem)
			Debug.Log("LOGICENGINEGRAPH -> saveToFile: "+filename);

		if (!filename.EndsWith(".logic"))
			filename+=".logic";
		
		if (!filename.StartsWith(Application.streamingAssetsPath +"/"+GameOptions.aiPath+"/"))
			filename=Application.streamingAssetsPath +"/"+GameOptions.aiPath+"/"+filename;
		
		FileStream fs = new FileStream(filename, FileMode.Create);
		BinaryFormatter formatter = new BinaryFormatter();
		formatter.SurrogateSelector = new TypeSerializationSurrogate();
		formatter.Serialize(fs, graph);		
		fs.Close();
	}
	
	public static LogicEngineGraph loadFromFile(string _filename, LogicEngine targetEngine=null) {
		
		LogicEngineGraph graph;

		// With pooling in play, the pooler is given the name exactly as passed, with no path
		// added. The graph is reset without reinitializing and returned before any file handling.
		if (Application.isPlaying && !EditorGui.singletonExists && GameOptions.Self.logicPoolingEnabled) {
			if (!LogicEngineGraphsPooler.getGraph(_filename,out graph))
				return null;
			
			graph.reset(false);
			graph.myEngine=targetEngine;
			return graph;
		}

		if (!_filename.EndsWith(".logic"))
			_filename+=".logic";
		
		if (!_filename.StartsWith(Application.streamingAssetsPath +"/"+GameOptions.aiPath+"/")) {
			_filename=Application.streamingAssetsPath +"/"+GameOptions.aiPath+"/"+_filename;
		}
		
		// Name relative to the AI folder; it is the cache key and is stored in graph.filename.
		string shortFilename=_filename.Replace(Application.streamingAssetsPath +"/"+GameOptions.aiPath+"/",string.Empty);

		try {
			// A missing file is only logged here; loading still goes on, from the cache if it
			// holds this name.
			if (!File.Exists(_filename))
				Debug.LogError("Errore di logica case sensitive, CORREGGERE: "+_filename);
			
			Stream st;
			byte[] data;
			bool cacheWasPresent=logicFilesCache.TryGetValue(shortFilename,out data);
			// In the editor GUI the file is always reread and the cache is neither read nor
			// filled; elsewhere the first read fills the cache.
			if (EditorGui.singletonExists || !cacheWasPresent) { //serve sempre aggiornato se editato!
				st=EvilFileSystem.Self.FileOpen(_filename, FileMode.Open, FileAccess.Read, false);
				data=new byte[st.Length];
				st.Read(data,0,(int)st.Length);
				//logicFilesCache non va aggiornata! non vorrei che il play in editor sporcasse la cache per il play su telefono!
				if (!EditorGui.singletonExists)
	                logicFilesCache.Add(shortFilename,data);
                st.Close();
			}
			// Deserialization always reads from the byte array, whether it came from the cache or
			// from the file.
			st=new MemoryStream(data);
			graph = (LogicEngineGraph)formatter.Deserialize(st);
			st.Close();
			graph.filename=shortFilename;
		} catch (FileNotFoundException e) {
			Debug.LogError("file not found: "+e.FileName);
			graph=new LogicEngineGraph();
			graph.filename=shortFilename;
			
		} catch (Exception e) {
			Debug.LogError("file format error: "+_filename+"\n"+e);
			Debug.LogException(e);
			graph=new LogicEngineGraph();
			graph.filename=shortFilename;
		}
		
		// The runtime queues are not serialized, so they are recreated here. In play outside the
		// editor GUI, element init is not run here; resume runs it while it is still pending.
		graph.initData();
        //quando si è in editor bisogna inizializzare io la grafica, il logic init necessario è sempre allocato come prop.
        if (!Application.isPlaying || EditorGui.singletonExists)
		    graph.init();
		graph.myEngine=targetEngine;
		return graph;
	}
}
