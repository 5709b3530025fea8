/*
 * Loads, edits and serves translated text strings for the game. Each string is keyed by a text key
 * and read from per-language binary dictionaries in the Languages folder under streaming assets.
 * loadCurrentLanguageCatalog or loadCatalog picks a language, scans the folder through init,
 * deserializes the dictionary into the shared static _catalog, notifies onLanguageSwap listeners
 * and records how adjectives combine with names. Lookups through get or the indexers replace
 * bracketed control placeholders using conversion tables. Those tables are rebuilt lazily from the
 * current input bindings whenever conversionTablesAreDirty is set. The edit, import and export
 * methods change _catalog and write it back to the current language's file.
 */
using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;

using Random = UnityEngine.Random;
using System.IO;

#pragma warning disable 159

public class CatalogManager
{
  /// <summary>
  /// Created lazily by Self; the instance holds no state of its own and exists so the indexers can
  /// be used, all of which read the static catalog.
  /// </summary>
  protected static CatalogManager _self;

  /// <summary>
  /// Maps a text key to its translated value for the current language; replaced wholesale by load
  /// and emptied by init, so it is empty between those two calls or after a failed load.
  /// </summary>
  protected static Dictionary<string, string> _catalog;
  /// <summary>
  /// Name of the loaded language as stored in the preference and used as the file name; set only by
  /// loadCatalog.
  /// </summary>
  private static string _currentLanguage;
  private static AdjectiveCompositingType _currentLanguageCompositing;

  #region Languages

  /// <summary>
  /// File names without the .lang extension found by the last init scan, in the order GetFiles
  /// returned them; isAvailableLanguage matches against it.
  /// </summary>
  public static string[] languages;

  public delegate void OnLanguageSwap(string newLanguage);

  /// <summary>
  /// Invoked by load after a new dictionary is deserialized, with the language name that was
  /// loaded; not called when loading fails.
  /// </summary>
  public static OnLanguageSwap onLanguageSwap;

  /// <summary>
  /// Holds the message and exception text from the most recent failed load; it is not cleared when
  /// a later load succeeds.
  /// </summary>
  public static string error;

  /// <summary>
  /// Word order used when composing item names with adjectives; setlanguageCompositing picks one
  /// per language name and a failed load resets it to PREFIX_NAME_SUFFIX.
  /// </summary>
  public enum AdjectiveCompositingType
  {
    PREFIX_NAME_SUFFIX = 0,
    PREFIX_SUFFIX_NAME = 1,
    NAME_SUFFIX_pPREFIXp = 2
  }

  #endregion

  public CatalogManager() { }

  public static CatalogManager Self
  {
    get
    {
      if( _self == null )
      {
        _self = new CatalogManager();
      }

      return CatalogManager._self;
    }
  }

  /// <summary>
  /// Which input prompts the general conversion table shows: buildControlsConversionTables sets
  /// this from the platform and the players' controller types.
  /// </summary>
  public enum ControlsShown
  {
    Both,
    Controller,
    Keyboard
  }
  static ControlsShown controlsShown;

  public static string currentLanguage { get { return _currentLanguage; } }
  /// <summary>
  /// Display form of the language name: only "Spanish" is expanded, every other name is returned
  /// unchanged.
  /// </summary>
  public static string translatedCurrentLanguage
  {
    get
    {
      if( currentLanguage == "Spanish" )
      {
        return "Spanish (Latin American)";
      }
      else
      {
        return currentLanguage;
      }
    }
  }
  public static AdjectiveCompositingType currentLanguageCompositing { get { return _currentLanguageCompositing; } }

  /// <summary>
  /// Rescans the Languages folder and refreshes languages; it also clears any loaded catalog, so
  /// callers must follow it with load before lookups return translations.
  /// </summary>
  public static void init()
  {
    if( GameOptions.Self.debugFileSystem )
      Debug.Log( "CATALOGMANAGER -> Init (start)" );

    if( _catalog == null )
      _catalog = new Dictionary<string, string>();
    else
      _catalog.Clear();


    string dir = System.IO.Path.Combine( Application.streamingAssetsPath, "Languages" );
    // The "rom:/" prefix is removed from the streaming assets path before the directory is opened;
    // loadCatalog and load apply the same removal.
    dir = dir.Replace( "rom:/", string.Empty );
    DirectoryInfo di = new DirectoryInfo( dir );
    FileInfo[] fi = di.GetFiles( "*.lang" );
    List<string> retVal = new List<string>();
    foreach( FileInfo f in fi )
    {
      retVal.Add( Path.GetFileNameWithoutExtension( f.Name ) );
    }
    languages = retVal.ToArray();

    if( GameOptions.Self.debugFileSystem )
      Debug.Log( "CATALOGMANAGER -> Init (end)" );
  }

  /// <summary>
  /// Turns a Unity system language into the name used for language files; the three Chinese enum
  /// names are rewritten, e.g. ChineseSimplified becomes "Simplified Chinese", and the rest keep
  /// their enum names.
  /// </summary>
  public static string LanguageToString( SystemLanguage language )
  {
    string extendedLanguage = language.ToString();
    if( extendedLanguage == "Chinese" )
      extendedLanguage = "Simplified Chinese";
    if (extendedLanguage == "ChineseSimplified")
      extendedLanguage = "Simplified Chinese";
    if (extendedLanguage == "ChineseTraditional")
      extendedLanguage = "Traditional Chinese";


    return extendedLanguage;
  }
  /// <summary>
  /// Maps a code such as "pt-BR" to a language name by its first dash-separated part. "pt-BR"
  /// splits to ["pt","BR"]; the second part lowercased is "br", giving "Brazilian". The "zh"
  /// subtags are compared case-sensitively. Any unlisted first part falls through to the configured
  /// fallback language.
  /// </summary>
  public static string StandardCodeToLanguage(string code)
  {
    // Null characters are stripped first so that a code padded with them still matches the cases
    // below.
    code = code.Replace("\0", string.Empty);
    string[] splitting = code.Split('-');
    switch (splitting[0])
    {
      case "en":    return "English";
      case "ja":    return "Japanese";
      case "fr":    return "French";
      case "de":    return "German";
      case "es":    return "Spanish";
      case "it":    return "Italian";
      case "pt":
        if (splitting.Length == 1)
          return "Portuguese";
        else if(splitting[1].ToLower()=="br")
          return "Brazilian";
        else
          return "Portuguese";
      case "ko":    return "Korean";
      case "zh":
        if( splitting.Length== 1 )
          return "Chinese";
        else if (splitting[1] == "Hans")
          return "ChineseSimplified";
        else if (splitting[1] == "Hant")
          return "ChineseTraditional";
        else
          return "Chinese";
    }
    return LanguageToString(GameOptions.Self.fallbackLanguage);
  }
  #region Get current language from external file

  /// <summary>
  /// Chooses the startup language. A saved "Language" preference wins. The TIM build platform
  /// forces Italian either way. Without a saved preference, the system language is used when that
  /// option is on and the language setup is All or lists it. Otherwise All falls back to English
  /// and any other setup uses its first listed language.
  /// </summary>
  public static void loadCurrentLanguageCatalog()
  {
    if( GameOptions.Self.debugFileSystem )
      Debug.Log( "CATALOGMANAGER -> loadCurrentLanguageCatalog (start)" );

    SystemLanguage sysl = Application.systemLanguage;
    string str = LanguageToString( sysl );

    // The folder scan must run before loadCatalog so that isAvailableLanguage checks against the
    // current file list.
    init();
    if( String.IsNullOrEmpty( EvilFileSystem.Self.PPGetString( "Language", string.Empty ) ) )
    {
      if (GameOptions.Self.buildPlatform == GameOptions.BuildPlatform.TIM)
      {
        loadCatalog("Italian");
      }
      else
      if ( GameOptions.Self.useSystemLanguage &&
          ( GameOptions.Self.languagesSetup == GameOptions.LanguageSetup.All || GameOptions.Self.languageSetups[GameOptions.Self.languagesSetup].Contains( str ) )
        )
      {
        loadCatalog( str );
      }
      else if( GameOptions.Self.languagesSetup == GameOptions.LanguageSetup.All )
      {
        loadCatalog( "English" );
      }
      else
      {
        loadCatalog( GameOptions.Self.languageSetups[GameOptions.Self.languagesSetup][0] );
      }
    }
    else
    {
      if (GameOptions.Self.buildPlatform == GameOptions.BuildPlatform.TIM)
      {
        loadCatalog("Italian");
      }
      else
      {
        loadCatalog(EvilFileSystem.Self.PPGetString("Language", string.Empty));
      }
    }

    if( GameOptions.Self.debugFileSystem )
      Debug.Log( "CATALOGMANAGER -> loadCurrentLanguageCatalog (end)" );
  }

  /// <summary>
  /// Validates the requested name against the scanned list (case-insensitively) and checks that the
  /// file exists, then falls back to Italian on TIM or to the fallback language. The chosen name is
  /// saved as the preference before loading, so a fallback replaces what was requested.
  /// </summary>
  public static void loadCatalog( string language )
  {
    if( GameOptions.Self.debugFileSystem )
      Debug.Log( "CATALOGMANAGER -> loadCatalog (start)" );

    if( isAvailableLanguage( language ) && File.Exists( ( Application.streamingAssetsPath + "/Languages/" + language + ".lang" ).Replace( "rom:/", string.Empty ) ) )
    {
      _currentLanguage = language;
    }
    else
    {
      if (GameOptions.Self.buildPlatform == GameOptions.BuildPlatform.TIM)
      {
        _currentLanguage = "Italian";
      }
      else
      {
        _currentLanguage = GameOptions.Self.fallbackLanguage.ToString();
      }
    }

    EvilFileSystem.Self.PPSetString( "Language", _currentLanguage );
    // init empties _catalog and rescans the folder; load then replaces the dictionary. If load
    // throws, the catalog stays empty and every get returns its key unchanged.
    init();
    load( _currentLanguage );

    if( GameOptions.Self.debugFileSystem )
      Debug.Log( "CATALOGMANAGER -> loadCatalog (end)" );
  }


  // Whether a language file with this name was found in the languages folder
  private static bool isAvailableLanguage( string language )
  {
    if( languages == null )
      init();

    foreach( string available in languages )
    {
      if( string.Equals( available, language, StringComparison.OrdinalIgnoreCase ) )
        return true;
    }
    return false;
  }

  // Get handler for catalog (just to get entries)
  public string[] getKeys()
  {
    List<string> retVal = new List<string>( _catalog.Keys );
    return retVal.ToArray();
  }

  #endregion

  #region Edit and save local catalog

  // Add key to map
  public static void addKey( string key )
  {
    _catalog.Add( key, key );
    save();
  }

  // Remove key from map
  public static void deleteKey( string key )
  {
    _catalog.Remove( key );
    save();
  }

  // Set new value for a key
  public static void modifyValue( string key, string value )
  {
    _catalog[key] = value;
    save();
  }

  // Save current catalog to binary in the languages folder
  private static void save()
  {
    if( GameOptions.Self.debugFileSystem )
      Debug.Log( "CATALOGMANAGER -> save (start) ************************************************" );

    Stream stream = System.IO.File.Open( Application.streamingAssetsPath + "/Languages/" + _currentLanguage + ".lang", FileMode.Create );
    String fileName = Application.streamingAssetsPath + "/Languages/" + _currentLanguage + ".lang";

    var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
    formatter.Binder = new VersionDeserializationBinder();

    formatter.Serialize( stream, _catalog );
    stream.Close();

    if( GameOptions.Self.debugFileSystem )
      Debug.Log( "CATALOGMANAGER -> save (end)" );
  }

  /// <summary>
  /// Opens the language file through EvilFileSystem and deserializes it into _catalog. On success
  /// it notifies listeners and sets the compositing order. Any exception is caught: the message is
  /// stored in error, the stream is closed and compositing resets to PREFIX_NAME_SUFFIX.
  /// </summary>
  private static void load( string languageToLoad )
  {
    if( GameOptions.Self.debugFileSystem )
      Debug.Log( "CATALOGMANAGER -> load: " + languageToLoad );

    Stream stream = null;

    try
    {
      string path = Path.Combine( Application.streamingAssetsPath, "Languages/" + languageToLoad + ".lang" );
      path = path.Replace( "rom:/", string.Empty );
      Debug.Log("PATH: " + path);
      stream = EvilFileSystem.Self.FileOpen( path, FileMode.Open, FileAccess.Read );
      var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
      formatter.Binder = new VersionDeserializationBinder();
      _catalog = (Dictionary<string, string>) formatter.Deserialize( stream );
      stream.Close();

      if( onLanguageSwap != null )
      {
        onLanguageSwap( languageToLoad );
      }

#region Language Compositing
      setlanguageCompositing( languageToLoad );
#endregion
    }
    catch( Exception e )
    {
      error = "CatalogManager - Could not load current language: " + languageToLoad + "\n" + e.ToString();
      Debug.LogWarning( "CatalogManager - Could not load current language: " + languageToLoad + "\n" + e.ToString() );
      if( stream != null )
        stream.Close();

      _currentLanguageCompositing = AdjectiveCompositingType.PREFIX_NAME_SUFFIX;
    }

    if( GameOptions.Self.debugFileSystem )
      Debug.Log( "CATALOGMANAGER -> load (end)" );
  }

  /// <summary>
  /// Matches full language names, so "Portuguese" and any unlisted language use the default
  /// PREFIX_NAME_SUFFIX.
  /// </summary>
  private static void setlanguageCompositing( string languageToLoad )
  {
    switch( languageToLoad )
    {
      case "English":
      case "Italian":
        _currentLanguageCompositing = AdjectiveCompositingType.PREFIX_NAME_SUFFIX;
        break;
      case "Spanish":
      case "Brazilian":
      case "French":
      case "German":
        _currentLanguageCompositing = AdjectiveCompositingType.NAME_SUFFIX_pPREFIXp;
        break;
      case "Japanese":
      case "Traditional Chinese":
      case "Simplified Chinese":
      case "Korean":
        _currentLanguageCompositing = AdjectiveCompositingType.PREFIX_SUFFIX_NAME;
        break;
      default:
        _currentLanguageCompositing = AdjectiveCompositingType.PREFIX_NAME_SUFFIX;
        break;
    }
  }

  // Whether map contains key
  public static bool containKey( string key ) { return _catalog.ContainsKey( key ); }

  // Output current loaded catalog memory to csv
  public static void export( string filename )
  {
    if( GameOptions.Self.debugFileSystem )
      Debug.Log( "CATALOGMANAGER -> export (start)" );

    Stream stream = System.IO.File.Open( filename, FileMode.Create ); // FileMode.Create
    StreamWriter writer = new StreamWriter( stream );

    foreach( KeyValuePair<string, string> encoded in _catalog )
      writer.WriteLine( encoded.Key + "," + encoded.Value.Replace( "\n", "<br>" ) ); // Writes <br> instead of EOL because it would break CSV structure

    writer.Close();

    if( GameOptions.Self.debugFileSystem )
      Debug.Log( "CATALOGMANAGER -> export (end)" );
  }

  // Read csv into memory
  public static void import( string filename)
  {
    if( GameOptions.Self.debugFileSystem )
      Debug.Log( "CATALOGMANAGER -> import (start)" );

    Stream stream = System.IO.File.Open( filename, FileMode.Open, FileAccess.Read ); // FileMode.Open
    StreamReader reader = new StreamReader( stream );
    _catalog.Clear();

    while( !reader.EndOfStream )
    {
      string line = reader.ReadLine();
      int io = line.IndexOf( ',' );
      if( io > 1 )
        _catalog.Add( line.Substring( 0, io ), line.Substring( io + 1 ).Replace( "<br>", "\n" ) );
    }

    reader.Close();
    save(); // On import we want to save, because on-game changes won't persist on quit

    if( GameOptions.Self.debugFileSystem )
      Debug.Log( "CATALOGMANAGER -> export (end)" );
  }

  #endregion Edit and save local catalog

  #region Control suggestion manager

  /// <summary>
  /// Appends a separator only to non-empty text, so a missing controller binding leaves just the
  /// keyboard string in the mixed table rather than a leading slash.
  /// </summary>
  private static string addSlashIfNotNull(string input)
  {
    if (StringExt.IsNullOrEmpty(input))
    {
      return string.Empty;
    }
    return input + "/";
  }
  public static ControlsShown getCurrentlyUsedControls()
  {
    return controlsShown;
  }

  /// <summary>
  /// Rebuilds all three placeholder tables from the current bindings and then points the general
  /// table at one of them. Consoles always show controller prompts. Elsewhere, with no players it
  /// shows both. Otherwise it shows keyboard, controller or both, depending on which controller
  /// types the playing players use. Reading _catalog["DRAG"] throws if the catalog lacks that key,
  /// so a language must be loaded first.
  /// </summary>
  static void buildControlsConversionTables()
  {
    switch (GameOptions.Self.getBuildPlatform())
    {
      case GameOptions.BuildPlatform.XBOXONE  : controlsShown = ControlsShown.Controller; break;
      case GameOptions.BuildPlatform.PS4      : controlsShown = ControlsShown.Controller; break;
      case GameOptions.BuildPlatform.SWITCH   : controlsShown = ControlsShown.Controller; break;
      default:
        bool anyController = false;
        bool anyKeyboard   = false;
        if (GamePlayManager.Self.playingPlayers.Count == 0)
        {
          controlsShown = ControlsShown.Both;
        }
        else
        {
          for (int i = 0; i < GamePlayManager.Self.playingPlayers.Count; ++i)
          {
            if (GamePlayManager.Self.playingPlayers[i].controllerType == ControllerType.Keyboard)
              anyKeyboard = true;
            else
              anyController = true;
          }
          if (anyController && anyKeyboard) controlsShown = CatalogManager.ControlsShown.Both;
          else if (anyController) controlsShown = CatalogManager.ControlsShown.Controller;
          else controlsShown = CatalogManager.ControlsShown.Keyboard;
        }
      break;
    }

    // Each mixed row is "controller/keyboard"; for example, if Strike is bound to X on the pad and
    // J on the keyboard, "[attack]" becomes "X/J". Several controller entries share the "Open
    // Interface" action while the keyboard side uses separate open actions.
    _mixedConversionTable = new string[,] {
          {"[menuAuxiliary]" , addSlashIfNotNull (ControlsMenuGuiRewired.getControllerKeyStringForAction ("Menu Auxiliary"               , Pole.Positive)) + ControlsMenuGuiRewired.getKeyboardKeyStringForAction ("Menu Auxiliary"               , Pole.Positive)},
          {"[menuConfirm]"   , addSlashIfNotNull (ControlsMenuGuiRewired.getControllerKeyStringForAction ("Confirm"                     , Pole.Positive)) + ControlsMenuGuiRewired.getKeyboardKeyStringForAction ("Confirm"                     , Pole.Positive)},
          {"[interact]"      , addSlashIfNotNull (ControlsMenuGuiRewired.getControllerKeyStringForAction ("Pickup"                      , Pole.Positive)) + ControlsMenuGuiRewired.getKeyboardKeyStringForAction ("Pickup"                      , Pole.Positive)},
          {"[attack]"        , addSlashIfNotNull (ControlsMenuGuiRewired.getControllerKeyStringForAction ("Strike"                      , Pole.Positive)) + ControlsMenuGuiRewired.getKeyboardKeyStringForAction ("Strike"                      , Pole.Positive)},
          {"[inventory]"     , addSlashIfNotNull (ControlsMenuGuiRewired.getControllerKeyStringForAction ("Open Interface"              , Pole.Positive)) + ControlsMenuGuiRewired.getKeyboardKeyStringForAction ("Open Inventory"              , Pole.Positive)},
          {"[inventoryDrop]" , addSlashIfNotNull (ControlsMenuGuiRewired.getControllerKeyStringForAction ("Drop Item"                   , Pole.Positive)) + ControlsMenuGuiRewired.getKeyboardKeyStringForAction ("Drop Item"                   , Pole.Positive)},
          {"[special]"       , addSlashIfNotNull (ControlsMenuGuiRewired.getControllerKeyStringForAction ("Special Ability"            , Pole.Positive)) + ControlsMenuGuiRewired.getKeyboardKeyStringForAction ("Special Ability"            , Pole.Positive)},
          {"[map]"           , addSlashIfNotNull (ControlsMenuGuiRewired.getControllerKeyStringForAction ("Open Interface"              , Pole.Positive)) + ControlsMenuGuiRewired.getKeyboardKeyStringForAction ("Open Map"                    , Pole.Positive)},
          {"[aim]"           , addSlashIfNotNull (ControlsMenuGuiRewired.getControllerKeyStringForAction ("Aim Horizontal"              , Pole.Positive)) + ControlsMenuGuiRewired.getKeyboardKeyStringForAction ("Throw"                        , Pole.Positive)},
          {"[prevPage]"      , addSlashIfNotNull (ControlsMenuGuiRewired.getControllerKeyStringForAction ("Menu Pages Left"             , Pole.Positive)) + ControlsMenuGuiRewired.getKeyboardKeyStringForAction ("Menu Pages Left"             , Pole.Positive)},
          {"[nextPage]"      , addSlashIfNotNull (ControlsMenuGuiRewired.getControllerKeyStringForAction ("Menu Pages Right"            , Pole.Positive)) + ControlsMenuGuiRewired.getKeyboardKeyStringForAction ("Menu Pages Right"            , Pole.Positive)},
          {"[drag]"          , _catalog["DRAG"]},
          {"[beliefs]"       , addSlashIfNotNull (ControlsMenuGuiRewired.getControllerKeyStringForAction ("Open Interface"              , Pole.Positive)) + ControlsMenuGuiRewired.getKeyboardKeyStringForAction ("Open Beliefs"                , Pole.Positive)},
          {"[utility]"       , addSlashIfNotNull (ControlsMenuGuiRewired.getControllerKeyStringForAction ("Utility"                     , Pole.Positive)) + ControlsMenuGuiRewired.getKeyboardKeyStringForAction ("Utility"                     , Pole.Positive)},
          {"[menuVertical]"  , addSlashIfNotNull (ControlsMenuGuiRewired.getControllerKeyStringForAction ("Menu Vertical"               , Pole.Positive)) + ControlsMenuGuiRewired.getKeyboardKeyStringForAction ("Menu Vertical"               , Pole.Positive)},
          {"[colorAxis]"     , addSlashIfNotNull (ControlsMenuGuiRewired.getControllerKeyStringForAction ("Color Axis"                  , Pole.Positive)) + ControlsMenuGuiRewired.getKeyboardKeyStringForAction ("Color Axis"                  , Pole.Positive)},
          {"[questlog]"      , addSlashIfNotNull (ControlsMenuGuiRewired.getControllerKeyStringForAction ("Open Interface"              , Pole.Positive)) + ControlsMenuGuiRewired.getKeyboardKeyStringForAction ("Open QuestLog"                , Pole.Positive)},
          {"[menuCancel]"    , addSlashIfNotNull (ControlsMenuGuiRewired.getControllerKeyStringForAction ("Cancel"                      , Pole.Positive)) + ControlsMenuGuiRewired.getKeyboardKeyStringForAction ("Cancel"                      , Pole.Positive)},
        };

    _keyboardConversionTable = new string[,] {
          {"[menuAuxiliary]" , ControlsMenuGuiRewired.getKeyboardKeyStringForAction ("Menu Auxiliary")},
          {"[menuConfirm]"   , ControlsMenuGuiRewired.getKeyboardKeyStringForAction ("Confirm"        )},
          {"[interact]"      , ControlsMenuGuiRewired.getKeyboardKeyStringForAction ("Pickup"         )},
          {"[attack]"        , ControlsMenuGuiRewired.getKeyboardKeyStringForAction ("Strike"         )},
          {"[inventory]"     , ControlsMenuGuiRewired.getKeyboardKeyStringForAction ("Open Inventory" )},
          {"[inventoryDrop]" , ControlsMenuGuiRewired.getKeyboardKeyStringForAction ("Drop Item"      )},
          {"[special]"       , ControlsMenuGuiRewired.getKeyboardKeyStringForAction ("Special Ability")},
          {"[map]"           , ControlsMenuGuiRewired.getKeyboardKeyStringForAction ("Open Map"       )},
          {"[aim]"           , ControlsMenuGuiRewired.getKeyboardKeyStringForAction ("Throw"          )},
          {"[prevPage]"      , ControlsMenuGuiRewired.getKeyboardKeyStringForAction ("Menu Pages Left")},
          {"[nextPage]"      , ControlsMenuGuiRewired.getKeyboardKeyStringForAction ("Menu Pages Right")},
          {"[drag]"          , _catalog["DRAG"]},
          {"[beliefs]"       , ControlsMenuGuiRewired.getKeyboardKeyStringForAction ("Open Beliefs"      )},
          {"[utility]"       , ControlsMenuGuiRewired.getKeyboardKeyStringForAction ("Utility"           )},
          {"[menuVertical]"  , ControlsMenuGuiRewired.getKeyboardKeyStringForAction ("Menu Vertical"     )},
          {"[colorAxis]"     , ControlsMenuGuiRewired.getKeyboardKeyStringForAction ("Menu Vertical"     )},
          {"[questlog]"      , ControlsMenuGuiRewired.getKeyboardKeyStringForAction ("Open QuestLog"      )},
          {"[menuCancel]"    , ControlsMenuGuiRewired.getKeyboardKeyStringForAction ("Cancel"             )},
        };
      
    // Unlike the other two tables, this one also has "[cmap]", "[prevInterface]" and
    // "[nextInterface]" rows and no "[drag]" row, so those placeholders are replaced only when the
    // controller table is in use.
    _controllerConversionTable = new string[,] {
          {"[menuAuxiliary]", ControlsMenuGuiRewired.getControllerKeyStringForAction ("Menu Auxiliary")},
          {"[menuConfirm]"  , ControlsMenuGuiRewired.getControllerKeyStringForAction ("Confirm"       )},
          {"[interact]"     , ControlsMenuGuiRewired.getControllerKeyStringForAction ("Pickup"        )},
          {"[attack]"       , ControlsMenuGuiRewired.getControllerKeyStringForAction ("Strike"        )},
          {"[inventory]"    , ControlsMenuGuiRewired.getControllerKeyStringForAction ("Open Interface")},
          {"[inventoryDrop]", ControlsMenuGuiRewired.getControllerKeyStringForAction ("Drop Item"     )},
          {"[special]"      , ControlsMenuGuiRewired.getControllerKeyStringForAction ("Special Ability")},
          {"[map]"          , ControlsMenuGuiRewired.getControllerKeyStringForAction ("Open Interface")},
          {"[cmap]"         , ControlsMenuGuiRewired.getControllerKeyStringForAction ("Open Interface")},
          {"[aim]"          , ControlsMenuGuiRewired.getControllerKeyStringForAction ("Aim Horizontal")},
          {"[prevPage]"     , ControlsMenuGuiRewired.getControllerKeyStringForAction ("Menu Pages Left")},
          {"[nextPage]"     , ControlsMenuGuiRewired.getControllerKeyStringForAction ("Menu Pages Right")},
          {"[prevInterface]", ControlsMenuGuiRewired.getControllerKeyStringForAction ("Menu Interfaces Left")},
          {"[nextInterface]", ControlsMenuGuiRewired.getControllerKeyStringForAction ("Menu Interfaces Right")},
          {"[beliefs]"      , ControlsMenuGuiRewired.getControllerKeyStringForAction ("Open Interface")},
          {"[utility]"      , ControlsMenuGuiRewired.getControllerKeyStringForAction ("Utility")},
          {"[menuVertical]" , ControlsMenuGuiRewired.getControllerKeyStringForAction ("Menu Vertical")},
          {"[colorAxis]"    , ControlsMenuGuiRewired.getControllerKeyStringForAction ("Color Axis")},
          {"[questlog]"     , ControlsMenuGuiRewired.getControllerKeyStringForAction ("Open Interface")},
          {"[menuCancel]"   , ControlsMenuGuiRewired.getControllerKeyStringForAction ("Cancel")},
        };

    // The three cases cover every ControlsShown value, so the general table is always assigned
    // after a rebuild.
    switch (controlsShown)
    {
      case ControlsShown.Both       : _generalConversionTable = _mixedConversionTable;      break;
      case ControlsShown.Keyboard   : _generalConversionTable = _keyboardConversionTable;   break;
      case ControlsShown.Controller : _generalConversionTable = _controllerConversionTable; break;
    }
  }
  private static string[,] _generalConversionTable;
  private static string[,] _keyboardConversionTable;
  private static string[,] _controllerConversionTable;
  private static string[,] _mixedConversionTable;

  /// <summary>
  /// Each table property rebuilds all tables on first access after the flag is set and clears it,
  /// so later reads reuse the same arrays until something sets conversionTablesAreDirty again.
  /// </summary>
  public static string[,] generalConversionTable    { get { if (conversionTablesAreDirty) { buildControlsConversionTables(); conversionTablesAreDirty = false; } return _generalConversionTable;    } }
  public static string[,] keyboardConversionTable   { get { if (conversionTablesAreDirty) { buildControlsConversionTables(); conversionTablesAreDirty = false; } return _keyboardConversionTable;   } }
  public static string[,] controllerConversionTable { get { if (conversionTablesAreDirty) { buildControlsConversionTables(); conversionTablesAreDirty = false; } return _controllerConversionTable; } }
  public static string[,] mixedConversionTable      { get { if (conversionTablesAreDirty) { buildControlsConversionTables(); conversionTablesAreDirty = false; } return _mixedConversionTable;      } }

  /// <summary>
  /// Starts true so the first lookup builds the tables; it is public so other code can force a
  /// rebuild, for example after bindings or players change.
  /// </summary>
  public static bool conversionTablesAreDirty = true;

  #endregion

  #region New syntax

  /// <summary>
  /// The setter changes only the in-memory catalog without saving, unlike modifyValue.
  /// </summary>
  public string this[string key]
  {
    get { return get   (key); }
    set { _catalog[key] = value; }
  }

  public string this[string key, ConversionTable conversionTable]
  {
    get { return get   (key, conversionTable); }
  }

  /// <summary>
  /// Picks the keyboard table for a keyboard player and the controller table for any other type, so
  /// prompts match that player's device regardless of the general setting.
  /// </summary>
  public string this[string key, GamePlayManager.PlayerEntity playerEntity]
  {
    get
    {
      if (playerEntity.controllerType == ControllerType.Keyboard)
        return get (key, ConversionTable.Keyboard);
      else
        return get (key, ConversionTable.Controller);
    }
  }

  /// <summary>
  /// Looks the key up and, if it is found, applies each general table row as a plain Replace in row
  /// order, then applies the global conversions. A missing key is returned as is, so untranslated
  /// text shows its key. For example, "Press [attack]" becomes "Press J" with the keyboard table.
  /// </summary>
  public static string get (string key)
  {
    string retString;

    if( _catalog.TryGetValue(key, out retString) )
    {
      // Reading the property here can trigger a full table rebuild, which needs the catalog's DRAG
      // entry and the game's player list.
      string[,] conversionTableFull = generalConversionTable;
      for (int i = 0; i < conversionTableFull.GetLength(0); ++i)
        retString = retString.Replace (conversionTableFull[i, 0], conversionTableFull[i, 1]);
      globalGameConversions (ref retString);

      return retString;
    }

    return key;
  }

  /// <summary>
  /// Same as the single-argument get, but replaces placeholders from the chosen table; General and
  /// any unlisted value both use the general table.
  /// </summary>
  public static string get (string key, ConversionTable conversionTable)
  {
    string retString;

    if (_catalog.TryGetValue (key, out retString))
    {
      string[,] conversionTableFull = getConversionTabe(conversionTable);
      for (int i = 0; i < conversionTableFull.GetLength(0); ++i)
        retString = retString.Replace (conversionTableFull[i, 0], conversionTableFull[i, 1]);
      globalGameConversions (ref retString);

      return retString;
    }

    return key;
  }

  public enum ConversionTable
  {
    General,
    Mixed,
    Keyboard,
    Controller
  }

  /// <summary>
  /// Returns the lazily built table for the choice; each property rebuilds all tables if they are
  /// marked dirty.
  /// </summary>
  public static string[,] getConversionTabe (ConversionTable conversionTable)
  {
    switch (conversionTable)
    {
      case ConversionTable.Mixed      : return mixedConversionTable;
      case ConversionTable.Keyboard   : return keyboardConversionTable;
      case ConversionTable.Controller : return controllerConversionTable;
      default                         : return generalConversionTable;
    }
  }

  #endregion

  #region Global non-language conversions

  private static Dictionary<string, int> qc, qd;

  /// <summary>
  /// Runs after the control placeholders on every successful lookup, replacing "[RespecCost]" with
  /// the current respec cost formatted by NumberPrefixCorrector.
  /// </summary>
  static void globalGameConversions (ref string entry)
  {
    entry = entry.Replace ("[RespecCost]", NumberPrefixCorrector.fixValue (BeliefTreeManager.getRespecCost ()));
  }

  #endregion

  #region Debug tools

  /// <summary>
  /// Reads the backing field directly, so it shows the general table as last built without
  /// triggering a rebuild, and it needs a build to have happened first.
  /// </summary>
  public static void dumpConversionTableForDebug ()
  {
    string log = string.Empty;
    for (int i = 0; i < _generalConversionTable.GetLength(0); ++i)
      log += _generalConversionTable[i, 0] + " -> " + _generalConversionTable[i, 1] + "\n";
    SavingGui.Self.showErrorWindow (log);
  }

  #endregion
}
