using UnityEngine;

/// <summary>
/// Exhibits the players' match scores and their name inputs
/// </summary>

// describes a match/evolution score situation, with initial setup and timer
public class MatchScoreGui : MonoBehaviour
{
  // oggetto da clonare per ottenere una singola casella nel tabellone
  public GameObject linePrefab;

  // tabella elenco migliori tornei
  public UITable listTable;

  // label di timer
  public UILabel timerLabel;

  // numero di entry da visualizzare
  public int playerNumber = 4;

  // tempo di visualizzazione della tabella
  public float time = 30f;

  // informazioni sui vari giocatori
  private int[] scores;
  private string[] playerTextures;
  public int[] numbers;

  // lista di tutti gli oggetti casella di classifica
  private GameObject[] lines;

  // inizializza inputs per capire quando abbiamo gli schermi settati
  private ArcadePlayerNameInputGui[] inputs;

  // delay di avvio
  private float startTime;

  // delegate del OnComplete
  public delegate void OnSelectionComplete(string[] names);
  private OnSelectionComplete onSelectionComplete;

  // crea oggetto 
  public static MatchScoreGui create(string[] players, int[] scores, int[] numbers, OnSelectionComplete _onSelectionComplete)
  {
    GameObject go = NGUITools.AddChild(GameOptions.Self.GuiRoot, (GameObject)Resources.Load(@"Gui/MatchScoreGui"));

    MatchScoreGui mg = go.GetComponent<MatchScoreGui>();
    mg.numbers = numbers;
    mg.scores = scores;
    mg.playerTextures = players;
    // The row count comes from players, so scores and numbers must be at least as long.
    mg.playerNumber = players.Length;
    mg.onSelectionComplete = _onSelectionComplete;

    return mg;
  }

  void Start()
  {
    // Time.time is used, unlike the other screens, so the countdown follows Unity's scaled time.
    startTime = Time.time;

    inputs = new ArcadePlayerNameInputGui[playerNumber];

    lines = new GameObject[playerNumber];

    for (int i = 0; i < playerNumber; ++i)
    {
      lines[i] = NGUITools.AddChild(listTable.gameObject, linePrefab);
      // The raw score is the row's Y position, which the table uses to order rows.
      lines[i].transform.position = new Vector3(0, (float)(scores[i]), 0);
      inputs[i] = lines[i].GetComponentInChildren<ArcadePlayerNameInputGui>();

      // Each name input is bound to the player number given for its row.
      inputs[i].playerNumber = numbers[i];
      // icona personaggio
      lines[i].transform.Find("ICON").GetComponent<UITexture>().mainTexture = (Texture2D)Resources.Load(@"GUI/IconePersonaggi/" + playerTextures[i]);
      // The player badge texture is loaded by number, as P1, P2 and so on.
      lines[i].transform.Find("NUMBER").GetComponent<UITexture>().mainTexture = (Texture2D)Resources.Load(@"GUI/P" + numbers[i]);
      lines[i].transform.Find("SCORE").GetComponent<UILabel>().text = scores[i].ToString();
    }

    // settiamo prefab come gia' visualizzato in modo da non includerlo nella tabella
    linePrefab.SetActive(false);

    // allineiamo l'intera tabella
    listTable.Reposition();
  }

  void Update()
  {
    // calcoliamo tempo rimanente visualizzazione tabella
    int remainingTime = Mathf.FloorToInt(Mathf.Max(0, time - (Time.time - startTime)));
    timerLabel.text = remainingTime.ToString();

    // controllo input
    bool isInputComplete = true;
    foreach (ArcadePlayerNameInputGui ar in inputs)
    {
      // Every input must be complete; with no players the check passes at once.
      if (!ar.complete)
        isInputComplete = false;
    }

    // Either the timeout or all names entered ends the screen, and the callback then gets whatever
    // names are present.
    if (remainingTime == 0 || isInputComplete)
    {
      // bisogna mandare valore dei criptonomi
      if (onSelectionComplete != null)
      {
        string[] names = new string[playerNumber];
        for (int i = 0; i < playerNumber; i++)
          names[i] = inputs[i].playerName;
        onSelectionComplete(names);
      }


      // The object is destroyed in the same frame, so the callback runs at most once.
      Destroy(gameObject);
    }
  }
}
