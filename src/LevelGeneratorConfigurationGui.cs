using UnityEngine;

// il GUI per modificare la configurazione del genratore
public class LevelGeneratorConfigurationGui : MonoBehaviour
{
  // limiti valori per la configurazione generazione
  // sliders nel gui
  public UISlider[] sliders;

  // label per valori da modificare
  public UILabel[] valueLabels;

  // input per inserimento del tileset da generare
  public UIInput tilesetLabel;

  // valori correnti
  // configurazione
  public int numeroStanze;
  public int difficolta;
  public int profondita;
  public float numeroSecondari;
  public float lunghezzaSecondari;
  public string tileset;


  public static LevelGeneratorConfigurationGui create()
  {
    GameObject go = (GameObject)Instantiate(Resources.Load(@"GuiPrefabs/LevelGeneratorConfigurationGui"));

    return go.GetComponent<LevelGeneratorConfigurationGui>();
  }

  void Update()
  {
    // modificiamo la visualizzazione di ogni valore
    for (int i = 0; i < sliders.Length; i++)
    {
      // Each slider gives a value in 0..1 that is mapped to its own range by index.
      float val = sliders[i].value;
      // switch di tutti i possibili slider
      if (i == 0)
      {
        // numeroStanze va da 5 a 40
        val = Mathf.Floor(5 + val * 35);
        numeroStanze = (int)val;
      }
      if (i == 1)
      {
        // difficolta' va da 1 a 100
        val = Mathf.Floor(1 + val * 99);
        difficolta = (int)val;
      }
      if (i == 2)
      {
        // numero di secondari
        val = val * 3;
        numeroSecondari = val;
      }
      if (i == 3)
      {
        // lunghezza dei secondari
        val = val * 3;
        lunghezzaSecondari = val;
      }
      if (i == 4)
      {
        // Depth ranges from 1 to 20.
        val = Mathf.Floor(1 + val * 19);
        profondita = (int)val;
      }
      // cambiamo valore sulla GUI
      valueLabels[i].text = val.ToString();

      Debug.LogError("Serve settaggio per RVI");
      // These writes run once per slider on each frame, using the values gathered so far.
      BelsalorGameplay.Self.activeLevel.levelConfiguration.setLevelTierForDebug(difficolta);
      BelsalorGameplay.Self.activeLevel.levelConfiguration.levelsCount = profondita;
      BelsalorGameplay.Self.activeLevel.levelConfiguration.tileset = tileset;
    }
    // settiamo tileset desiderato
    tileset = tilesetLabel.value;
  }
}
