/*
 * Implements a room door whose animation is scrubbed by hand rather than played. Start freezes the
 * clip, and Update moves animI by gameplay time, forward while open and backward while closed,
 * clamped to the clip length. Until the clip reaches its end, the door collider and a heightmap
 * block are present. At full length both are removed and the door opens itself unless it is
 * closing. open and close switch isOpen and navmesh occlusion. open also notifies both rooms and
 * the minimap. Rooms can push the animation position through setOpeningState.
 */
using BelnoTec.Pathfind.NavMesh;

using System.Collections.Generic;

using UnityEngine;

[LogicEngineClass]
public class DoorBehaviour : MonoBehaviour {
  public Collider doorCollider;
  public Animation animation;

  public DoorMetadata metadata;

  public RoomBehaviour[] rooms;

  public GameObject[] gameObjectToHideIfNotMain;

  public string openingSfx = "openDoor";

  public void init(DoorMetadata meta) {
    this.metadata = meta;
    // Resets rooms to two empty slots and unlocks the door. Which extra objects are shown depends
    // on mainCourse, which only setMain sets to true, so setMain has to come first for them to
    // show.
    rooms = new RoomBehaviour[2];
    locked = false;

    for(int i=0;i<gameObjectToHideIfNotMain.Length;i++)
      gameObjectToHideIfNotMain[i].SetActive(mainCourse);
  }

  private AnimationState animState;

  public MinimapDoor minimapDoor;

  private Easing openEasing;

  private bool isOpen;

  private bool locked;
  private bool mainCourse;

  public bool getIsOpen() {
      return this.isOpen;
  }

  private void OnTriggerEnter(Collider other) {
        // Opening on trigger only happens while the static cheat flag is on. Then any collider
        // whose scene root has a PlayerController opens the door.
        if (!DoorBehaviour.openOnTriggerCheat) {
            return;
        }

    Transform root = SceneManager.GetRootGameObject(other.transform);
    if (root != null && root.GetComponent<PlayerController>() != null) {
      open();
    }
  }

  public void setMain() {
    mainCourse = true;
  }

  private DynamicNavmeshObject dynamicObject;

  private void Awake() {
    // Created in Awake so it exists before Start calls refreshNavmesh.
    dynamicObject = gameObject.AddComponent<DynamicNavmeshObject>();
    dynamicObject.colliders.Add(doorCollider);
  }

  private void Start() {
    // Playing the clip and then setting its speed to 0 leaves its time controlled entirely by
    // Update.
    animation.Play();
    animState = animation[animation.clip.name];
    animState.speed = 0f;

    refreshNavmesh();
  }

  private void refreshNavmesh() {
    // Without a root navmesh, occlusion is left unchanged.
    Navmesh navmesh = Navmesh.GetRootNavMesh(null);
    if (navmesh == null)
      return;

    if (isOpen) {
      dynamicObject.occlusion = false;
    } else {
      dynamicObject.occlusion = true;
    }
  }

  Dictionary<RoomBehaviour, float> roomOpeningStates = new Dictionary<RoomBehaviour, float>();
  /// <summary>
  /// Stores this sender's fraction and uses the largest fraction across all rooms. With room A at
  /// 0.3 and room B at 0.8, animI becomes 0.8 × clip length. The minimap blinks while the value
  /// keeps changing.
  /// </summary>
  public void setOpeningState(RoomBehaviour sender, float i) {
    if (!roomOpeningStates.ContainsKey(sender)) {
      roomOpeningStates.Add(sender, i);
    } else {
      roomOpeningStates[sender] = i;
    }

    foreach (RoomBehaviour rpb in roomOpeningStates.Keys) {
      if (rpb != sender && roomOpeningStates[rpb] > i) {
        i = roomOpeningStates[rpb];
      }
    }

    float lastAnimI = this.animI;
    this.animI = i * animState.length;
    if (lastAnimI != this.animI) {
      if (minimapDoor != null) {
        minimapDoor.blinking = true;
      }
    } else {
      if (minimapDoor != null) {
        minimapDoor.blinking = false;
      }
    }
  }

  private float animI;
  float colliderTimeOffset = 0.3f;
  private HeightMap.DynamicObject heightMapObject;

  private void Update() {
      // The closing flag clears only once the door is fully shut. After that, reaching the end of
      // the clip can open the door again.
      if (this.animI == 0 && !this.isOpen) {
          this.closing = false;
      }

    if (animI < animState.length) {
      if (!doorCollider.enabled) {
        doorCollider.enabled = true;
      }

      if (heightMapObject == null) {
        Bounds bounds = doorCollider.bounds;
        // The heightmap rectangle is the collider's XZ footprint, and its height is the top of the
        // collider. If AddDynamicObject returns null, it is tried again on the next frame.
        heightMapObject = TileMap3dManager.Self.AddDynamicObject(new Rect(bounds.min.x, bounds.min.z, bounds.size.x, bounds.size.z));
        if (heightMapObject != null) {
          heightMapObject.SetHeight(bounds.max.y);
        }
      }
    } else {
      if (doorCollider.enabled) {
        doorCollider.enabled = false;
      }

      if (heightMapObject != null) {
        heightMapObject.Destroy();
        heightMapObject = null;
      }

      // When a room pushes the animation to its end, this opens the door. The closing flag stops a
      // door that was just closed, with animI still at full length, from opening itself again.
      if (!this.isOpen && !this.closing) {
        open();
      }
    }

    if (isOpen) {
      animI += EvilTimer.gameplayTimer.deltaTime;
    } else {
      animI -= EvilTimer.gameplayTimer.deltaTime;
    }

    // The clamp keeps both room-pushed and time-driven values within 0 to the clip length.
    animI = Mathf.Clamp(animI, 0, animState.length);
    animState.time = animI;
  }

  [LogicEngineMethod(null, new string[] { })]
  public void openDoor(LEBCallMethod.MessageCallback callback) {
      open();
  }

  [LogicEngineMethod(null, new string[] { })]
  public void closeDoor(LEBCallMethod.MessageCallback callback) {
      close();
  }

  private void open() {
    // Does nothing, and plays no sound, when the door is locked or already open.
    if (locked || this.isOpen) {
      return;
    }

    if (!GamePlayManager.loadingDelayed) {
        EvilAudioManager.Self.PlaySFX3D("3DSOUND", this.openingSfx, this.transform, EvilAudioManager.LoopType.NoLoop);
    }

    if (minimapDoor != null) {
      minimapDoor.open();
    }

    isOpen = true;
    refreshNavmesh();

    if (rooms != null) {
      for (int i = 0; i < rooms.Length; i++) {
        if (rooms[i] != null) {
          rooms[i].open();
        }
      }
    }
  }


  private bool closing;
  private void close() {
    if (!isOpen) {
      return;
    }

    // Marks the door as closing so Update does not reopen it while the animation runs back.
    this.closing = true;
    isOpen = false;
    refreshNavmesh();
  }

  public void unlock() {
    locked = false;
  }

  /// <summary>
  /// The door stays shut until unlock, because open ignores calls while locked.
  /// </summary>
  public void closeAndLock() {
    locked = true;
    close();
  }

  void OnDestroy() {
    EasingManager.removeEasing(openEasing);
  }

    public static bool openOnTriggerCheat = false;
}
