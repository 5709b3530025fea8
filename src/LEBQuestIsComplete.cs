/*
 * Graph branch that fires True when the quest chosen from QuestManager's ids is completed, and
 * False otherwise.
 */
using System;
using UnityEngine;

[System.Serializable]
public class LEBQuestIsComplete : LEBlockGameUnitOwned
{
    public LEBQuestIsComplete() : base() { }

    public override void setup()
    {
        addProperty("Quest", LEBlockPropertyType.PTString);

        addSocket("True", LESocketType.Multiple, null, LESocketMode.Out);
        addSocket("False", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        string questId = getPropertyString("Quest");
        var quest = QuestManager.Self.GetQuest(questId);

        // A quest id that QuestManager cannot find logs an error and is treated as incomplete,
        // firing False.
        if (quest == null)
        {
            Debug.LogError("Quest not found: " + questId);
            propagate("False");
            return false;
        }

        if (quest.isCompleted)
        {
            propagate("True");
        }
        else
        {
            propagate("False");
        }

        return false;
    }

    /// <summary>
    /// The editor lists QuestManager's quest ids for the Quest property; other property names get
    /// null.
    /// </summary>
    public override string[] getPropertyOptions(string name)
    {
        if (name == "Quest")
        {
            return QuestManager.Self.GetQuestIds();
        }

        return null;
    }

    /// <summary>
    /// The label includes the quest id, so graphs show which quest is being tested.
    /// </summary>
    public override string stringInfo()
    {
        return "Quest is complete: " + getPropertyString("Quest");
    }

    public override void reset(bool reinitialize) { }
}
