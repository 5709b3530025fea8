using UnityEngine;

public static partial class Scenes {
    // The loggers and the remote error reports of MAIN.
    static partial void AddOnline(GameObject guiRoot, GameOptions options) {
        // Every Unity log message goes to the file logger of the logging profile: game.log in the working
        // folder (the persistent folder).
        GameObject logging = Make("EvilLogger", typeof(EvilLogger), typeof(FileLogger));
        EvilLogger logger = logging.GetComponent<EvilLogger>();
        logger.loggingProfile = logging.transform;
        logger.DebugLogRedirection = true;
        FileLogger file = logging.GetComponent<FileLogger>();
        file.logInfo = file.logDebug = file.logWarning = file.logError = true;

        // Errors are posted to the host RemoteLogger names; the scene holds it only where this machine
        // answers for that host, so that no report leaves the machine.
        if (Hosts.PointsHere("logs.example")) {
            Make("RemoteLogger", typeof(RemoteLogger));
        }

        // The main menu's news label and social buttons, shown while the game is in the main menu. The label
        // asks the news host (again only where this machine answers for it) and shows its lines one by one,
        // or the catalog's text when the request fails; a line with a <link> opens it when pressed.
        GameObject menu = Make("MainMenu", typeof(UIPanel), typeof(MainMenuPanel));
        GameObject news = Child(menu, "News", typeof(UILabel), typeof(UIButton), typeof(NewsFader));
        news.GetComponent<UIButton>().onClick.Add(new EventDelegate { target = news.GetComponent<NewsFader>(), methodName = "onButton" });
        if (Hosts.PointsHere("news.example")) {
            GetBelsaloroNews getNews = news.AddComponent<GetBelsaloroNews>();
            getNews.container = "mainmenu";
            getNews.fallbackCatalogId = "MAINMENU_NEWS_FALLBACK";
        }
        socialLinks links = menu.AddComponent<socialLinks>();
        foreach (var (label, method) in new[] { ("Facebook", "openFacebook"), ("Twitter", "openTwitter"), ("Steam", "openSteam"),
            ("Report a bug", "reportBugs") }) {
            GameObject button = Child(menu, label, typeof(UIButton));
            Child(button, "Label", typeof(UILabel)).GetComponent<UILabel>().text = label;
            button.GetComponent<UIButton>().onClick.Add(new EventDelegate { target = links, methodName = method });
        }
        foreach (Transform child in menu.transform) {
            child.gameObject.SetActive(false);
        }
    }

    // The main menu's part of the scene: its children are shown in the main menu state alone.
    class MainMenuPanel : MonoBehaviour {
        void Update() {
            foreach (Transform child in transform) {
                child.gameObject.SetActive(StateManager.currentStateName == "MainMenu");
            }
        }
    }
}
