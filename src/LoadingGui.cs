using UnityEngine;

public class LoadingGui : MonoBehaviour
{
  // il singleton di questo
  // lo rendiamo fisso per trasporterlo da una scena all'altra senza dover salvare ogni singola corrente modifica
  static LoadingGui _self;
  public static LoadingGui Self
  {
    get { return _self; }
  }

  // progress bar del caricamento
  public UISprite bar;

  // elementi visiviili cambiabili secondo il tipo di caricamento
  public UIWidget normalOverlay;
  public UITexture arenaOverlay;
  public GameObject arenaBackground;
  public GameObject normalBackground1;
  public GameObject normalBackground2;
  public UILabel normalLabel;
  public UILabel arenaTitleLabel;
  public UILabel arenaDescLabel;
  public UITexture arenaImage;
  public UILabel arenaPressToContinue;
  public UILabel[] controlsLabels;
  public UITexture controlsImage;
  public Texture ps4ControlImage, xBoxControlImage, switchSplitControlImage, switchWholeControlImage, mouseControlImage;
  /// <summary>
  /// Tips are numbered LOADING_TEXT_1 to LOADING_TEXT_50, since Range excludes the upper bound.
  /// </summary>
  const int loadingLines = 51;
  private float lastLabelRoll;
  private int lastLoadedLine = -1;

  // Use this for initialization
  void Awake()
  {
    // The instance is disabled at once and shown only through create, which reuses this same
    // object.
    _self = this;
    gameObject.SetActive(false);
  }

  // instanza di questa classe
  public LoadingGui create()
  {
    // create works on the static instance, not on the component it is called on.
    _self.gameObject.SetActive(true);

    // resettiamo progresso caricamento
    setProgress(0);

    // mettiamo la musica da caricamento
    EvilAudioManager.Self.PlayMusic("LoadingMusic", true, true);

    // controlliamo se siamo in un livello con arena
    if (ArenaGameplay.Self == null)
    {
      // deattiviamo tutto quello che non servira'
      arenaBackground.SetActive(false);
      // One of the two normal backgrounds is chosen at random, with even odds.
      if (UnityEngine.Random.value > 0.5f)
        normalBackground1.SetActive(true);
      else
        normalBackground2.SetActive(true);

      // deattiviamo overlay dello sfondo arena e teniamo i label normali
      arenaOverlay.gameObject.SetActive(false);
      if (!normalOverlay.gameObject.activeSelf)
        normalOverlay.gameObject.SetActive(true);

      // The tip label is only used on non-arena loading screens.
      rollLabel();
    }
    else
    {
      // attiviamo il background dell'arena
      arenaBackground.SetActive(true);
      normalBackground1.SetActive(false);
      normalBackground2.SetActive(false);

      // attiviamo overlay RING e i label dell'arena
      normalOverlay.gameObject.SetActive(false);
      if (!arenaOverlay.gameObject.activeSelf)
        arenaOverlay.gameObject.SetActive(true);

      // The arena name is the key for both the catalog texts and the level icon.
      string arenaName = ArenaGameplay.Self.level;

      // settiamo nome dell'arena
      arenaTitleLabel.text = CatalogManager.Self["LVL_" + arenaName].ToUpper();

      // settiamo descrizione dell'arena
      arenaDescLabel.text = CatalogManager.Self["LVL_" + arenaName + "_Description"];

      // settiamo immagine dell'arena
      arenaImage.mainTexture = (Texture)Resources.Load(@"LevelIcons/" + arenaName);

      // settiamo descrizione dei controlli
      controlsLabels[0].text = CatalogManager.Self["SIGN_MAINHAND"];
      controlsLabels[1].text = CatalogManager.Self["GUI_MAINHAND"];
      controlsLabels[2].text = CatalogManager.Self["SIGN_OFFHAND"];
      controlsLabels[3].text = CatalogManager.Self["GUI_OFFHAND"];
      controlsLabels[4].text = CatalogManager.Self["GUI_PICK"];
      controlsLabels[5].text = CatalogManager.Self["GUI_AIM"];
      // A control mode matching no case leaves the throw label unchanged.
      switch (CatalogManager.getCurrentlyUsedControls())
      {
        case CatalogManager.ControlsShown.Both: controlsLabels[6].text = CatalogManager.Self["GUI_THROW_BOTH"]; break;
        case CatalogManager.ControlsShown.Keyboard: controlsLabels[6].text = CatalogManager.Self["GUI_THROW_KEYBOARD"]; break;
        case CatalogManager.ControlsShown.Controller: controlsLabels[6].text = CatalogManager.Self["GUI_THROW_CONTROLLER"]; break;
      }
      controlsLabels[7].text = CatalogManager.Self["GUI_POW"];
      controlsLabels[8].text = CatalogManager.Self["GUI_EAT"];

      // settiamo immagine per il controller
      if (controlsImage != null)
      {
        Rewired.ReInput.ControllerHelper controllers = Rewired.ReInput.controllers;
        if (controllers.joystickCount > 0)
        {
          Debug.Log(controllers.Joysticks[0].name);
        }

        // The mouse image is always used; the joystick name is only logged.
        controlsImage.mainTexture = mouseControlImage;
      }
    }
    return _self;
  }

  private void rollLabel()
  {
    int num = 0;

    do
    {
      // The draw is repeated until it differs from the last tip, so the same tip never shows twice
      // in a row.
      num = UnityEngine.Random.Range(1, loadingLines);
    } while (lastLoadedLine == num);

    lastLoadedLine = num;

    normalLabel.text = CatalogManager.Self["LOADING_TEXT_" + lastLoadedLine];

    // Real time is used so the tip changes even while game time is paused during loading.
    lastLabelRoll = Time.realtimeSinceStartup;
  }

  // attiviamo il prompt di input del tasto
  public void showPressToContinue()
  {
    arenaPressToContinue.text = CatalogManager.Self["PRESS_ANY_KEY"];
    arenaPressToContinue.gameObject.SetActive(true);
  }

  public void close()
  {
    // resettiamo
    arenaPressToContinue.gameObject.SetActive(false);
    _self.gameObject.SetActive(false);
  }

  // settare progresso caricamento
  public void setProgress(float p)
  {
    // Any progress update rolls a new tip once ten seconds have passed since the last one.
    if (Time.realtimeSinceStartup - lastLabelRoll > 10)
    {
      rollLabel();
    }
    bar.fillAmount = p;
  }
}
