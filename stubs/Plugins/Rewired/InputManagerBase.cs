// Stand-in for Rewired (the input plug-in): InputManager_Base (the base of src/Rewired/InputManager.cs; waking it makes
// ReInput ready), the platform enums and external-tools types it uses, UserDataStore_PlayerPrefs (saves and loads the
// players' controller maps in PlayerPrefs), ControlMapper's UIElementInfo, and the namespaces the game imports.
using UnityEngine;
using Rewired.Utils.Interfaces;

namespace Rewired {
    public enum Platform { Unknown, Windows }

    public enum EditorPlatform { None }

    public enum WebplayerPlatform { None }

    public abstract class InputManager_Base : MonoBehaviour {
        protected bool isEditor;
        protected Platform platform;
        protected EditorPlatform editorPlatform;
        protected WebplayerPlatform webplayerPlatform;

        protected abstract void DetectPlatform();
        protected abstract void CheckRecompile();
        protected abstract IExternalTools GetExternalTools();

        void Awake() {
            DetectPlatform();
            ReInput.Initialize();
        }

        void OnDestroy() {
            ReInput.Shutdown();
        }
    }
}

namespace Rewired.Data {
    public class UserDataStore_PlayerPrefs : MonoBehaviour {
        // One PlayerPrefs string per player and map, keyed by the player, the controller type (a joystick by its
        // hardware type), the map category and the layout.
        static string Key(Player player, ControllerMap map) {
            string controller = map.controller is Joystick j ? "Joystick" + j.hardwareTypeGuid : map.controllerType.ToString();
            return "RewiredMap|" + player.name + "|" + controller + "|" + map.categoryId + "|" + map.layoutId;
        }

        public void Save() {
            foreach (Player player in ReInput.players.AllPlayers)
                foreach (ControllerMap map in player.controllers.maps.GetAllMaps())
                    PlayerPrefs.SetString(Key(player, map), map.Save());
            PlayerPrefs.Save();
        }

        // Maps with nothing saved keep their bindings.
        public void Load() {
            foreach (Player player in ReInput.players.AllPlayers)
                foreach (ControllerMap map in player.controllers.maps.GetAllMaps())
                    if (PlayerPrefs.HasKey(Key(player, map)))
                        map.Load(PlayerPrefs.GetString(Key(player, map)));
        }
    }
}

namespace Rewired.Utils.Interfaces {
    public interface IExternalTools { }
}

namespace Rewired.Utils {
    public class ExternalTools : Rewired.Utils.Interfaces.IExternalTools { }
}

namespace Rewired.UI.ControlMapper {
    public abstract class UIElementInfo : MonoBehaviour { }
}

// Imported by the game's files and by InputManager.cs, with nothing used from them.
namespace Rewired.Alien { }
namespace Rewired.Platforms { }
namespace Rewired.Examples { }
