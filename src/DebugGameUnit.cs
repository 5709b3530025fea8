/*
 * Editor-only debugging overlay for game units. Middle-clicking a unit selects it, and OnGUI then
 * draws a draggable window listing its base or computed stats. When the unit has a
 * TargetingBehaviour, a second window shows its aggro and recent activations. Ticking a stat pins
 * it into a small box drawn over that unit's screen position, and the box stays after deselection
 * until its red button is pressed. Pins are stored twice, in debugStat for membership tests and in
 * debugStatList grouped per unit for drawing, and addToDebug and removeToDebug keep both in step.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A tool to debug gameUnits
/// </summary>
public class DebugGameUnit : MonoBehaviour {

	/// <summary>
	/// Set in Start only when running in the editor; anywhere else the object destroys itself and
	/// Self stays null.
	/// </summary>
	static public DebugGameUnit Self = null;

	public GameUnit gameUnit;
	
	/// <summary>
	/// Identifies one pinned stat by owner unit, group key, stat key and whether it reads
	/// computedStats instead of objectStats. As a struct it uses field-by-field equality, so a
	/// freshly built value matches the stored one in the HashSet.
	/// </summary>
	private struct DebugStat{
		public GameUnit gu;
		public int group;
		public int stat;
		public bool computed;
		public DebugStat(GameUnit _gu, int _group, int _stat, bool _computed) {
			gu = _gu;
			group = _group;
			stat = _stat;
			computed = _computed;
		}
	}
	/// <summary>
	/// Membership index of pinned stats, read by DoWindow to set each toggle's state.
	/// </summary>
	private HashSet<DebugStat> debugStat = new HashSet<DebugStat>();
	/// <summary>
	/// Pinned stats per unit, kept sorted by addToDebug; a unit's key stays after its list empties,
	/// and OnGUI skips empty lists.
	/// </summary>
	private Dictionary<GameUnit,List<DebugStat>> debugStatList = new Dictionary<GameUnit, List<DebugStat>>();
	/// <summary>
	/// Names passed to LogActivation since the current selection; cleared whenever the selection
	/// changes, and shown newest first, at most ten, in the AI window.
	/// </summary>
	private List<string> activationLog = new List<string>();

	//Window management
	private int width = 400;
	private int widthAi = 400;
	private Rect windowRect;
	private Rect windowRectAi;
	private bool tabComputedStats = false;

	/// <summary>
	/// Units whose pin box close button was clicked during this OnGUI pass; removal waits until
	/// drawing ends so no list is changed while it is being enumerated.
	/// </summary>
	private List<GameUnit> toRemove = new List<GameUnit>();
	private Vector2 scrollPos = Vector2.zero;
	/// <summary>
	/// TargetingBehaviour of the last unit hit by RaycastGameUnit; the AI window is drawn only when
	/// this is set.
	/// </summary>
	private TargetingBehaviour tb;

	//Called at the beginning of the game
	void Start () {
		//only used in the editor
		if (!Application.isEditor)
		{
			Destroy(gameObject);
			return;
		}
		Self = this;
		windowRect = new Rect(Screen.width - width,0,width,Screen.height);
		windowRectAi = new Rect(0,0,widthAi,Screen.height);
	}
	
	// Update is called once per frame
	void Update () {
		// Middle click toggles: with a unit selected it clears the selection, otherwise it picks
		// the unit under the cursor, and a miss leaves the log untouched. Ignored while the editor
		// GUI singleton exists.
		if (Application.isEditor && !EditorGui.singletonExists) {
			if (Input.GetKeyDown(KeyCode.Mouse2)) {
				if (gameUnit != null) {
					gameUnit = null;
					tb = null;
					activationLog.Clear();
				} else {
					GameUnit newGu = RaycastGameUnit();
					if (newGu != null) {
						gameUnit = newGu;
						activationLog.Clear();
					}
				}
			}
		}
	}

	public void LogActivation(string name) {
		activationLog.Add(name);
	}

	public GameUnit RaycastGameUnit() {
		if (CameraController.Self == null) {
			return null;
		}
		Ray ray = CameraController.Self.camera.ScreenPointToRay(Input.mousePosition);
		RaycastHit rch;
		// The trigger, gizmo and spline layer bits are combined and then inverted, so the ray can
		// hit every layer except those three.
		int triggerMask = 1 << GameOptions.triggersLayer;
		int gizmoMask = 1 << GameOptions.gizmoLayer;
		int splineMask = 1 << GameOptions.splinesLayer;
		int layerMask = triggerMask | gizmoMask | splineMask;
		if (Physics.Raycast(ray, out rch, 10000f, ~layerMask)) {
			// The hit collider may be a child, so the root object is looked up to find the
			// GameUnitConnector.
			Transform unit = SceneManager.GetRootGameObject(rch.collider.transform);
			GameUnitConnector guc = unit.GetComponent<GameUnitConnector>();
			if (guc == null) {
				return null;
			}
			// Side effect: tb is set here, before the caller decides whether to select the unit.
			tb = unit.GetComponent<TargetingBehaviour>();
			return guc.gameUnit;
		}
		return null;
	}

	void OnGUI() {
		toRemove.Clear();
		foreach (var item in debugStatList.Keys) {
			if (debugStatList[item].Count == 0) {
				continue;
			}
			if (item.connector == null) {
				continue;
			}
			// WorldToScreenPoint puts its origin at the bottom left while GUI rects start at the
			// top, hence Screen.height - pos.y. The box gets 25 pixels per pinned stat, so 3 stats
			// give a 75-pixel box.
			Vector3 pos = CameraController.Self.camera.WorldToScreenPoint(item.connector.transform.position);
			Rect r = new Rect(pos.x,Screen.height-pos.y, 250, debugStatList[item].Count * 25);
			GUI.backgroundColor = Color.red;
			// Small red square just above the box's top-left corner; clicking it queues the unit
			// so that all of its pins are removed.
			if (GUI.Button(new Rect(pos.x, Screen.height - pos.y - 15, 15, 15), string.Empty))
			{
				toRemove.Add(item);
			}
			GUI.backgroundColor = Color.white;
			GUI.Box(r, string.Empty);
			GUILayout.BeginArea(r);
			GUILayout.BeginVertical();
			foreach (var stat in debugStatList[item]) {
				TorletraStatsContainer cont = stat.gu.rpgUnit.objectStats;
				if (stat.computed) {
					GUI.color = Color.cyan;
					cont = stat.gu.rpgUnit.computedStats;
				}
				GUILayout.BeginHorizontal();
				TorletraStat statScm = cont[stat.group][stat.stat];
				string asString = statScm.asString;
				if (string.IsNullOrEmpty(statScm.asString)) {
					asString = statScm.asFloat.ToString();
				}
				GUILayout.Space(3);
				GUILayout.Label(stat.group + "." + stat.stat, GUILayout.MaxHeight(25));
				GUILayout.FlexibleSpace();
				GUILayout.Label(asString);
				GUILayout.Space(3);
				GUILayout.EndHorizontal();
				GUI.color = Color.white;
			}
			GUILayout.EndVertical();
			GUILayout.EndArea();
		}
		foreach (var item in toRemove) {
			// removeToDebug deletes the first entry from both collections, so this loop ends once
			// the unit's list is empty.
			while (debugStatList[item].Count >0) {
				removeToDebug(debugStatList[item][0]);
			}
		}

		//Nothing selected, stop here
		if (gameUnit == null) {
			return;
		}

		// GUI.Window needs a distinct id for each window, so the stat window and the AI window use
		// different constants.
		windowRect = GUI.Window (669, windowRect, DoWindow, string.Empty);
		if (tb != null) {
			windowRectAi = GUI.Window (666, windowRectAi, DoWindowAi, string.Empty);
		}
	}

	private void DoWindow(int windowID){
		TorletraStatsContainer cont;
		// The tab flag picks the container for both the list and any new pins, so the same stat
		// can be pinned once as base and once as computed.
		if (!tabComputedStats) {
			cont = gameUnit.rpgUnit.objectStats;
		} else {
			cont = gameUnit.rpgUnit.computedStats;
		}
		GUILayout.BeginVertical();
		string intialCompButton = "base stats";
		if (tabComputedStats) {
			intialCompButton = "computed stats";
		}
		GUILayout.BeginHorizontal();
		if (GUILayout.Button(intialCompButton)) {
			tabComputedStats = !tabComputedStats;
		}
		if (GUILayout.Button("X",GUILayout.Width(30))){
			gameUnit = null;
		}
		GUILayout.EndHorizontal();
		// Only the top 20 pixels act as the drag handle, so the buttons and scroll view below
		// still receive clicks.
		GUI.DragWindow(new Rect(0, 0, 10000, 20));
		scrollPos = GUILayout.BeginScrollView(scrollPos);
		foreach (int group in cont.statGroups.Keys) {
			GUILayout.Label (""+group);
			foreach (int stat in cont[group].stats.Keys) {
				GUILayout.BeginHorizontal();
				TorletraStat statScm = cont[group][stat];
				string asString = statScm.asString;
				if (string.IsNullOrEmpty(statScm.asString)) {
					asString = statScm.asFloat.ToString();
				}
				GUILayout.Space(20);

				bool tog = false;
				DebugStat ds = new DebugStat(gameUnit,group,stat, tabComputedStats);
				if (debugStat.Contains(ds)) {
					tog = true;
				}
				// Toggle returns the new state. Comparing it with tog means a pin changes only
				// when the user flips the box, not on every repaint.
				if (GUILayout.Toggle(tog,""+stat)) {
					if (!tog) {
						addToDebug(ds);
					}
				} else {
					if (tog) {
						removeToDebug(ds);
					}
				}


				GUILayout.FlexibleSpace();
				GUILayout.Label(asString);
				GUILayout.EndHorizontal();
			}
		}
		GUILayout.EndScrollView();
		GUILayout.EndVertical();
	}

	private void DoWindowAi(int windowID){
		GUILayout.BeginVertical();
		lab ("Aggro reset time:",tb.aggroResetTime+"");
		lab ("Target:",tb.pointedTarget==null?"none":tb.pointedTarget.connector.gameUnit.gameUnitName);
		lab ("Target Pos: ",tb.myNpcController.target._targetPosition+"");
		lab ("Target Offset: ",tb.myNpcController.target._direction+"");
		foreach (TargetingBehaviour.AggroTarget value in tb.aggroList) {
			if (value.characterController != null && !value.characterController.isDead()) {
				GUILayout.Space(20);
				GUILayout.Label(value.characterController.connector.gameUnit.gameUnitName);
				lab ("Aggro for GU: ",value.aggroAmount+"");
			}
		}
		GUILayout.Label("Activations:");
		int count = 0;
		// Walks the log backwards so the newest entries show first, and stops after ten.
		for (int i = activationLog.Count - 1; i >= 0; i--) {
			GUILayout.Label("    - " + activationLog[i]);
			count++;
			if (count >= 10) {
				break;
			}
		}

		GUILayout.EndVertical();
	}

	private void lab(string text,string val){
		GUILayout.BeginHorizontal ();
		GUILayout.Label (text);
		GUILayout.Space (20);
		GUILayout.FlexibleSpace ();
		GUILayout.Label (val);
		GUILayout.EndHorizontal ();
	}
			
	private void addToDebug(DebugStat ds) {
		debugStat.Add(ds);
		if (!debugStatList.ContainsKey(ds.gu)) {
			debugStatList.Add(ds.gu, new List<DebugStat>());
		}
		debugStatList[ds.gu].Add(ds);
		// Entries are sorted by the text "group.stat:computed", so the order is lexical:
		// "1.10:False" comes before "1.9:False".
		debugStatList[ds.gu].Sort(
			delegate(DebugStat p1, DebugStat p2) {
				return (p1.group + "." + p1.stat + ":" + p1.computed).CompareTo(p2.group + "." + p2.stat + ":" + p2.computed);
			}
		);
	}

	private void removeToDebug(DebugStat ds) {
		debugStat.Remove(ds);
		debugStatList[ds.gu].Remove(ds);
	}
}
