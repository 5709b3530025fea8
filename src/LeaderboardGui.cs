using UnityEngine;

/// <summary>
/// exibits a table of ranked characters at tournament scene
/// </summary>

// esegue la "mostrazione" delle entry attuali dell'omonimo manager
public class LeaderboardGui : MonoBehaviour
{
  // oggetto da clonare per ottenere una singola casella nel tabellone
  public GameObject linePrefab;

  // tabella elenco migliori tornei
  public UITable listTable;

  // lista di tutti gli oggetti casella di classifica
  private GameObject[] lines;

  // numero di entry da visualizzare
  public int lineNumber = 10;

  // delegate del OnComplete
  public delegate void OnComplete();
  private OnComplete onComplete;

  // tempo desiderato per l'intera operazione
  private float time;

  // inizio operazione
  private float startTime;

  // crea oggetto 
  public static LeaderboardGui create(float time, OnComplete onComplete)
  {
    // The prefab is parented under the shared GUI root, and the timer starts at Start, not here.
    GameObject go = NGUITools.AddChild(GameOptions.Self.GuiRoot, (GameObject)Resources.Load(@"Gui/LeaderboardGui"));

    LeaderboardGui lg = go.GetComponent<LeaderboardGui>();
    lg.time = time;
    lg.onComplete = onComplete;

    return lg;
  }

  void Start()
  {
    // The interface timer is read both here and in Update, so the duration is measured on one
    // clock.
    startTime = EvilTimer.interfaceTimer.time;

    lines = new GameObject[lineNumber];

    for (int i = 0; i < lineNumber; ++i)
    {
      // Fewer stored scores than lineNumber leave the remaining slots of lines null.
      if (i >= LeaderboardManager.Self.scores.Count)
        break;

      lines[i] = NGUITools.AddChild(listTable.gameObject, linePrefab);
      // The Y position encodes the score, scaled down, so the table can order rows by it; 12000
      // points gives 0.12.
      lines[i].transform.position = new Vector3(0, LeaderboardManager.Self.scores[i].score * 0.00001f, 0);
      lines[i].transform.Find("ICON").GetComponent<UITexture>().mainTexture = (Texture2D)Resources.Load(@"GUI/IconePersonaggi/" + LeaderboardManager.Self.scores[i].character);
      lines[i].transform.Find("NAME").GetComponent<UILabel>().text = LeaderboardManager.Self.scores[i].name;
      lines[i].transform.Find("SCORE").GetComponent<UILabel>().text = LeaderboardManager.Self.scores[i].score.ToString();
    }

    // settiamo prefab come gia' visualizzato in modo da non includerlo nella tabella
    linePrefab.SetActive(false);

    // allineiamo l'intera tabella
    listTable.Reposition();
  }

  void Update()
  {
    // controlliamo se abbiamo finito il tempo a disposizione
    if (EvilTimer.interfaceTimer.time - startTime >= time
     && onComplete != null)
    {
      // The callback is cleared after one call so it fires only once, while the object lingers one
      // more second before destruction.
      onComplete();
      onComplete = null;
      Destroy(gameObject, 1);
    }
  }
}
