using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using System;


#region ------------------ GamePlayManager ------------

/// <summary>
/// Manage all the gameplay logic of the game.
/// All the process handled in the gameplay like updating any objects in the game, are handled from this class.
/// To do this, it uses a subclass of gameplay that implement the appropiated only the update phase methods.
/// </summary>
public class GamePlayManager : MonoBehaviour
{
    public delegate void OnInitComplete();

    #region ------------------ PLAYER ENTITY ------------

    //Struttura dati per la gestione dei giocatori delle sessioni multiplayer.
    //Contiene tutti i puntatori alle variabili relative alla sessione di gioco.
    public class PlayerEntity
    {
        //Fisico a cui è attaccato il giogatore
        public PlayerController playerController;
        //Player di rewired per il rilevaento dei controlli
        public Rewired.Player playerRewiredInput;
        //Indica se il giocatore ha meno di 2 pulsanti di direzione ed è da gestire con metodi dedicati
        public bool hasSingleStickController = false;
        //Personaggio scelto
        public string selectedCharacter;
        //Ultimo controller attivato dal giocatore
        public Rewired.ControllerType controllerType;
        //ID del controller
        public int controllerId;
        //Numero di motori di vibrazione del controller
        public int vibrationMotorsCount;
        //Configurazione di controlli
        private string _currentControllerLayout;
        public string currentControllerLayout {
            get {
                // An empty or null layout falls back to the manager's default layout, so readers
                // always get a usable layout name.
                if ( _currentControllerLayout.IsNullOrEmpty() ) return GamePlayManager.Self.defaultControllerLayout;
                return _currentControllerLayout;
            }
            set {
                _currentControllerLayout = value;
                // Setting the layout immediately swaps the enabled joystick maps of this player
                // through the manager; it depends on controllerType already matching the player's
                // controller.
                GamePlayManager.Self.switchControllerLayout( this, _currentControllerLayout );
            }
        }
    }
    #endregion

    public UnityEngine.UI.Text debugText;
    public Canvas debugCanvas;
    #region private var
    public static HashSet<CharacterController> charsToStopInDialogs = new HashSet<CharacterController>();
    private int disconnectedControllers = 0;
    private int externalPausesCounter = 0;
    private bool waitingControllerReconnect;
    private bool musicMutedState;
    private bool sfxMutedState;
    #endregion


    public static bool dialogPauseActive = false;

    public static bool loading = false;
    public static bool loadingDelayed = false;
    public static bool loadingWaitingInput = false;

    /// <summary>
    /// Player spawn tag for each player of the game.
    /// </summary>
    public string[] playerSpawns = new string[4];

    /// <summary>
    /// Player spawn tag shared between the players of the game.
    /// </summary>
    public string unifiedPlayerSpawn;

    /// <summary>
    /// Level spawn tag for the next game level to load.
    /// </summary>
    public string nextSpawnPointCode = string.Empty;
    public int levelEarnedBiscuits = 0;

    #region private var

    private Gameplay gameplay = null;

    /// <summary>
    /// This values indicates if the game is paused.
    /// </summary>
    private static bool _gamePaused = false;

    /// <summary>
    /// This value indicates how many rigidbodies are registered in the gameplay as pausable.
    /// </summary>
    private static Dictionary<Rigidbody, RigidbodyManager> rigidbodies = new Dictionary<Rigidbody, RigidbodyManager>();

    /// <summary>
    /// This value indicates how many animators are registered in the gameplay as pausable.
    /// </summary>
    private static Dictionary<Animator, AnimatorManager> animators = new Dictionary<Animator, AnimatorManager>();

    /// <summary>
    /// Old controllers type and id for all the players connected and not connected for whatever reason
    /// </summary>
    [HideInInspector]
    public Dictionary<int, GamePlayManager.PlayerEntity> activeGamePlayers = new Dictionary<int, PlayerEntity>();

    // Piccole variabili ausiliarie per fare modifiche ai controlli solo a frame terminato e non nel mezzo dei calcoli delle logiche di gioco

    private Dictionary<int, List<Rewired.Controller>> controllersToAssignThisFrame = new Dictionary<int, List<Rewired.Controller>>();
    private List<Rewired.Controller> controllersToDeassignThisFrame = new List<Rewired.Controller>();

    #endregion

    /// <summary>
    /// Singleton instance of the gameplay manager.
    /// </summary>
    protected static GamePlayManager _self = null;
    /// <summary>
    /// Singleton instance of the gameplay manager.
    /// </summary>
    public static GamePlayManager Self {
        get {
            // The instance is looked up lazily by scene search the first time it is needed, so
            // Self is null when no GamePlayManager exists in the loaded scenes.
            if ( _self == null ) _self = FindObjectOfType( typeof( GamePlayManager ) ) as GamePlayManager;
            return _self;
        }
    }
    #region ------------------ BASE METHODS ------------

    private Dictionary<Rewired.ControllerMap, bool> savedControllerMaps = new Dictionary<Rewired.ControllerMap, bool>();

    //Registrazione di tutte le callback di rewired necessarie al calcolo di collegamento e scollegamento giocatori-controller
    void Awake() {
        // Connection events must be subscribed before any controller changes state so that
        // reconnects are matched to their previous owner.
        Rewired.ReInput.ControllerConnectedEvent += OnControllerConnected;
        Rewired.ReInput.ControllerDisconnectedEvent += OnControllerDisconnect;
        // The pre-disconnect event is used because the controller can still be looked up and
        // matched to its owner before it is removed.
        Rewired.ReInput.ControllerPreDisconnectEvent += OnControllerPreDisconnect;

        // Opening the console disables all Rewired maps so input typed in the console does not
        // drive the game.
        EvilConsole.onConsoleToggled += toggleRewiredControls;
    }

    /// <summary>
    /// Initialize some data structures and elements using when the scene of the level starts.
    /// </summary>
    void Start() {
        // Player entities must exist before controllers are reset, because the reset walks
        // activeGamePlayers.
        initPlayersEntities();
        resetAllControllersToSystem();

        if ( debugCanvas != null ) debugCanvas.gameObject.SetActive( GameOptions.Self.debugRewired );
    }

    private static SceneManager.OnLoadProgress ru;

    /// <summary>
    /// Store the current muted state of music and sound effects.
    /// </summary>
    public void Init() {
        musicMutedState = EvilAudioManager.Self.mutedMusic;
        sfxMutedState = EvilAudioManager.Self.mutedAllSfx;

    }

    public void toggleRewiredControls( bool disabled ) {
        Debug.Log( "REWIRED: toggleRewiredControls " + disabled );

        if ( disabled ) {
            // The snapshot is rebuilt on every disable so that re-enabling restores exactly the
            // state before this disable, including maps that were already off.
            savedControllerMaps.Clear();
            foreach ( var player in Rewired.ReInput.players.AllPlayers ) {
                foreach ( var map in player.controllers.maps.GetAllMaps() ) {
                    // Add throws on a duplicate key; the dictionary was just cleared, so each map
                    // is stored once per disable.
                    savedControllerMaps.Add( map, map.enabled );
                    map.enabled = false;
                }
            }
        } else {
            // Re-enabling restores each map's saved flag rather than enabling everything, so maps
            // that were off stay off.
            foreach ( var mappaDaRiattivare in savedControllerMaps ) {
                mappaDaRiattivare.Key.enabled = mappaDaRiattivare.Value;
            }
        }
    }

    public void toggleNguiControls( bool disabled ) {
        UIButton.buttonsAreEnabled = !disabled;
    }
    #endregion
    #region ------------------ CONTROLLER HANDLERS ------------

    void OnControllerConnected( Rewired.ControllerStatusChangedEventArgs args ) {
        CatalogManager.conversionTablesAreDirty = true;

        Rewired.Controller controller = Rewired.ReInput.controllers.GetController( args.controllerType, args.controllerId );
        Debug.Log( "REWIRED: OnControllerConnected " + controller.type + " with ID: " + controller.id + " and hardware name: " + controller.hardwareName );
        //Se si collega qualcosa che non è utile al gioco la callback si ferma qui
        if ( ( controller.type != Rewired.ControllerType.Joystick ) && ( controller.type != Rewired.ControllerType.Keyboard ) ) return;
        //Se il controller ha già un player associato dato che era precedentemente scollegato dal sistema provvedo alla riassegnazione
        if ( Self.controllerIsReConnected( controller ) ) {
            int playerId = getControllerOwnerPlayerIndex( controller );
            disconnectedPlayers.Remove( playerId );
            disconnectedControllers--;
        } else {
            // Altrimenti assegno all sistema per gestirlo alla prossima richiesta
            systemPlayer.controllers.maps.SetMapsEnabled( false, Rewired.ControllerType.Joystick, "Default" );
            systemPlayer.controllers.maps.SetMapsEnabled( true, Rewired.ControllerType.Joystick, "Default", defaultControllerLayout );
        }

        if ( GameOptions.Self.debugRewired ) { rewiredDebug(); }
    }

    public void manageExternalPauses( bool addPause ) {
        // The pause state before this call is captured first, so only the first pause and the last
        // resume change the game state.
        bool currentState = externalPausesCounter == 0 ? false : true;
        if ( addPause ) {
            foreach ( PlayerEntity playerRe in playingPlayers ) {
                if ( playerRe.playerController == null ) continue;
                // Keyboard players have no motors, so their vibration is left untouched.
                if ( playerRe.playerController.isUsingKeyboard ) continue;
                playerRe.playerController.currentVibration = 0;
                // A player whose joystick has been disconnected has no joystick to stop, and
                // indexing Joysticks[0] would fail.
                if ( playerRe.playerRewiredInput.controllers.joystickCount == 0 ) continue;
                for ( int i = 0; i < playerRe.vibrationMotorsCount; i++ ) {
                    // Every motor is stopped before pausing so no controller keeps vibrating
                    // during the pause.
                    playerRe.playerRewiredInput.controllers.Joysticks[0].SetVibration( i, 0f, false );
                }
            }

            // Pauses are counted so that nested pause requests, for example two overlays, need the
            // same number of releases before play resumes.
            externalPausesCounter++;
            //già in pausa il gioco, inutile ripausare
            if ( currentState == true ) return;

            gamePaused = true;
            toggleRewiredControls( true );
            toggleNguiControls( true );
            // per pulizia disattivo il master non uso il parametro passato in console
            EvilAudioManager.Self.muteMasterVolume( true );
        } else {
            externalPausesCounter--;
            // An unbalanced release is logged and clamped to 0 so that later pauses still count
            // correctly.
            if ( externalPausesCounter < 0 ) {
                Debug.LogError( "Pause counter below zero" );
                externalPausesCounter = 0;// se è a zero qui c'è stato un errore
            }
            //anche se è zero, il gioco poreva già essere riavviato, ma in questo caso sicuramente dovuto ad un errore
            if ( externalPausesCounter != 0 ) return;
            // A counter back at zero when the game was not paused means the release had no
            // matching pause, so nothing is resumed.
            if ( currentState == false ) return;

            // Resume runs in the reverse of the pause order: game state first, then Rewired maps,
            // then UI buttons, then audio.
            gamePaused = false;
            toggleRewiredControls( false );
            toggleNguiControls( false );

            // per pulizia disattivo il master non uso il parametro passato in console
            EvilAudioManager.Self.muteMasterVolume( false );
        }
    }

    void OnControllerDisconnect( Rewired.ControllerStatusChangedEventArgs args ) {
        CatalogManager.conversionTablesAreDirty = true;

        string info = args.controllerType.ToString();
        string info2 = args.name;
        Debug.Log( "REWIRED: OnControllerDisconnect " + info + " ctrl id: " + args.controllerId );

        if ( GameOptions.Self.debugRewired ) { rewiredDebug(); }
    }

    private List<int> disconnectedPlayers = new List<int>();

    //Callback chiamata da Rewired per avvertire del scollegamento di un controller.
    private void OnControllerPreDisconnect( Rewired.ControllerStatusChangedEventArgs args ) {
        Rewired.Controller controller = Rewired.ReInput.controllers.GetController( args.controllerType, args.controllerId );
        Debug.Log( "REWIRED: OnControllerPreDisconnect " + controller.id + " and " + controller.type + " type" );

        // Returns -1 when no player owns this controller, for example one that still belongs to
        // the system player.
        int playerId = getControllerOwnerPlayerIndex( controller );

        if ( playerId != -1 ) {
            // The player is queued so that the next unowned controller that connects can be given
            // to this player.
            disconnectedPlayers.Add( playerId );
            disconnectedControllers++;
            Debug.LogError( "Controller Disconnected, A PLAYER WITH ID " + playerId + " HAS LOST A CONTROLLER" );

        } else {
            Debug.LogError( "Controller Disconnected, BUT IT SEEMS IT WAS OWNED BY NO PLAYER" );
        }
    }

    public static void resetPauses() {
        dialogPause( false );
    }

    /// <summary>
    /// Mettere in pausa la simulazione e la fisica di gioco per analizzare la situazione
    /// </summary>
    public static void dialogPause( bool enable ) {
        // Repeated calls with the same state do nothing, so dialogStart and dialogEnd are never
        // sent twice in a row.
        if ( dialogPauseActive == enable ) return;

        // The whole GUI is hidden during a dialog pause, except in final dog mode where it is left
        // as it is.
        if ( !BelsalorGameplay.finalDogModeEnabled ) GameGui.toggleWholeGui( !enable );

        // The flag must be set before manageEasingPausing, which reads it to choose which easing
        // groups to pause.
        dialogPauseActive = enable;
        if ( enable ) {
            foreach ( CharacterController cc in charsToStopInDialogs ) {
                cc.dialogStart();
            }
        } else {
            foreach ( CharacterController cc in charsToStopInDialogs ) {
                cc.dialogEnd();
            }
        }

        // Dialog pauses only stop logic easing groups; the dialogs group keeps running so the
        // dialog itself can animate.
        manageEasingPausing();
    }
    /// <summary>
    /// Get or set the pause state of the game.
    /// 1. Stop/Play the time scale.
    /// 2. Stop/Play all the rigidbodies.
    /// 3. Stop/Play all the animators (smart Animators).
    /// </summary>
    public static bool gamePaused {

        get {
            return _gamePaused;
        }
        set {
            //guardia su uguaglianza dei valori
            if ( value == _gamePaused ) {
                return;
            }

            _gamePaused = value;

            // GUI performance mode is on only while the game runs.
            GameOptions.guiPerformanceMode = !_gamePaused;
            //modifica del metodo della sound force mute, ora pausa a livello di architettura
            EvilAudioManager.Self.loopingSoundsPaused = value;

            if ( _gamePaused ) {
                // Scaling the gameplay timer to 0 freezes timed gameplay logic without changing
                // Unity's global time scale.
                EvilTimer.gameplayTimer.setScale( 0 );

                //putting all the realtime rigidbodies to sleep to avoid errors during pause


                foreach ( Rigidbody rb in rigidbodies.Keys ) {
                    // Destroyed rigidbodies stay in the dictionary until unregistered and are
                    // skipped here because Unity reports them as null.
                    if ( rb != null ) rigidbodies[rb].pause();
                }

                foreach ( Animator anim in animators.Keys ) {
                    if ( anim != null ) animators[anim].pause();
                }

                // The scene manager may not exist yet, for example before a level is created.
                if ( !( SceneManager.Self == null ) ) SceneManager.Self.pauseLogic();
            } else {
                EvilTimer.gameplayTimer.setScale( 1 );
                //waking up all the rigidbodies to let them be influenced by their physics
                foreach ( Rigidbody rb in rigidbodies.Keys ) {
                    if ( rb != null ) rigidbodies[rb].resume();
                }
                foreach ( Animator anim in animators.Keys ) {
                    if ( anim != null ) animators[anim].resume();
                }


                if ( !( SceneManager.Self == null ) ) SceneManager.Self.resumeLogic();
            }

            manageEasingPausing();
        }
    }

    private static void manageEasingPausing() {
        // The logic groups stop during either a dialog pause or a game pause and run only when
        // neither is active.
        if ( dialogPauseActive || _gamePaused ) {
            EasingManager.pauseGroup( "LEBLogics_Pausable" );
            EasingManager.pauseGroup( "NpcLogics_Pausable" );
        } else {
            EasingManager.playGroup( "LEBLogics_Pausable" );
            EasingManager.playGroup( "NpcLogics_Pausable" );
        }

        // The dialogs group stops only on a game pause, so dialogs keep animating during a dialog
        // pause.
        if ( _gamePaused ) {
            EasingManager.pauseGroup( "dialogs" );
        } else {
            EasingManager.playGroup( "dialogs" );
        }
    }

    /// <summary>
    /// Manage all the rigidbodies of a normal level.
    /// </summary>
    /// <param name="rig">Rigidbody that is going to be managed during the gameplay.</param>
    public static void registerRigidbody( Rigidbody rig, bool ignorePause = false ) {
        //không được null
        if ( rig == null ) {
            return;
        }
        //nếu object chưa được chứa trong từ điển thì add vào
        if ( !rigidbodies.ContainsKey( rig ) ) {
            GamePlayManager.RigidbodyManager rigidbodyMan = new GamePlayManager.RigidbodyManager( rig );
            // A body registered during a pause is paused on entry unless ignorePause is set, so it
            // is resumed with the others later.
            if ( gamePaused && !ignorePause )
                rigidbodyMan.pause();

            rigidbodies.Add( rig, rigidbodyMan );
        }
    }

    //Remove any rigidbody from the collection of handled rigidbodies.
    public static void unregisterRigidbody( Rigidbody rig ) {
        if ( rig == null ) {
            return;
        }

        // Unregistering does not resume the body; one removed while paused stays kinematic.
        if ( rigidbodies.ContainsKey( rig ) )
            rigidbodies.Remove( rig );
    }

    public static void registerAnimator( Animator anim ) {
        if ( anim == null ) {
            return;
        }

        if ( !animators.ContainsKey( anim ) ) {
            GamePlayManager.AnimatorManager animMan = new GamePlayManager.AnimatorManager( anim );

            // Animators registered during a pause are stopped at once, so they come back at their
            // saved speed on resume.
            if ( gamePaused )
                animMan.pause();

            animators.Add( anim, animMan );
        }
    }

    public static void unregisterAnimator( Animator anim ) {
        if ( anim == null ) {
            return;
        }

        if ( animators.ContainsKey( anim ) )
            animators.Remove( anim );
    }

    #endregion
    #region ------------------ BELSALOR PLAYER MANAGEMENT ------------

    public static bool playerListIsDirty = true;
    [HideInInspector]
    private List<PlayerEntity> _playingPlayers;
    public List<PlayerEntity> playingPlayers {
        get {
            // The list is rebuilt only when something sets playerListIsDirty; changes to isPlaying
            // are not seen until then.
            if ( playerListIsDirty ) {
                playerListIsDirty = false;
                _playingPlayers = new List<PlayerEntity>();
                foreach ( PlayerEntity playerRe in activeGamePlayers.Values ) {
                    // Only players whose Rewired player is marked as playing are counted.
                    if ( playerRe.playerRewiredInput.isPlaying ) _playingPlayers.Add( playerRe );
                }
            }
            return _playingPlayers;
        }
    }

    public void initPlayersEntities() {
        Debug.Log( "REWIRED: initPlayerEntities" );

        // The system player holds every controller that no game player owns.
        systemPlayer = Rewired.ReInput.players.SystemPlayer;
        //Dichiarazione nuovo Player di Rewired per ogni giocatore
        for ( int p = 0; p < GameOptions.Self.numberOfPlayers; p++ ) {
            PlayerEntity newPlayer = new PlayerEntity();
            newPlayer.playerRewiredInput = Rewired.ReInput.players.GetPlayer( p );
            // Every player starts without a controller: Custom type with id -1 marks an unassigned
            // slot, and getControllerOwnerPlayerIndex never matches id -1.
            newPlayer.playerRewiredInput.isPlaying = false;
            newPlayer.controllerType = Rewired.ControllerType.Custom;
            newPlayer.controllerId = -1;
            newPlayer.vibrationMotorsCount = 0;
            activeGamePlayers.Add( p, newPlayer );
        }
    }

    public void resetAllControllersToSystem() {
        Debug.Log( "REWIRED: resetAllControllersToSystem. " + this.activeGamePlayers.Values.Count.ToString() + " activeGamePlayers. " + Rewired.ReInput.controllers.Joysticks.Count.ToString() + " joysticks." );
        rewiredDebug();
        foreach ( PlayerEntity playerRE in activeGamePlayers.Values ) {
            // All players lose their controllers' maps, mouse and playing flag, so every
            // controller goes back to the system player.
            playerRE.playerRewiredInput.controllers.maps.SetAllMapsEnabled( false );
            playerRE.playerRewiredInput.controllers.hasMouse = false;
            playerRE.playerRewiredInput.isPlaying = false;
            playerRE.controllerType = Rewired.ControllerType.Custom;
            playerRE.vibrationMotorsCount = 0;
            playerRE.controllerId = -1;
        }

        //añadimos los controles de joystick que estén disponibles al rewired player del sistema.
        foreach ( Rewired.Joystick j in Rewired.ReInput.controllers.Joysticks ) {
            // Passing true removes the joystick from any other player, so the system player
            // becomes the only owner.
            systemPlayer.controllers.AddController( j, true );
        }
        // da il controllo del mouse al system player
        systemPlayer.controllers.hasMouse = true;
        systemPlayer.controllers.maps.SetMapsEnabled( true, Rewired.ControllerType.Keyboard, "Default" );
        // Disabling the joystick maps before enabling the default layout leaves one joystick
        // layout enabled at a time.
        systemPlayer.controllers.maps.SetMapsEnabled( false, Rewired.ControllerType.Joystick, "Default" );
        systemPlayer.controllers.maps.SetMapsEnabled( true, Rewired.ControllerType.Joystick, "Default", defaultControllerLayout );

        Debug.Log( "REWIRED: after resetAllControllersToSystem" );
        rewiredDebug();
    }

    public int getFirstFreePlayer() {
        for ( int i = 0; i < GameOptions.Self.numberOfPlayers; i++ ) {
            // Returns the lowest index not playing, for example 1 when player 0 plays and player 1
            // is free, or -1 when all are playing.
            if ( activeGamePlayers[i].playerRewiredInput.isPlaying == false ) {
                return i;
            }
        }
        return -1;
    }

    public int getControllerOwnerPlayerIndex( Rewired.Controller _controller ) {
        for ( int i = 0; i < GameOptions.Self.numberOfPlayers; i++ ) {
            PlayerEntity playerRe = activeGamePlayers[i];
            // Ownership is matched by type and id together, since a joystick and the keyboard can
            // share an id.
            if ( playerRe.controllerId != -1 &&
                playerRe.controllerType == _controller.type &&
                playerRe.controllerId == _controller.id ) {
                return i;
            }
        }
        return -1;
    }

    public int tryToAddNewPlayer( Rewired.Controller _controller ) {
        Debug.Log( "REWIRED: tryToAddNewPlayer " + _controller );

        int playerToAdd = getFirstFreePlayer();
        // With every slot playing the join is refused and the controller stays with the system
        // player.
        if ( playerToAdd == -1 ) {
            Debug.Log( "Player join failed: no free player slot found" );
            return -1;
        }
        activeGamePlayers[playerToAdd].playerRewiredInput.isPlaying = true;
        activeGamePlayers[playerToAdd].controllerType = _controller.type;
        activeGamePlayers[playerToAdd].controllerId = _controller.id;
        // Joysticks that do not report vibration and keyboards get 0 motors, so the pause loop
        // never tries to vibrate them.
        if ( _controller.type == Rewired.ControllerType.Joystick && ( (Rewired.Joystick)_controller ).supportsVibration ) {
            activeGamePlayers[playerToAdd].vibrationMotorsCount = ( (Rewired.Joystick)_controller ).vibrationMotorCount;
        } else {
            activeGamePlayers[playerToAdd].vibrationMotorsCount = 0;
        }

        // The player data is set first; the actual Rewired transfer is queued and happens in the
        // next Update.
        assignControllerToPlayer( _controller, playerToAdd );
        return playerToAdd;
    }

    public void assignControllerToPlayer( Rewired.Controller _c, int _playerid ) {
        Debug.Log( "REWIRED: assignControllerToPlayer " + _c + " " + _playerid );

        // da il controllo del joystick al player Rewired corrispondente
        switch ( _c.type ) {
            case Rewired.ControllerType.Joystick:
                // The joystick leaves the system player at once so it stops driving system input,
                // and is added to the player later in manageControlsAssignments.
                systemPlayer.controllers.RemoveController( _c );
                Debug.Log( "Linked player with ID " + _playerid + " to joystick with ID" + _c.id + ". Frame " + Time.frameCount );
                // Add throws if this player already has a pending assignment in the same frame.
                this.controllersToAssignThisFrame.Add( _playerid, new List<Rewired.Controller>() { _c } );

                break;
            case Rewired.ControllerType.Keyboard:
                // The keyboard and mouse travel together: the system player loses its keyboard
                // maps and mouse now, and the player receives both in the next Update.
                systemPlayer.controllers.maps.SetMapsEnabled( false, Rewired.ControllerType.Keyboard, "Default" );
                Debug.Log( "Linked player with ID " + _playerid + " to keyboard. Frame " + Time.frameCount );
                systemPlayer.controllers.hasMouse = false;
                this.controllersToAssignThisFrame.Add( _playerid, new List<Rewired.Controller>() { _c, Rewired.ReInput.controllers.Mouse } );

                break;
        }
    }

    public void deassignPlayerController( int _playerToDeassignId ) {
        Debug.Log( "REWIRED: deassignPlayerControler " + _playerToDeassignId );

        // Only the last active controller is removed, so a keyboard player is unlinked through
        // whichever of keyboard or mouse was used last.
        Rewired.Controller _c = activeGamePlayers[_playerToDeassignId].playerRewiredInput.controllers.GetLastActiveController();

        if ( _c != null ) {
            switch ( _c.type ) {
                // da il controllo del joystick al player Rewired corrispondente
                case Rewired.ControllerType.Joystick:
                    activeGamePlayers[_playerToDeassignId].playerRewiredInput.controllers.RemoveController( _c );
                    Debug.Log( "Unlinked player with ID " + _playerToDeassignId + " and returned controller with ID " + _c.id + " to system. Frame " + Time.frameCount );
                    break;
                case Rewired.ControllerType.Keyboard:
                    activeGamePlayers[_playerToDeassignId].playerRewiredInput.controllers.maps.SetAllMapsEnabled( false );
                    Debug.Log( "Unlinked player with ID " + _playerToDeassignId + " and returned keyboard to system. Frame " + Time.frameCount );
                    activeGamePlayers[_playerToDeassignId].playerRewiredInput.controllers.hasMouse = false;
                    // The mouse is returned to the system player in the next Update along with the
                    // keyboard.
                    this.controllersToDeassignThisFrame.Add( Rewired.ReInput.controllers.Mouse );

                    break;
                default:
                    Debug.Log( "Unable to unlink player number " + _playerToDeassignId + ": custom controller detected. Frame " + Time.frameCount );
                    break;
            }
            // Every removed controller, including a custom one, is queued to have its maps enabled
            // on the system player.
            this.controllersToDeassignThisFrame.Add( _c );
            activeGamePlayers[_playerToDeassignId].playerController = null;
            activeGamePlayers[_playerToDeassignId].playerRewiredInput.isPlaying = false;
            activeGamePlayers[_playerToDeassignId].controllerType = Rewired.ControllerType.Custom;
            activeGamePlayers[_playerToDeassignId].controllerId = -1;
            activeGamePlayers[_playerToDeassignId].vibrationMotorsCount = 0;
            // All remaining controllers are cleared after the queue is filled, so _c is still
            // recorded for the system player.
            activeGamePlayers[_playerToDeassignId].playerRewiredInput.controllers.ClearAllControllers();
        } else {
            Debug.Log( "Unable to unlink player number " + _playerToDeassignId + ": last controller is null" );
        }
    }

    public int getFreePlayerSlotsNumber() {
        // Based on the cached playingPlayers list, so it can be out of date until
        // playerListIsDirty is set.
        return GameOptions.Self.numberOfPlayers - playingPlayers.Count;
    }

    /// <summary>
    /// Get the ID of the player associated with this player controller
    /// </summary>
    public int getPlayerNumber( PlayerController pc ) {
        foreach ( KeyValuePair<int, PlayerEntity> kvp in activeGamePlayers ) {
            if ( kvp.Value.playerController == pc ) {
                return kvp.Key;
            }
        }
        // -1 means the controller is not attached to any player.
        return -1;
    }

    //Funzione di controllo utilizzata per capire se il controller rilevato dagli eventi di rewired è già in uso alcuni ad uno dei due giocatori, è quindi da ignorare e lasciare scollegato se era stato precedentemente scollegato o non connesso.
    public bool controllerIsReConnected( Rewired.Controller _c ) {
        Debug.Log( "REWIRED: controllerIsReconnected " + _c );

        int playerId = getControllerOwnerPlayerIndex( _c );
        if ( playerId == -1 ) {
            if ( disconnectedPlayers.Count > 0 ) {
                playerId = disconnectedPlayers[0];
                disconnectedPlayers.RemoveAt( 0 );
            }
        } else {
            // The owner no longer waits for a controller, so it is removed from the waiting list.
            disconnectedPlayers.Remove( playerId );
        }

        // se trovo il player vuoto, lo ricollego, altrimenti permetto al giocatore di ricollegarsi nel corso del matchmaking
        if ( playerId != -1 ) {
            Debug.Log( "REWIRED: Found player number " + playerId + " to whom reconnect controller with ID " + _c.id + " and type " + _c.type );
            PlayerEntity playerRe = activeGamePlayers[playerId];
            playerRe.playerRewiredInput.isPlaying = true;
            playerRe.controllerType = _c.type;
            playerRe.controllerId = _c.id;
            if ( _c.type == Rewired.ControllerType.Joystick && ( (Rewired.Joystick)_c ).supportsVibration ) {
                playerRe.vibrationMotorsCount = ( (Rewired.Joystick)_c ).vibrationMotorCount;
            } else {
                playerRe.vibrationMotorsCount = 0;
            }
            assignControllerToPlayer( _c, playerId );
            // Each successful reconnection takes one from the disconnected controllers count.
            disconnectedControllers--;
            return true;
        } else {
            Debug.Log( "REWIRED: Connected controller with ID " + _c.id + " and type " + _c.type + " did not belong to any player, adding to system" );
            // A controller with no owner and no waiting player goes to the system player, ready to
            // be used for a new join.
            systemPlayer.controllers.AddController( _c, true );
        }

        return false;
    }

    /// <summary>
    /// Runs at the start of Update so controller changes queued during the previous frame are
    /// applied between frames and not during game logic.
    /// </summary>
    private void manageControlsAssignments() {
        var iterator = controllersToAssignThisFrame.GetEnumerator();
        while ( iterator.MoveNext() ) {
            var pair = iterator.Current;

            Rewired.Player.ControllerHelper playerControllers = activeGamePlayers[pair.Key].playerRewiredInput.controllers;
            // All of the player's maps are disabled before the new controllers' maps are enabled,
            // so old layouts do not stay active.
            playerControllers.maps.SetAllMapsEnabled( false );
            foreach ( var controller in pair.Value ) {
                switch ( controller.type ) {
                    case Rewired.ControllerType.Joystick:
                        Debug.Log( "REWIRED: managageControlsAssignments JOYSTICK" );
                        playerControllers.AddController( controller, true );
                        playerControllers.maps.SetMapsEnabled( true, controller.type, "Default", defaultControllerLayout );
                        break;
                    case Rewired.ControllerType.Mouse:
                        Debug.Log( "REWIRED: managageControlsAssignments MOUSE" );
                        playerControllers.hasMouse = true;
                        playerControllers.maps.SetMapsEnabled( true, controller.type, "Default" );
                        break;
                    case Rewired.ControllerType.Keyboard:
                        Debug.Log( "REWIRED: managageControlsAssignments KEYBOARD" );
                        playerControllers.hasKeyboard = true;
                        playerControllers.maps.SetMapsEnabled( true, controller.type, "Default" );
                        break;
                }

                Debug.Log( "REWIRED: Link executed. Frame " + Time.frameCount + " Controller: " + controller.type );
            }
        }
        // Both queues are cleared after use, so each controller change is applied only once.
        this.controllersToAssignThisFrame.Clear();
        foreach ( var controller in this.controllersToDeassignThisFrame ) {
            Debug.Log( "REWIRED: Unlink executed. Frame " + Time.frameCount + " Controller: " + controller.type );

            switch ( controller.type ) {
                case Rewired.ControllerType.Joystick:
                    Debug.Log( "REWIRED: managageControlsAssignments JOYSTICK 2" );
                    systemPlayer.controllers.AddController( controller, true );
                    break;
                case Rewired.ControllerType.Mouse:
                    Debug.Log( "REWIRED: managageControlsAssignments MOUSE 2" );
                    systemPlayer.controllers.hasMouse = true;
                    break;
            }
            // The layout argument only applies to joystick maps; it is passed for every returned
            // controller type.
            systemPlayer.controllers.maps.SetMapsEnabled( true, controller.type, "Default", defaultControllerLayout );
        }
        this.controllersToDeassignThisFrame.Clear();
    }

    public string defaultControllerLayout {
        get {
            // The setter does nothing, so the layout is always "Default".
            return "Default";
        }
        set {
        }
    }

    public void switchControllerLayout( PlayerEntity playerEntity, string layoutName ) {
        Debug.Log( "REWIRED: switchControllerLayout " + playerEntity + " " + layoutName );
        // The current Default map for this controller type is turned off before the new layout is
        // turned on, so only one layout stays active.
        playerEntity.playerRewiredInput.controllers.maps.SetMapsEnabled( false, playerEntity.controllerType, "Default" );
        playerEntity.playerRewiredInput.controllers.maps.SetMapsEnabled( true, playerEntity.controllerType, "Default", layoutName );
    }

    public Rewired.Player systemPlayer;
    #endregion

    #region ------------------ PLAYER SPAWNING ------------

    /// <summary>
    /// Set the default spawn tags to the players when a level is loaded or if the gameplay reset them.
    /// </summary>
    public void resetPlayerSpawns() {
        for ( int i = 0; i < playerSpawns.Length; i++ ) {
            // Tags are numbered from 1, so player index 0 spawns at "PlayerStart1".
            playerSpawns[i] = "PlayerStart" + ( i + 1 ).ToString();
        }

        unifiedPlayerSpawn = "PlayerStart";

        nextSpawnPointCode = string.Empty;
    }

    /// <summary>
    /// Get the current level of the gameplay.
    /// </summary>
    /// <returns>Current gameplay level instance.</returns>
    public Gameplay getGameplay() {
        return gameplay;
    }

    #endregion

    #region ------------------ START AND END / TOOLS ------------

    /// <summary>
    /// Initialize the gameplay level with the corresponded level scene and step to gameplay.
    /// </summary>
    /// <param name="_gameplay">Gameplay level instance</param>
    public void initializeGamePlay( Gameplay _gameplay, OnInitComplete onInitComplete = null ) {
        gameplay = _gameplay;
        initGame( onInitComplete );
    }

    /// <summary>
    /// Initialize the game when the level scene is loaded at delegate method.
    /// </summary>
    /// <param name="scene"></param>
    private void finalizeGameInitImmediate( string scene, OnInitComplete onInitComplete = null ) {
        if ( EditorGui.singletonExists ) {
            // In the level editor only the scene file name is recorded; no gameplay start takes
            // place.
            EditorGui.filename = Path.GetFileName( scene );
        } else
        // code to gameplay
        {
            restartGlobalUpdates();

            // Two nested next-frame eases delay the start by two Unity updates, letting the loaded
            // scene finish its own setup first.
            Easing.easeNextFrame( "GameplayManager", ( Easing es ) => {
                Easing.easeNextFrame( "GameplayManager", ( Easing _es ) => {

                    Self.onInitGame();
                    //continue logics
                    SceneManager.Self.resumeLogic();

                    // solo se non stiamo nel level editor
                    if ( EditorGui.Self == null ) {

                        switch ( GameOptions.Self.levelprePoolingType ) {
                            case GameOptions.LevelPrePoolingType.None:
                                break;
                            case GameOptions.LevelPrePoolingType.Full:
                                // Small levels can skip the full pre-pool through their level
                                // configuration.
                                if ( !BelsalorGameplay.Self.activeLevel.levelConfiguration.smallLevelAvoidPrepool )
                                    PrepoolManager.Self.prepool( PrepoolManager.PrepoolTypes.All );
                                break;
                            case GameOptions.LevelPrePoolingType.LevelTailored:
                                PrepoolManager.Self.prepool( scene );
                                break;
                        }
                    }

                    if ( onInitComplete != null ) onInitComplete();
                }, RenderTimerType.UnityUpdate );
            }, RenderTimerType.UnityUpdate );
        }
    }

    /// <summary>
    /// Initialize the game when the level scene is loaded during coroutine.
    /// </summary>
    /// <param name="scene"></param>
    private IEnumerator finalizeGameInit( string scene, SceneManager.OnLoadProgress onLoadProgress, OnInitComplete onInitComplete = null ) {
        if ( EditorGui.singletonExists ) {
            EditorGui.filename = Path.GetFileName( scene );
        } else
        // code to gameplay
        {
            // Progress values climb from 0.1 to 1 with one frame yielded between steps, so a
            // loading bar can draw each step.
            bool hasLoadProgressDelegate = false;
            if ( onLoadProgress != null ) hasLoadProgressDelegate = true;

            if ( hasLoadProgressDelegate ) onLoadProgress( 0.1f );
            yield return Yielders.EndOfFrame;
            if ( hasLoadProgressDelegate ) onLoadProgress( 0.25f );
            yield return Yielders.EndOfFrame;
            if ( hasLoadProgressDelegate ) onLoadProgress( 0.4f );

            Self.onInitGame();
            yield return Yielders.EndOfFrame;
            if ( hasLoadProgressDelegate ) onLoadProgress( 0.6f );

            //continue logics
            SceneManager.Self.resumeLogic();
            yield return Yielders.EndOfFrame;

            if ( hasLoadProgressDelegate ) onLoadProgress( 0.7f );

            // prepooling lo gestiamo solo se non siamo in edit mode
            if ( EditorGui.Self == null ) {
                if ( EditorGui.Self == null ) {
                    switch ( GameOptions.Self.levelprePoolingType ) {
                        case GameOptions.LevelPrePoolingType.None:
                            break;
                        case GameOptions.LevelPrePoolingType.Full:
                            if ( !BelsalorGameplay.Self.activeLevel.levelConfiguration.smallLevelAvoidPrepool )
                                PrepoolManager.Self.prepool( PrepoolManager.PrepoolTypes.All );
                            break;
                        case GameOptions.LevelPrePoolingType.LevelTailored:
                            PrepoolManager.Self.prepool( scene );
                            break;
                    }
                }

                yield return Yielders.EndOfFrame;
            }
            if ( hasLoadProgressDelegate ) onLoadProgress( 0.9f );

            if ( onInitComplete != null ) onInitComplete();
            yield return Yielders.EndOfFrame;
            if ( hasLoadProgressDelegate ) onLoadProgress( 1 );
        }

        // This timer log runs in editor mode as well as in gameplay.
        if ( GameOptions.Self.debugLoadLevel ) {
            Debug.LogError( DebugTimers.EndTimer( "Level Loading Times" ) );
        }
    }

    private static bool updatesStopped = false;
    private static float savedTimescale;

    public static void stopGloablUpdates() {
        if ( updatesStopped ) return;
        updatesStopped = true;
        if ( EditorGui.Self != null ) return;
    }

    public static void restartGlobalUpdates() {
        if ( !updatesStopped ) return;
        updatesStopped = false;
        if ( EditorGui.Self != null ) return;
    }

    public void initGame( OnInitComplete onInitComplete = null ) {
        // Unpausing first resumes every registered rigidbody and animator before the new level
        // loads.
        gamePaused = false;

        for ( int i = 0; i < playerSpawns.Length; i++ ) {
            // The next spawn code is a prefix for player tags, for example code "A" gives
            // "APlayerStart1", and a suffix for the shared tag, "PlayerStartA".
            playerSpawns[i] = nextSpawnPointCode + "PlayerStart" + ( i + 1 ).ToString();
        }

        unifiedPlayerSpawn = "PlayerStart" + nextSpawnPointCode;

        levelEarnedBiscuits = 0;

        loading = true;
        stopGloablUpdates();
        loadingDelayed = true;
        // Gameplay time stays frozen while the level loads.
        EvilTimer.gameplayTimer.setScale( 0 );

        SceneManager.Create();
        // The gameplay's network mode (the console's "gameplay server|client") makes the level a network game.
        if ( gameplay != null && gameplay.networkMode != NetworkGame.Mode.none ) {
            NetworkGame.create();
            if ( gameplay.networkMode == NetworkGame.Mode.server ) NetworkGame.Self.startServer(); else NetworkGame.Self.connectToServer();
        }

        onPreInitGame();

        string scene = string.Empty;
        if ( gameplay != null ) {
            scene = gameplay.getScene();
        }

        if ( !string.IsNullOrEmpty( scene ) ) {
            if ( gameplay.networkMode != NetworkGame.Mode.client ) {
                string scenePath = "Scenes/" + scene;
                // A .playscene file in streaming assets takes precedence over the .scene file with
                // the same name.
                if ( File.Exists( Application.streamingAssetsPath + "/" + scenePath + ".playscene" ) ) scenePath += ".playscene"; else scenePath += ".scene";
                SceneManager.Self.LoadAdditiveViaCoroutine( scenePath,
                    null,
                    null,
                    ( float v ) => {
                        LoadingGui.Self.setProgress( v );
                    },
                    ( SceneManager.OnLoadProgress onLoadProgress ) => {
                        // Levels finish loading in one step or over several frames depending on
                        // the loadLevelsInOneFrame option.
                        if ( GameOptions.Self.loadLevelsInOneFrame ) {
                            finalizeGameInitImmediate( scene, onInitComplete );

                        } else {
                            StartCoroutine( finalizeGameInit( scene, onLoadProgress, onInitComplete ) );
                        }
                    } );
            }
            // for network client loading level scenes is unnecessary
            else {
                // Clients do not load the scene, so completion runs before pre-pooling.
                if ( onInitComplete != null ) onInitComplete();

                if ( EditorGui.Self == null ) {
                    if ( EditorGui.Self == null ) {
                        switch ( GameOptions.Self.levelprePoolingType ) {
                            case GameOptions.LevelPrePoolingType.None:
                                break;
                            case GameOptions.LevelPrePoolingType.Full:
                                if ( !BelsalorGameplay.Self.activeLevel.levelConfiguration.smallLevelAvoidPrepool )
                                    PrepoolManager.Self.prepool( PrepoolManager.PrepoolTypes.All );
                                break;
                            case GameOptions.LevelPrePoolingType.LevelTailored:
                                PrepoolManager.Self.prepool( scene );
                                break;
                        }
                    }
                }
            }
        } else {
            Debug.LogWarning( "Level scene not found (also happens when opening editor). If error: check level names for consistency with level group" );
        }
        MouseManager.Self.HideCursor();
    }

    public void onPreInitGame() {
        // Characters registered for dialog stops in an earlier level are dropped before a new
        // level registers its own.
        charsToStopInDialogs.Clear();
        if ( gameplay != null ) {
            gameplay.onPreInitGame();
        }
    }

    public void onInitGame() {
        if ( gameplay != null ) {
            gameplay.onInitGame();
        }
    }

    /// <summary>
    /// End the current game and step to next one.
    /// </summary>
    public void endGame() {
        if ( GameDialog.currentDialog != null ) {
            GameDialog.currentDialog.destroy();
        }
    }

    public void enableEditor() {
        EditorGui gui = gameObject.AddComponent<EditorGui>();
        gui.editorGuiSkin = editorSkin;
    }

    /// <summary>
    /// Finalize the game levels structure and go back to pregame level to restart gameplay from beginning.
    /// </summary>
    public void tearDownGame() {
        endGame();
        MouseManager.Self.ShowCursor();
        SceneManager.Self.freeScene();

        gameplay = null;

        GameOptions.guiPerformanceMode = false;

        Debug.Log( "TearDownGame UnloadUnusedAssets" );
        // Assets from the freed scene are released after the gameplay reference is cleared.
        Resources.UnloadUnusedAssets();
    }

    #endregion
    #region ------------------ UPDATES ------------

    public GUISkin editorSkin;
    bool manageDelayedFocusLoss = false;

    /// <summary>
    /// Control all the gameplay objects updates if the game is not paused.
    /// </summary>
    public void Update() {
        // Queued controller changes are applied even while paused.
        manageControlsAssignments();

        // A focus loss during loading is held back until loading ends.
        if ( manageDelayedFocusLoss && !loading ) {
            onFocus( false );
            manageDelayedFocusLoss = false;
        }

        if ( gamePaused ) {
            return;
        }

        if ( gameplay != null ) {
            gameplay.update();
        }

    }

    void OnApplicationFocus( bool focusStatus ) {
        if ( loading ) {
            // Only a loss of focus is held back; regaining focus during loading clears the pending
            // loss.
            manageDelayedFocusLoss = !focusStatus;
        } else {
            onFocus( focusStatus );
        }
    }

    public void onFocus( bool focus ) {
    }
    #endregion

    #region ------------------ DEBUG ------------
    public void rewiredDebug() {
        string infoThisFrame = string.Empty;
        string statement = string.Empty;

        bool found = false;
        // Check Mouse Assignment
        foreach ( Rewired.Player player in Rewired.ReInput.players.AllPlayers ) {
            // Only playing players are checked, so a mouse held by the system player shows as not
            // found.
            if ( ( player.isPlaying ) && ( player.controllers.hasMouse ) ) {
                Debug.Log( "Mouse Id: " + ( Rewired.ReInput.controllers.Mouse ).id + "\nMouse assigned to player " + player.id );
                found = true;
                break;
            }
        }
        if ( !found ) {
            Debug.Log( "Mouse Not Found" );
        }

        found = false;
        // Check Keyboard Assignment
        foreach ( Rewired.Player player in Rewired.ReInput.players.AllPlayers ) {
            if ( ( player.isPlaying ) && ( player.controllers.ContainsController( Rewired.ReInput.controllers.Keyboard ) ) ) {
                Debug.Log( "Keyboard Id: " + ( Rewired.ReInput.controllers.Keyboard ).id + "\nKeyboard assigned to player " + player.id );
                found = true;
                break;
            }
        }
        if ( !found ) {
            Debug.Log( "Keyboard Not Found" );
        }

        // Log joystick info
        statement = "Rewired found " + Rewired.ReInput.controllers.joystickCount + " joysticks attached.";
        Debug.Log( statement );
        infoThisFrame = infoThisFrame + "\n" + statement + "\n";

        for ( int i = 0; i < Rewired.ReInput.controllers.joystickCount; i++ ) {
            Rewired.Joystick joystickTemp = Rewired.ReInput.controllers.Joysticks[i];
            statement = "[" + i + "] Joystick: " + joystickTemp.name + " id: " + joystickTemp.id + "\nHardware Name: " + joystickTemp.hardwareName + "\nIs Recognized: " + ( joystickTemp.hardwareTypeGuid != System.Guid.Empty ? "Yes" : "No" ) + "\nIs Assigned: " + ( Rewired.ReInput.controllers.IsControllerAssigned( joystickTemp.type, joystickTemp ) ? "Yes" : "No" ) + "\n";
            Debug.Log( statement );
            infoThisFrame = infoThisFrame + statement + "\n";
        }
        // Log player info

        foreach ( Rewired.Player player in Rewired.ReInput.players.AllPlayers ) {
            statement = "\nPlayerId = " + player.id + " is assigned " + player.controllers.joystickCount + " joysticks.";
            infoThisFrame += statement;
            Debug.Log( statement );

            foreach ( Rewired.Joystick joystick in player.controllers.Joysticks ) {
                // An empty hardware type GUID means the joystick was not recognised, and its maps
                // are not listed.
                bool isRecognized = ( joystick.hardwareTypeGuid != System.Guid.Empty );
                statement = "\nJoystick: " + joystick.name + " id: " + joystick.id + "\nIs Recognized: " + ( isRecognized ? "Yes" : "No" );
                Debug.Log( statement );
                infoThisFrame = infoThisFrame + statement + "\n";

                if ( isRecognized == false ) continue;

                foreach ( Rewired.ControllerMap map in player.controllers.maps.GetMaps( joystick.type, joystick.id ) ) {
                    statement = "Controller Map:\nCategory = " + ( Rewired.ReInput.mapping.GetMapCategory( map.categoryId ) ).name + "\nLayout = " + ( Rewired.ReInput.mapping.GetJoystickLayout( map.layoutId ) ).name + "\nenabled = " + map.enabled + "\n";
                    Debug.Log( statement );
                    infoThisFrame += statement;
                }
            }
        }

        infoThisFrame += this.playingPlayers.Count.ToString();
        if ( debugText != null ) {
            debugText.text = infoThisFrame;
        }
    }

    #endregion

    #region ------------------ RIGIDBODY MANAGER ------------

    /// <summary>
    /// Class to manage the rigidbodies simulation and physics into the game. 
    /// This manager control the pause state of the rigidbody to avoid problems during the gameplay.
    /// </summary>
    private class RigidbodyManager
    {
        /// <summary>
        /// Rigidbody instance of the manager.
        /// </summary>
        private Rigidbody rigidbody;

        private bool kinematic = true;
        private Vector3 velocity;
        private Vector3 angularVelocity;

        public RigidbodyManager( Rigidbody rig ) {
            rigidbody = rig;
        }

        /// <summary>
        /// Pause the rigidbody physics simulation. This method save the current state of the rigidbody and then pause it simulation.
        /// </summary>
        public void pause() {
            if ( rigidbody == null ) {
                return;
            }

            // A body that was already kinematic keeps that flag and its velocities are not saved,
            // so resume leaves it kinematic instead of turning physics on for it.
            if ( rigidbody.isKinematic ) {
                kinematic = true;
            } else {
                kinematic = false;

                velocity = rigidbody.velocity;
                angularVelocity = rigidbody.angularVelocity;

                // Making the body kinematic is what stops the simulation; velocity and angular
                // velocity are saved first because a kinematic body does not keep them for the
                // resume.
                rigidbody.isKinematic = true;
            }
        }

        /// <summary>
        /// Resume the rigidbody with the physics state saved before the pause.
        /// </summary>
        public void resume() {
            if ( rigidbody == null ) {
                return;
            }

            // Only bodies this manager made kinematic are released; restoring a body that was
            // kinematic before the pause would change its behaviour.
            if ( kinematic ) return;

            // isKinematic is cleared before the velocities are written back, because velocity set
            // on a kinematic body has no effect.
            rigidbody.isKinematic = false;
            rigidbody.velocity = velocity;
            rigidbody.angularVelocity = angularVelocity;
        }
    }

    #endregion
    #region ------------------ ANIMATOR MANAGER ------------

    /// <summary>
    /// Class to manage the animations into the game. 
    /// This manager control the pause state of the animator to avoid problems during the gameplay.
    /// </summary>
    private class AnimatorManager
    {
        /// <summary>
        /// Animator instance of the manager.
        /// </summary>
        private Animator animator;

        /// <summary>
        /// Holds the speed from the last pause; calling pause twice without resume would overwrite
        /// it with 0.
        /// </summary>
        private float speed;

        public AnimatorManager( Animator anim ) {
            animator = anim;
        }

        /// <summary>
        /// Pause the animator. This method save the current speed of the animator and then stops it.
        /// </summary>
        public void pause() {
            // Destroyed Unity objects compare equal to null, so a manager whose animator was
            // destroyed does nothing.
            if ( animator == null ) {
                return;
            }

            // Saving the current speed lets a slowed or sped-up animator return to the same rate,
            // for example 0.5 stays 0.5 after the pause instead of becoming 1.
            speed = animator.speed;
            animator.speed = 0;
        }

        /// <summary>
        /// Resume the animator with the speed saved before the pause.
        /// </summary>
        public void resume() {
            if ( animator == null ) {
                return;
            }

            animator.speed = speed;
        }
    }

    #endregion

}
#endregion
