/// <summary>
/// Gives a unit's story name: a stored name, truncated for display, else a catalog entry for its
/// object name, else a generic entry. isFemale is true only when gu[1][20] is 2.
/// </summary>
public static class TorletraGameUnitExtension
{
    public static string getStoryName(this GameUnit gu, bool isNpc)
    {
        string name = gu[1][19].asString;
        if (name.IsNullOrEmpty())
        {
            string objectName = gu.gameObject.name;
            // Replace strips every occurrence of the tier text: with tier 1, Guard1 becomes Guard,
            // and any other 1 in the name is removed too.
            if (isNpc)
                objectName = objectName.Replace(gu.tier.ToString(), string.Empty);
            if (CatalogManager.containKey(objectName))
            {
                return CatalogManager.Self[objectName];
            }
            else
            {
                return CatalogManager.Self["PLACEHOLDER_STORY_NAME"];
            }
        }
        return PlayerController.getTruncatedPlayerName(name);
    }

    public static bool isFemale(this GameUnit gu)
    {
        if (gu[1][20].asInt == 2)
            return true;
        return false;
    }
}
