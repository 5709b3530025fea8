using UnityEngine;

/// <summary>
/// logo di start game
/// </summary>
public class LogoGui : MonoBehaviour
{
  // singoli pezzi scritta EVILAND
  public UITexture[] pieces;

  // ritardo di mostrazione dei pezzi
  public float delay;

  // delegate del OnComplete
  public delegate void OnComplete();
  private OnComplete onComplete;

  // indice lettera per caricamento variabile
  int i = 0;

  // inizio operazione
  private float startTime;

  // crea oggetto 
  public static LogoGui create(OnComplete onComplete = null)
  {
    GameObject go = NGUITools.AddChild(GameOptions.Self.GuiRoot, (GameObject)Resources.Load(@"Gui/LogoGui"));

    LogoGui eg = go.GetComponent<LogoGui>();
    eg.onComplete = onComplete;

    return eg;
  }

  void Start()
  {
    // The logo's total duration is counted from Start.
    startTime = EvilTimer.interfaceTimer.time;

    foreach (var piece in pieces)
      piece.color = Color.clear;
  }

  // istanza del tempo per controllo se istanziare nuovo pezzo
  private float lastTime = -100;

  void Update()
  {
    // switchiamo tra vari pezzi del logo in ordine
    // sempre che non siano esauriti i pezzi
    if (EvilTimer.interfaceTimer.time - lastTime > delay
     && i < pieces.Length)
    {
      lastTime = EvilTimer.interfaceTimer.time;
      // One piece becomes visible every delay seconds, in array order.
      pieces[i].color = Color.white;
      ++i;
    }
    // attivazione sottotitle
    if (i == 5)
      pieces[i].color = Color.Lerp(new Color(1, 1, 1, 0), Color.white, (EvilTimer.interfaceTimer.time - lastTime) / 0.5f);

    // Completion comes after the piece count plus eight delays; with 6 pieces and 0.5 s that is 7
    // s.
    if (EvilTimer.interfaceTimer.time - startTime > delay * (pieces.Length + 8))
    {
      if (onComplete != null)
      {
        onComplete();
        onComplete = null;
        Destroy(gameObject, 1);
      }
      else
      {
        // attendiamo eventuale griglia disegnata correttamente
        enabled = false;
      }
    }
  }
}
