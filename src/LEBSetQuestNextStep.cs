/*
 * Graph block that advances the chosen quest by one step and fires OnChanged when the quest
 * reports that the step changed.
 */
using System;
using UnityEngine;

[System.Serializable]
public class LEBSetQuestNextStep : LEBlockGameUnitOwned
{
    public LEBSetQuestNextStep() : base() { }

    public override void setup()
    {
        addProperty("Quest", LEBlockPropertyType.PTString);
        addProperty("AvoidDirtyFlag", LEBlockPropertyType.PTBool);
        addSocket("OnChanged", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override string[] getPropertyOptions(string name)
    {
        if (name == "Quest")
        {
            return QuestManager.Self.GetQuestIds();
        }

        return null;
    }

    public override bool onActivate()
    {
        string questId = getPropertyString("Quest");
        var quest = QuestManager.Self.GetQuest(questId);

        // An unknown quest id logs an error and fires nothing.
        if (quest == null)
        {
            Debug.LogError("Quest not found: " + questId);
            return false;
        }

        bool notify = false;
        bool avoidDirtyFlag = false;
        // A block that lacks the AvoidDirtyFlag property keeps the default of false.
        if (properties.ContainsKey("AvoidDirtyFlag"))
        {
            avoidDirtyFlag = getPropertyBool("AvoidDirtyFlag");
        }

        // The request is always the current step plus one, so step 2 asks for 3, with notify
        // false. OnChanged fires only if SetCurrentStep returns true and the socket exists.
        if (quest.SetCurrentStep(quest.currentStep + 1, notify, avoidDirtyFlag) && sockets.ContainsKey("OnChanged"))
        {
            propagate("OnChanged");
        }

        return false;
    }

    public override string stringInfo()
    {
        return "Quest next step";
    }

    public override void reset(bool reinitialize) { }
}
