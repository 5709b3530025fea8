using UnityEngine;

// The objects of MAIN for progression: the experience curve and economy settings of GameOptions,
// the quest registry and the story popup.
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

        // The quests, registered in its Start.
        Make("QuestManager", typeof(QuestManager));

        // The story popup ("achievement" and "tier has risen"), hidden until spawned.
        GameObject story = Child(guiRoot, "StoryAchievementGui", typeof(UIWidget), typeof(StoryAchievementGui));
        StoryAchievementGui sag = story.GetComponent<StoryAchievementGui>();
        sag.title = Child(story, "Title", typeof(UILabel)).GetComponent<UILabel>();
        sag.subtitle = Child(story, "Subtitle", typeof(UILabel)).GetComponent<UILabel>();
        sag.pressAnyKey = Child(story, "PressAnyKey", typeof(UILabel)).GetComponent<UILabel>();
        story.SetActive(false);
        options.storyAchievementGui = sag;
    }
}
