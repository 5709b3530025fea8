/*
 * Runs the world map screen: it spawns one walking puppet per playing player at the current node,
 * shows that node's title in a separate HUD, and lets players steer along links between nodes with
 * the menu axes. Update switches between an idle state, where puppets are pinned to node offsets
 * and input may pick a link, and a moving state, where puppets follow the link's spline until
 * progress reaches 1 and the far node becomes current. Confirm or the HUD enter button calls the
 * level callback given to create; the HUD team button calls the team callback, and onBack is
 * called only from input after the demo time expires. The last instance awakened is reachable
 * through Self until it is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WorldMapGui : MonoBehaviour
{
    public delegate void OnLevelOpened(string level, string spawnCode = null);

    public delegate void OnSelectTeam();

    public delegate void OnBack();

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, together with _self.
    /// </summary>
    public static bool singletonExists;

    protected static WorldMapGui _self;

    private OnLevelOpened onLevelOpened;

    private OnSelectTeam onSelectTeam;

    private OnBack onBack;


    public WorldMapNode currentNode;

    public Transform camera;

    private WorldMapHudInfos hud;

    private UIWidget hudWidget;

    private bool inventoryLoadFinished = true;


    private List<NPCController> puppets = new List<NPCController>();

    /// <summary>
    /// +1 when walking from nodeA to nodeB and -1 the other way; it multiplies the progress passed
    /// to WorldMapLink.interp.
    /// </summary>
    private float moveDirection = 1;

    private WorldMapLink movingLink;

    /// <summary>
    /// Progress along movingLink from 0 to 1, advanced by deltaTime over moveTime each frame.
    /// </summary>
    private float movingI;

    /// <summary>
    /// Random value from 0 to 2 chosen per move, rotating which entry of speeds each puppet uses.
    /// </summary>
    private int randomI;

    /// <summary>
    /// Static id of the looping walk sound, null while silent; both Update and OnDestroy stop it
    /// and reset it.
    /// </summary>
    private static int? walkSoundId;

    /// <summary>
    /// Seconds a move takes, set to 0.2 times the link's path length when a move starts.
    /// </summary>
    private float moveTime = 1;

    /// <summary>
    /// Per-puppet offsets around a node, indexed by the order puppets were created in Start; the
    /// same index also selects a speed.
    /// </summary>
    private Vector3[] offsets =
    {
        new Vector3(-0.2f, 0, 0.1f),
        new Vector3(0.25f, 0, 0.25f),
        new Vector3(-0.25f, 0, -0.3f),
        new Vector3(0.2f, 0, -0.25f)
    };

    /// <summary>
    /// Progress multipliers; a puppet with a value above 1 reaches the clamped end of interp
    /// earlier and waits there while the rest catch up.
    /// </summary>
    private float[] speeds = { 1, 1.1f, 1.2f, 1.25f };

    /// <summary>
    /// Makes the first handleCamera call jump straight to its target instead of easing toward it.
    /// </summary>
    private bool initPosition;
    private bool quitting;

    public static WorldMapGui Self
    {
        get => _self;
    }

    /// <summary>
    /// Returns the first child node whose id matches, or simply the first child node when id is
    /// "*"; null if none matches.
    /// </summary>
    public WorldMapNode getNode(string id)
    {
        foreach (var node in transform.GetComponentsInChildren<WorldMapNode>())
            if (node.id == id || id == "*")
            {
                return node;
            }
        return null;
    }

    public static WorldMapGui create(OnLevelOpened onLoadScene, OnSelectTeam onSelectTeam, OnBack onBack,
        string prefab
    )
    {
        var resource = Resources.Load("Gui/WorldMapGui" + prefab);
        // The callbacks are stored after Instantiate, which has already run Awake, so only Start
        // and later code can use them.
        var go = (GameObject)Instantiate(resource);
        var script = go.GetComponent<WorldMapGui>();
        script.onLevelOpened = onLoadScene;
        script.onSelectTeam = onSelectTeam;
        script.onBack = onBack;
        return script;
    }


    private void Awake()
    {
        // The newest instance replaces any previous one as Self.
        _self = this;
        singletonExists = true;
    }

    public void destroy()
    {
        // The HUD is its own instantiated object and is not a child of this one, so it has to be
        // destroyed explicitly.
        Destroy(hud.gameObject);
        Destroy(gameObject);
    }

    private void Start()
    {
        // The console command unlocks every level node under this map and calls each node's Start
        // again to refresh its icons; OnDestroy unregisters it.
        EvilConsole.registerCommand("unlockMap", (command, param, parArray) =>
        {
            foreach (var node in transform.GetComponentsInChildren<WorldMapNode>())
            {
                TorletraProfileSavegame.unlockLevel(node.id);
                node.SendMessage("Start");
            }
        }, "Unlocks All Map Levels - use only in world map");
        currentNode.selected = true;

        // SceneManager is created if absent because initInventory and OnDestroy call into it.
        if (SceneManager.Self == null)
            SceneManager.Create();

        var t = ((GameObject)Instantiate(Resources.Load("Gui/WorldMapHud"))).GetComponent<WorldMapHudInfos>();
        hud = t;
        hudWidget = hud.levelInfosContainer;
        // After the demo time has expired, the TIME_EXPIRED label is activated at alpha 0 and
        // eased up to 1 after a one-second delay, and handleInput then only allows leaving the
        // map.
        if (GameOptions.Self.demoModeTimeExpired)
        {
            var expiredLabel = hud.transform.Find("TIME_EXPIRED");
            expiredLabel.gameObject.SetActive(true);
            expiredLabel.GetComponent<UIWidget>().alpha = 0;
            Easing.easeFloat(0, 1, 1, EasingType.OutCubic, RenderTimerType.UnityUpdate).setDelay(1).setOnEasingProgressFloat(
                (Easing es, float value) =>
                {
                    // The easing callback can still run after the HUD is destroyed, hence the null
                    // check on the label.
                    if (expiredLabel != null)
                        expiredLabel.GetComponent<UIWidget>().alpha = value;
                });
        }

        hud.enter.onClick.Add(new EventDelegate(() =>
        {
            enterLevel();
        }));
        hud.team.onClick.Add(new EventDelegate(() => { onSelectTeam(); }));


        // puppetIndex picks each puppet's starting offset, and Update reuses the same order for
        // offsets and speeds.
        var puppetIndex = 0;
        puppets.Clear();

        foreach (var player in GamePlayManager.Self.playingPlayers)
        {
            // A saved character is instantiated and given an NPCController; if there is none or
            // instantiation fails, a fresh NPC is created from selectedCharacter instead.
            var pepo = State_Game.gameplay.getPlayerFromSavegame(player.selectedCharacter);
            NPCController npc = null;

            if (pepo != null)
            {
                var gameUnit = pepo.instantiate(true);
                if (gameUnit != null) npc = gameUnit.gameObject.AddComponent<NPCController>();
            }

            if (npc == null) npc = NPCController.create(player.selectedCharacter);

            npc.gameObject.GetComponent<CharacterPrefab>().usesTargeting = false;
            // The saved inventory is reloaded in a coroutine, and input is ignored until it
            // finishes.
            if (pepo != null && pepo.inventory != null)
                StartCoroutine(initInventory(npc.GetComponent<GameUnitConnector>().gameUnit, pepo.inventory));

            npc.disableVisibleCheck = true;
            npc.myTransform.position = currentNode.transform.position + offsets[puppetIndex];
            if (!npc.gameObject.activeSelf)
            {
                Debug.LogWarning("Npc map puppet was saved as Not Active, fixing...");
                npc.gameObject.SetActive(true);
            }

            puppets.Add(npc);
            puppetIndex++;
        }

        // HUD text and camera are set here once so the first frame already shows the current node.
        setHud();
        handleCamera();
    }

    /// <summary>
    /// Waits one frame, then empties every slot of every container of the unit and removes each
    /// item from the SceneManager before filling the inventory from the save data;
    /// inventoryLoadFinished stays false meanwhile so handleInput returns early.
    /// </summary>
    private IEnumerator initInventory(GameUnit gu, InventorySavedata inventorySavedata)
    {
        inventoryLoadFinished = false;
        yield return null;

        foreach (var container in gu.rpgUnit.inventory.containers.Keys)
        for (var i = 0; i < gu.rpgUnit.inventory.containers[container].slots.Length; i++)
        {
            var itm = gu.rpgUnit.inventory.containers[container].removeFromSlot(i);
            if (itm != null) SceneManager.Self.removeGameUnit(itm);
        }

        inventorySavedata.fill(gu.rpgUnit.inventory);
        inventoryLoadFinished = true;
    }

    /// <summary>
    /// Returns the link to walk along, or null when nothing should move; along the way it may also
    /// enter a level or call onBack itself.
    /// </summary>
    private WorldMapLink handleInput()
    {
        if (!inventoryLoadFinished) return null;

        if (GameOptions.Self.demoModeTimeExpired)
        {
            // With the demo time expired, releasing Confirm or pressing Cancel or Open Menu on any
            // player calls onBack, and no other input is handled.
            foreach (var player in GamePlayManager.Self.playingPlayers)
                if (player.playerRewiredInput.GetButtonUp("Confirm") || 
                    player.playerRewiredInput.GetButtonDown("Cancel") ||
                    player.playerRewiredInput.GetButtonDown("Open Menu"))
                {
                    if (onBack != null) onBack();
                    return null;
                }
            return null;
        }

        foreach (var player in GamePlayManager.Self.playingPlayers)
        {
            // Confirm enters the level only while no in-game menu or console is open.
            if (player.playerRewiredInput.GetButtonDown("Confirm") && IngameMenuGui.Self == null && EvilConsole.opened == false)
            {
                enterLevel();
                return null;
            }

            var v = new Vector3(player.playerRewiredInput.GetAxis("Menu Horizontal"), 0, player.playerRewiredInput.GetAxis("Menu Vertical"));
            // Stick input with sqrMagnitude under 0.4, a length of about 0.63, is ignored.
            if (v.sqrMagnitude < 0.4f) continue;
            // Despite its name, maxDot holds the smallest angle in degrees found so far between
            // the stick vector and a link direction.
            var maxDot = float.MaxValue;
            WorldMapLink linkToMove = null;
            foreach (var link in currentNode.links)
            {
                WorldMapNode otherNode = null;
                if (link.nodeA != currentNode)
                    otherNode = link.nodeA;
                else
                    otherNode = link.nodeB;

                // dir points from the neighbouring node toward the current node, and the link with
                // the smallest angle between dir and the stick vector is kept.
                var dir = (currentNode.transform.position - otherNode.transform.position).normalized;
                var dot = Vector3.Angle(dir, v.normalized);
                if (dot < maxDot)
                {
                    maxDot = dot;
                    linkToMove = link;
                }
            }

            // The best link is taken only if its angle is under 90 degrees and its far node has
            // pathUnlocked; with no links maxDot stays at float.MaxValue and nothing moves.
            if (maxDot < 90)
            {
                if (currentNode != linkToMove.nodeA && linkToMove.nodeA.pathUnlocked)
                    return linkToMove;
                if (currentNode != linkToMove.nodeB && linkToMove.nodeB.pathUnlocked)
                    return linkToMove;
            }
        }

        return null;
    }

    private void enterLevel()
    {
        // A locked node plays a failure sound instead of opening its level.
        if (!currentNode.unlocked)
        {
            EvilAudioManager.Self.PlaySFX("GLOBAL", "failed");
            return;
        }

        if (onLevelOpened != null)
            onLevelOpened(currentNode.id);
    }

    /// <summary>
    /// Opens any level, optionally with a spawn code, through the same callback enterLevel uses.
    /// </summary>
    public void openLevelFromMap(string level, string spawnCode = null)
    {
        if (onLevelOpened != null)
            onLevelOpened(level, spawnCode);
    }

    // Update is called once per frame
    private void Update()
    {
        handleCamera();

        if (movingLink == null)
        {
            // Idle state: stop the walk loop, fade the HUD in at 10 alpha per second, and pin each
            // puppet's x and z to its node offset while keeping its own height.
            if (walkSoundId != null)
            {
                EvilAudioManager.Self.StopSFXbyID(walkSoundId.Value);
                walkSoundId = null;
            }


            hudWidget.alpha = Mathf.MoveTowards(hudWidget.alpha, 1,
                EvilTimer.interfaceTimer.deltaTime * 10);
            var index = 0;
            foreach (var puppet in puppets)
            {
                var targetPos = currentNode.transform.position;
                targetPos += offsets[index];
                var pos = puppet.myTransform.position;

                pos.x = targetPos.x;
                pos.z = targetPos.z;
                puppet.myTransform.position = pos;

                index++;
            }

            if (IngameMenuGui.Self == null)
            {
                var newLink = handleInput();
                if (newLink != null)
                {
                    // The walk loop starts only if none is already playing.
                    if (walkSoundId == null)
                        walkSoundId =
                            EvilAudioManager.Self.PlaySFX("GLOBAL", "passetto",
                                EvilAudioManager.LoopType.LoopNewSound);
                    currentNode.selected = false;
                    movingI = 0;
                    movingLink = newLink;
                    // Direction depends on which end of the link the current node is.
                    if (currentNode == movingLink.nodeA)
                        moveDirection = +1;
                    else
                        moveDirection = -1;
                    randomI = UnityEngine.Random.Range(0, 3);
                    // For example, a path length of 10 gives a 2-second walk.
                    moveTime = newLink.pathLength * 0.2f;
                }
            }
        }
        else
        {
            // Moving state: the HUD fades out while progress rises by deltaTime over moveTime and
            // is clamped to 1.
            hudWidget.alpha = Mathf.MoveTowards(hudWidget.alpha, 0, EvilTimer.interfaceTimer.deltaTime * 10);
            movingI += EvilTimer.interfaceTimer.deltaTime / moveTime;
            movingI = Mathf.Clamp01(movingI);

            var index = 0;

            foreach (var puppet in puppets)
            {
                // For example, movingI 0.5 with speed 1.2 and direction -1 gives -0.6, which
                // interp maps to 0.4 of the path length.
                var pos = movingLink.interp(movingI * speeds[(index + randomI) % 4] * moveDirection);
                pos += offsets[index];
                // The gap to the target point is divided by deltaTime to give move a per-second
                // velocity, and the same point is passed to setTarget.
                var delta = pos - puppet.myTransform.position;
                delta *= 1f / EvilTimer.interfaceTimer.deltaTime;

                puppet.move(delta.x, delta.z, false, true);
                puppet.target.setTarget(pos);

                index++;
            }

            // On arrival the far end becomes current, the HUD is refreshed and the node id is
            // saved through setMapPosition.
            if (movingI >= 1)
            {
                if (currentNode != movingLink.nodeA)
                    currentNode = movingLink.nodeA;
                else
                    currentNode = movingLink.nodeB;
                movingLink = null;
                currentNode.selected = true;
                setHud();
                State_Game.gameplay.setMapPosition(currentNode.id);
            }
        }
    }

    /// <summary>
    /// Targets the puppets' average position raised by 8 and shifted by 6 along z, jumping there on
    /// the first call and afterwards lerping by 5 times deltaTime each frame.
    /// </summary>
    private void handleCamera()
    {
        var center = Vector3.zero;
        foreach (var puppet in puppets) center += puppet.myTransform.position;
        center /= puppets.Count;
        center += new Vector3(0, 8, 6);
        if (!initPosition)
        {
            camera.position = center;
            initPosition = true;
        }
        else
        {
            camera.position = Vector3.Lerp(camera.position, center, EvilTimer.interfaceTimer.deltaTime * 5);
        }
    }

    private void setHud()
    {
        // Locked nodes show placeholder catalog texts; unlocked ones look up the LVL_ and LVLDESC_
        // keys built from the node id.
        if (!currentNode.unlocked)
        {
            hud.title.text = CatalogManager.Self["undiscoveredTravel"];
            hud.description.text = CatalogManager.Self["questionMarks"];

            return;
        }

        hud.title.text = CatalogManager.Self["LVL_" + currentNode.id];
        hud.description.text = CatalogManager.Self["LVLDESC_" + currentNode.id];
    }

    private void OnApplicationQuit()
    {
        // Lets OnDestroy skip its cleanup when the application is closing.
        quitting = true;
    }

    private void OnDestroy()
    {
        // The walk loop is stopped even on quit; the rest runs only for a normal destroy,
        // unregistering the console command, freeing the scene, unloading unused assets and
        // clearing the singleton.
        if (walkSoundId != null)
        {
            EvilAudioManager.Self.StopSFXbyID(walkSoundId.Value);
            walkSoundId = null;
        }

        if (quitting) return;

        EvilConsole.unregisterCommand("unlockMap");
        if (SceneManager.Self != null) SceneManager.Self.freeScene();
        Resources.UnloadUnusedAssets();
        _self = null;
        singletonExists = false;
    }
}
