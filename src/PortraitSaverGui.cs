/*
 * Adds a console command, generatePortraits followed by a count, that renders that many distinct
 * random character portraits and saves each as a PNG in a Portraits folder under the working
 * directory. Start registers the command, Generate creates or empties the folder and starts the
 * loop coroutine, and the coroutine dresses the portrait through clearEquipment and addEquipment
 * before capturing its render texture frame by frame.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class PortraitSaverGui : MonoBehaviour
{
  string path = @"./Portraits";
  GUICharacterPortrait portrait;
  List<GameUnit> equipments = new List<GameUnit>();


  void Start()
  {
    portrait = GetComponentInChildren<GUICharacterPortrait>();

    // togliamo il pannello per la creazione personalizzata
    portrait.gameObject.SetActive(false);

    EvilConsole.registerCommand("generatePortraits", (command, param, parArray) =>
    {
      int value = 0;

      // A parameter that is not an integer only logs a message and leaves the portrait hidden.
      if (!int.TryParse(param, out value))
      {
        EvilConsole.log("cant read number parameter");
        return;
      }

      // mettiamo attivo
      portrait.gameObject.SetActive(true);
      Generate(value);

    }, "generatePortraits number");
  }

  // generiamo le migliaia di immagini che potremmo mai voler vedere tutti i giorni come se fosse una festa
  void Generate(int number)
  {
    // ricreiamo la directory
    if (!Directory.Exists(path))
      Directory.CreateDirectory(path);
    else
    {
      // cancelliamo le foto precedenti
      string[] guids = Directory.GetFiles(path);
      foreach (string s in guids)
      {
        File.Delete(s);
      }
    }


    StartCoroutine(loop(number));
  }

  IEnumerator loop(int number)
  {
    EvilConsole.log("[00ff00]generating...");

    portrait.SetTextureSize(4096, 4096);
    // aspettiamo un frame
    yield return new WaitForEndOfFrame();

    string[] characters = new string[] { "Coso", "Cosa", "Flascio", "NonnoLaser", "Mariangiongiangela", "Yogurt", "Culocane", "Evilino", "Sio", "Annacosa", "Giancoso", "Daw" };
    string[] items = GameUnitCategorizer.listByTags["equipmentItem"].ToArray();
    string[] offhands = GameUnitCategorizer.listByTags["equipmentOffhand"].ToArray();
    string[] hats = GameUnitCategorizer.listByTags["equipmentHat"].ToArray();
    string[] pantss = GameUnitCategorizer.listByTags["equipmentPants"].ToArray();
    string[] chests = GameUnitCategorizer.listByTags["equipmentChest"].ToArray();

    // per controllo ridondanze
    HashSet<string> tmp = new HashSet<string>();

    // Each pass picks a random character and one entry per equipment category; Random.Range with
    // int bounds excludes the upper one, so every index is in range.
    for (int i = 0; i < number; i++)
    {
      string item = items[Random.Range(0, items.Length)];
      string offhand = string.Empty;
      // this is just to make name without modem
      do
      {
        // Offhands whose name contains "modem" are drawn again until another one comes up.
        offhand = offhands[Random.Range(0, offhands.Length)];
      } while (offhand.Contains("modem"));
      string hat = hats[Random.Range(0, hats.Length)];
      string pants = pantss[Random.Range(0, pantss.Length)];
      string chest = chests[Random.Range(0, chests.Length)];

      portrait.character = characters[Random.Range(0, characters.Length)];
      portrait.init(GUICharacterPortrait.PortraitCreation.fullCreation);

      var key = portrait.character + "_" + item + "_" + offhand + "_" + hat + "_" + pants + "_" + chest;

      // A repeated combination decrements i, so number counts unique images and each file name,
      // built from the joined picks, is written only once.
      if (tmp.Contains(key))
      {
        --i;
        continue;
      }
      else
      {
        tmp.Add(key);
      }

      clearEquipment();
      addEquipment(item);
      addEquipment(offhand);
      addEquipment(hat);
      addEquipment(pants);
      addEquipment(chest);

      // aspettiamo un po  di fine frame in maniera che la render texture venga disegnata a render concluso
      yield return new WaitForEndOfFrame();

      // Reading happens after the end-of-frame wait so the render texture holds the newly dressed
      // portrait; ReadPixels copies from whichever RenderTexture is active, hence setting it and
      // then clearing it.
      Texture2D image = new Texture2D(portrait.rTexture.width, portrait.rTexture.height, TextureFormat.ARGB32, false);
      RenderTexture.active = portrait.rTexture;
      image.ReadPixels(new Rect(0, 0, portrait.rTexture.width, portrait.rTexture.height), 0, 0);
      RenderTexture.active = null;
      byte[] pngData = image.EncodeToPNG();

      File.WriteAllBytes(path + "/" + key + ".png", pngData);

    }

    portrait.character = null;

    EvilConsole.log("[00ff00]Complete, images stored in: " + Path.GetFullPath(path).Replace(@"\", "/"));
  }



  // add equipment to visualizzare correttamente nella scena
  void addEquipment(string gameUnit)
  {
    var cp = portrait.gameUnit.connector.GetComponent<CharacterPreset>();

    if (cp.equipment == null)
      cp.equipment = new CharacterPreset.Equipment();

    GameUnit newGameUnit = null;
    // Tries the unit name with suffixes 1 through 20 and keeps the first one the factory
    // instantiates; the preset is registered under the unsuffixed name.
    for (int i = 1; i <= 20; ++i)
    {
      newGameUnit = GameUnitFactory.instantiateGameUnit(gameUnit + i, Vector3.zero, Quaternion.identity, false);
      if (newGameUnit != null)
        break;
    }

    cp.AddEquipmentPreset(gameUnit, newGameUnit.gameObject.GetComponent<EquipmentBehaviour>().preset);

    // mettiamo lista per cancellarlo dopo
    equipments.Add(newGameUnit);
  }
  // stripping dell'equipment del suddetto character
  void clearEquipment()
  {
    var cp = portrait.gameUnit.connector.GetComponent<CharacterPreset>();
    // Removes the preset of every unit added since the last clear, destroys the unit, and frees
    // pooled objects and unused assets after each one, then empties the list.
    foreach (var g in equipments)
    {
      if (cp.equipment != null)
        cp.RemoveEquipmentPreset(g.gameUnitName);
      Destroy(g.gameObject);

      // fixing the leak on pooled resources
      ResourceManager.destroyAllPooledObjects();
      Resources.UnloadUnusedAssets();
    }

    equipments.Clear();
  }
}
