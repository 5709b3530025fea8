/*
 * While the editor GUI singleton exists, adds one GameObjectTag component per inspector-set string
 * on Awake and strips them on OnDestroy. It also keeps a static registry of tag lists per game
 * unit name, built from comma-separated strings.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ResourceTag : MonoBehaviour
{
    private static Dictionary<string, List<string>> gameUnitOnlyTags = new Dictionary<string, List<string>>();

    public List<string> tags;

    private void Awake()
    {
        if (!EditorGui.singletonExists)
            return;

        foreach (var tagstring in tags)
        {
            var gameObjectTag = this.gameObject.AddComponent<GameObjectTag>();

            gameObjectTag.tag = tagstring;
        }
    }

    private void OnDestroy()
    {
        if (!EditorGui.singletonExists)
            return;

        var resourceTags = GetComponents<GameObjectTag>();

        // Removes every GameObjectTag on the object, not only those Awake added.
        foreach (var resourceTag in resourceTags)
            Destroy(resourceTag);
    }

    public static List<string> getGuTags(string gameUnitName)
    {
        if (gameUnitOnlyTags.ContainsKey(gameUnitName))
            return gameUnitOnlyTags[gameUnitName];

        // Returns null rather than an empty list when the name was never registered.
        return null;
    }

    public static void registerGameUnitTags(string gameUnitName, string tags)
    {
        // The first registration for a name wins; later calls are ignored.
        if (gameUnitOnlyTags.ContainsKey(gameUnitName))
            return;

        // None keeps empty entries, so "a,,b" yields three tags, one of them empty.
        var tagList = tags.Split(new[] {","}, System.StringSplitOptions.None).ToList();

        gameUnitOnlyTags.Add(gameUnitName, tagList);
    }
}
