using UnityEngine;

// The objects of MAIN for progression: the experience curve, economy and pick-up settings of GameOptions,
// the story popup, the name reader and the dialog box (the quest registry is in Scenes.Gameplay.cs).
public static partial class Scenes {
    static partial void AddRpg(GameObject guiRoot, GameOptions options) {
        // Experience: level n needs expCurveBase + n * expCurveIncrement points; each level gives
        // dogPointsPerLevel belief points; a tier spans dogLevelsPerTier levels.
        options.expCurveBase = 100;
        options.expCurveIncrement = 50;
        options.currentMaxDogLevels = 30;
        options.finalMaxDogLevels = 30;
        options.dogPointsPerLevel = 1;
        options.dogLevelsPerTier = 5;
        options.maxDogPointsFromKnowlede = 20;
        options.maxDogPointsFromCollection = 20;
        options.respecCostPerLevel = 10;

        // Items and interactable units within this distance of a player's pick-up point can be taken.
        options.interactionPickupRange = 1f;
        options.padInterfaceInputTimeGap = 0.15f;

        // The story popup ("achievement" and "tier has risen"), hidden until spawned.
        GameObject story = Child(guiRoot, "StoryAchievementGui", typeof(UIWidget), typeof(StoryAchievementGui));
        StoryAchievementGui sag = story.GetComponent<StoryAchievementGui>();
        sag.title = Child(story, "Title", typeof(UILabel)).GetComponent<UILabel>();
        sag.subtitle = Child(story, "Subtitle", typeof(UILabel)).GetComponent<UILabel>();
        sag.pressAnyKey = Child(story, "PressAnyKey", typeof(UILabel)).GetComponent<UILabel>();
        story.SetActive(false);
        options.storyAchievementGui = sag;

        // The name reader: a keyboard of 35 syllables (7 rows of 5, named by their index), the confirm row (OK, reset,
        // delete), the 13 letters of the name; each key has a collider for the mouse.
        GameObject reader = Child(guiRoot, "NameReaderGui", typeof(UIPanel), typeof(NameReaderGui));
        NameReaderGui nrg = reader.GetComponent<NameReaderGui>();
        nrg.title = Child(reader, "Title", typeof(UILabel)).GetComponent<UILabel>();
        GameObject keys = Child(reader, "Keyboard", typeof(NameReaderPanel));
        nrg.keyboardPanel = keys.GetComponent<NameReaderPanel>();
        nrg.keyboardPanel.rows = 7;
        nrg.keyboardPanel.columns = 5;
        nrg.keyboardPanel.keyboardLabels = new UILabel[35];
        for (int i = 0; i < 35; i++) {
            nrg.keyboardPanel.keyboardLabels[i] = Child(keys, i.ToString(), typeof(UILabel), typeof(BoxCollider)).GetComponent<UILabel>();
        }
        nrg.keyboardPanel.marker = Child(keys, "MARKER", typeof(UIWidget)).GetComponent<UIWidget>();
        GameObject confirm = Child(reader, "Confirm", typeof(NameReaderConfirmPanel));
        nrg.confirmPanel = confirm.GetComponent<NameReaderConfirmPanel>();
        nrg.confirmPanel.rows = 1;
        nrg.confirmPanel.columns = 3;
        nrg.okLabel = Child(confirm, "0", typeof(UILabel), typeof(BoxCollider)).GetComponent<UILabel>();
        nrg.resetLabel = Child(confirm, "1", typeof(UILabel), typeof(BoxCollider)).GetComponent<UILabel>();
        nrg.delLabel = Child(confirm, "2", typeof(UILabel), typeof(BoxCollider)).GetComponent<UILabel>();
        nrg.confirmPanel.marker = Child(confirm, "MARKER", typeof(UIWidget)).GetComponent<UIWidget>();
        nrg.confirmPanel.marker.gameObject.SetActive(false);
        GameObject display = Child(reader, "Name", typeof(NameReaderDisplay));
        nrg.nameDisplay = display.GetComponent<NameReaderDisplay>();
        for (int i = 0; i < 13; i++) {
            Child(display, i.ToString(), typeof(UILabel));
        }
        reader.SetActive(false);
        options.nameReaderGui = nrg;

        // The dialog box: the two portraits (listener left, speaker right) with their names, the caption of a line
        // and of a question, the skip hint, and the two answers of a question (a selector over both buttons).
        GameObject dialog = Child(guiRoot, "GameDialogGui", typeof(UIWidget), typeof(GameDialogGui));
        GameDialogGui gdg = dialog.GetComponent<GameDialogGui>();
        Child(dialog, "CHARACTER_LEFT", typeof(UITexture), typeof(GUICharacterPortrait));
        Child(dialog, "CHARACTER_RIGHT", typeof(UITexture), typeof(GUICharacterPortrait));
        gdg.leftCharacterName = Child(dialog, "LeftName", typeof(UILabel)).GetComponent<UILabel>();
        gdg.rightCharacterName = Child(dialog, "RightName", typeof(UILabel)).GetComponent<UILabel>();
        gdg.skipButton = Child(dialog, "Skip", typeof(UILabel)).GetComponent<UILabel>();
        gdg.sayFullGui = Child(dialog, "Say");
        gdg.captionSay = Child(gdg.sayFullGui, "Caption", typeof(UILabel)).GetComponent<UILabel>();
        gdg.answerFullGui = Child(dialog, "Question");
        gdg.captionAnswer = Child(gdg.answerFullGui, "Caption", typeof(UILabel)).GetComponent<UILabel>();
        GameObject answers = Child(gdg.answerFullGui, "Answers", typeof(UISelectButtonWithKeys));
        gdg.selector = gdg.answersRoot = answers.GetComponent<UISelectButtonWithKeys>();
        gdg.answersRoot.columns = 2;
        gdg.answers = new GameObject[2];
        for (int i = 0; i < 2; i++) {
            gdg.answers[i] = Child(answers, "Answer" + i, typeof(UISprite), typeof(UIButton), typeof(SimpleGameMenuButtonBehaviour));
            SimpleGameMenuButtonBehaviour button = gdg.answers[i].GetComponent<SimpleGameMenuButtonBehaviour>();
            button.label = Child(gdg.answers[i], "Label", typeof(UILabel)).GetComponent<UILabel>();
            button.masterSelector = gdg.answersRoot;
            Child(gdg.answers[i], "SELECTOR", typeof(UISprite));
        }
        dialog.SetActive(false);
        options.gameDialogGui = gdg;
        options.playerTalkingColor = new Color(1f, 0.9f, 0.6f);
        options.npcTalkingColor = Color.white;
        options.talkCaptionLetterTime = 0.02f;
    }
}
