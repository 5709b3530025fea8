using UnityEngine;

public class MinimapGui : GameInterface
{
  // mappa minimap
  public UITexture mapTexture;

  // dove si trova la camera
  private Camera camera;

  // label che mostra dove si trova il giocatore sulla mappa
  public UILabel levelNameLabel;

  // numero di livello del calabozo
  public UILabel levelCountLabel;

  // istanza del singleton
  public static MinimapGui self;

  public int targetResolution = 1024;

  // deve recentrarsi sul punto desiderato?
  bool movingToCenter = false;

  // etichetta per mostrare come fare il recenter
  public UILabel recenterHintLabel;

  // veon settate differenze dal nomrale durante la visione della minimappa
  float startOrthoSize = 6f;
  float movementSpeed = 6f;

  // usato per fare slittamento anziche' movimento brusco nel momento di cambio direzione
  Vector3 lastMovement = Vector3.zero;

  // eseguire per cacheare l'oggetto
  public static void cachePrefab()
  {
    // A single instance is kept and reused; it is only hidden between uses.
    if (self != null) return;
    self = ((GameObject)Instantiate(Resources.Load(@"GuiPrefabs/MinimapGui"))).GetComponent<MinimapGui>();
    self.gameObject.SetActive(false);
  }

  // apre e crea interfaccia ritornandone il component
  public static MinimapGui create(GamePlayManager.PlayerEntity ownerPlayerEntity)
  {
    if (self == null)
      cachePrefab();

    self.gameObject.SetActive(true);
    self.ownerPlayerEntity = ownerPlayerEntity;
    self.interfaceType = GameInterfaceTypes.Map;
    // init needs ownerPlayerEntity, so it must be set first.
    self.init();

    // ci assicuriamo che se anche abbiamo piu' di un gameInterface attualmente attivo, manteniamo comunque settato come isOpen per blocco fisica ecc
    isInterfaceOpen = true;

    return self;
  }

  public override void closeInterface()
  {
    base.closeInterface();

    // OnDestroy is called by hand to release the render camera, since the object is only disabled,
    // not destroyed.
    OnDestroy();

    self.gameObject.SetActive(false);
  }

  void init()
  {
    // settiamo varibili del text del minimap
    recenterHintLabel.text = CatalogManager.Self["MINIMAP_RECENTER_HINT", ownerPlayerEntity];

    // setup
    mapTexture.alpha = 0;

    // settiamo mappa ed etichetta
    BelsalorGameplay cg = (BelsalorGameplay)GamePlayManager.Self.getGameplay();
    LevelConfData lc = cg.activeLevel.levelConfiguration;

    levelNameLabel.text = CatalogManager.Self["LVL_" + lc.levelGroup];

    mapTexture.alpha = 1;

    // setting target resolution with image aspect ratio
    float aspectRatio = mapTexture.width / (float)mapTexture.height;

    // reperiamo la camera per visualizzare la mappa
    camera = Minimap.Self.createView(Mathf.FloorToInt(targetResolution * aspectRatio), targetResolution);

    // settiamo la texture al minimap correntemente settabile
    mapTexture.mainTexture = camera.targetTexture;

    // lo posizioniamo subito sopra il punto desiderato
    camera.transform.localPosition = Minimap.Self.worldToMinimapPoint(CameraController.Self.groundWatchedPoint);

    // settiamo dimensione iniziale della visuale
    camera.orthographicSize = startOrthoSize;

    // settiamo valore iniziale di movimento a nullo in maniera che non abbia necessita di "slittare" all'inizio
    lastMovement = Vector3.zero;
  }

  void Update()
  {
    // esaminiamo input giocatore
    Vector3 offset = new Vector3(ownerInputPlayer.GetAxis("Menu Horizontal"), ownerInputPlayer.GetAxis("Menu Vertical"), 0f).normalized;

    // andiamo prima per quanto riguarda il movimento verso centro
    if (movingToCenter)
    {
      // While recentering, the remaining distance replaces player input, and speed scales with it.
      offset = Minimap.Self.worldToMinimapPoint(CameraController.Self.groundWatchedPoint) - camera.transform.localPosition;
      // controllo se abbiamo raggiunto il centro
      if (offset.magnitude < 0.1f)
      {
        movingToCenter = false;
      }
    }

    // ora che abbiamo sicuro offset finale controlliamo se stiamo fermi
    if (offset.magnitude > 0)
    {
      camera.orthographicSize = Mathf.Lerp(camera.orthographicSize, 6.25f, EvilTimer.interfaceTimer.deltaTime * 10);
    }
    else
    {
      camera.orthographicSize = Mathf.Lerp(camera.orthographicSize, startOrthoSize, EvilTimer.interfaceTimer.deltaTime * 20);
    }

    // calcoliamo movimento ideale
    Vector3 movement = offset * movementSpeed * EvilTimer.interfaceTimer.deltaTime;
    // The smoothed movement keeps changes of direction from snapping.
    lastMovement = Vector3.Lerp(lastMovement, movement, EvilTimer.interfaceTimer.deltaTime * 10f);

    // applichiamo posizione
    Vector3 newPos = camera.transform.localPosition;

    // eseguiamo movimento slittando
    newPos += lastMovement;

    // controlliamo se stiamo andando fuori dal square
    Vector3 topLeftMinimapPoint = Minimap.Self.worldToMinimapPoint(new Vector3(TileMap3dManager.Self.extents.left, 0, TileMap3dManager.Self.extents.top));
    Vector3 bottomRightMinimapPoint = Minimap.Self.worldToMinimapPoint(new Vector3(TileMap3dManager.Self.extents.right, 0, TileMap3dManager.Self.extents.bottom));

    // dobbiamo fare clamp del movimento della camera per l'effettiva dimensione
    newPos.x = Mathf.Clamp(newPos.x, bottomRightMinimapPoint.x, topLeftMinimapPoint.x);
    newPos.y = Mathf.Clamp(newPos.y, bottomRightMinimapPoint.y, topLeftMinimapPoint.y);

    camera.transform.localPosition = newPos;

    // setto per recentrarsi solo se la mappa e' aperta
    if (ownerInputPlayer.GetButtonDown("Confirm"))
    {
      // Pressing Confirm starts recentering on the next frame.
      movingToCenter = true;
    }
  }

  void OnDestroy()
  {
    movingToCenter = false;
    // The camera is destroyed immediately so a new one from the next create does not overlap it.
    if (camera != null)
      DestroyImmediate(camera.gameObject);
  }
}
