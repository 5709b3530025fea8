/*
 * Holds the game's quests and their progress. Each quest is defined in Start with an id, a step
 * count, a solution cost, a priority and a type. Progress lives in the profile savegame under keys
 * built from the quest id, never in fields: currentStep 0 means not started, and reaching the step
 * count means completed. Steps are numbered from 1, and their texts come from the catalog.
 * SetCurrentStep moves progress and raises the modified and dirty flags. The list queries filter
 * on those flags and sort by ascending priority, and CheckDirtyQuests reports any started dirty
 * quest at most once every two seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One numbered step of a quest. It holds no state of its own and derives every value from keys
/// such as "QST_StopDog_3_description".
/// </summary>
public class QuestStep
{
    public Quest quest;
    public int number;

    public string description
    {
        get
        {
            return CatalogManager.get("QST_" + this.quest.id + "_" + this.number + "_description");
        }
    }

    public string solution
    {
        get
        {
            return CatalogManager.get("QST_" + this.quest.id + "_" + this.number + "_solution");
        }
    }

    public bool haveSolution
    {
        get
        {
            // True when the catalog has a solution entry for this step, so solution can be shown.
            return CatalogManager.containKey("QST_" + this.quest.id + "_" + this.number + "_solution");
        }
    }

    public bool paidSolution
    {
        get
        {
            // Whether the solution was bought is stored per step, so it survives across sessions.
            return TorletraProfileSavegame.GetSavedBool("QST_" + this.quest.id + "_" + this.number + "_paidSolution");
        }
        set
        {
            TorletraProfileSavegame.SetSavedBool("QST_" + this.quest.id + "_" + this.number + "_paidSolution", value);
        }
    }

    public QuestStep(Quest quest, int number)
    {
        this.quest = quest;
        this.number = number;
    }
}

public class Quest
{
    public string id;
    public int solutionCost;
    public int priority;
    public QuestManager.QuestType questType;
    public QuestStep[] steps;

    public string name
    {
        get
        {
            return CatalogManager.get("QST_" + this.id + "_name");
        }
    }

    public int currentStep
    {
        get
        {
            // Read from the savegame on every access. A quest never stepped reads as 0, so it
            // counts as not started.
            return TorletraProfileSavegame.GetSavedInt("QST_" + this.id + "_step");
        }
        set
        {
            TorletraProfileSavegame.SetSavedInt("QST_" + this.id + "_step", value);
        }
    }

    public bool dirty
    {
        get
        {
            return TorletraProfileSavegame.GetSavedBool("QST_" + this.id + "_dirty");
        }
        set
        {
            TorletraProfileSavegame.SetSavedBool("QST_" + this.id + "_dirty", value);
        }
    }

    public bool modified
    {
        get
        {
            return TorletraProfileSavegame.GetSavedBool("QST_" + this.id + "_modified");
        }
        set
        {
            TorletraProfileSavegame.SetSavedBool("QST_" + this.id + "_modified", value);
        }
    }

    public bool isCompleted
    {
        get
        {
            // Example: StopDog has 8 steps, so it is complete once currentStep reaches 8.
            return this.currentStep >= this.steps.Length;
        }
    }

    public bool isStarted
    {
        get
        {
            return this.currentStep > 0;
        }
    }

    public Quest(string id, int stepCount, int solutionCost, int priority, QuestManager.QuestType questType)
    {
        this.id = id;
        this.solutionCost = solutionCost;
        this.priority = priority;
        this.questType = questType;
        this.steps = new QuestStep[stepCount];
        for (int i = 0; i < stepCount; i++)
        {
            // Step numbers are 1-based so that currentStep N maps to steps[N - 1].
            this.steps[i] = new QuestStep(this, i + 1);
        }
    }

    /// <summary>
    /// Clamps stepI to the step count and refuses a step that does not move forward unless force is
    /// set. Example: with currentStep at 3, stepI 2 returns false, while force sets it to 2. On an
    /// 8-step quest, stepI 12 becomes 8 and completes the quest. Any accepted change marks the
    /// quest modified. A nonzero step also marks it dirty unless avoidDirty is set, and a reset to
    /// 0 clears dirty.
    /// </summary>
    public bool SetCurrentStep(int stepI, bool force = false, bool avoidDirty = false)
    {
        if (stepI > this.steps.Length)
        {
            stepI = this.steps.Length;
        }
        if (stepI <= this.currentStep && !force)
        {
            return false;
        }
        this.modified = true;
        if (stepI != 0 && !avoidDirty)
        {
            this.dirty = true;
        }
        if (stepI == 0)
        {
            this.dirty = false;
        }
        this.currentStep = stepI;
        return true;
    }

    public bool SetComplete(bool force = false, bool avoidDirty = false)
    {
        return this.SetCurrentStep(this.steps.Length, force, avoidDirty);
    }

    /// <summary>
    /// Returns null before the quest starts or past its end. A completed quest, whose currentStep
    /// equals the step count, returns its last step.
    /// </summary>
    public QuestStep GetCurrentStep()
    {
        if (this.currentStep == 0)
        {
            return null;
        }
        if (this.currentStep > this.steps.Length)
        {
            return null;
        }
        return this.steps[this.currentStep - 1];
    }
}

public class QuestManager : MonoBehaviour
{
    public static QuestManager Self { get; private set; }

    private Dictionary<string, Quest> quests = new Dictionary<string, Quest>();

    private void Awake()
    {
        QuestManager.Self = this;
    }


    public void AddQuest(string id, int stepCount, int solutionCost, int priority, QuestManager.QuestType questType)
    {
        // Dictionary.Add throws on a duplicate id, so each id can be registered once.
        this.quests.Add(id, new Quest(id, stepCount, solutionCost, priority, questType));
    }

    public Quest GetQuest(string id)
    {
        if (!this.quests.ContainsKey(id))
        {
            return null;
        }
        return this.quests[id];
    }

    /// <summary>
    /// Returns quests that are in progress. With includeModified, completed quests whose modified
    /// flag is set are added too. The result is sorted by ascending priority.
    /// </summary>
    public Quest[] GetStartedQuests(bool includeModified = false)
    {
        List<Quest> list = new List<Quest>();
        foreach (KeyValuePair<string, Quest> keyValuePair in this.quests)
        {
            if (keyValuePair.Value.isStarted)
            {
                if (!keyValuePair.Value.isCompleted || (includeModified && keyValuePair.Value.modified))
                {
                    list.Add(keyValuePair.Value);
                }
            }
        }
        list.Sort((Quest x, Quest y) => x.priority - y.priority);
        return list.ToArray();
    }

    public Quest[] GetCompletedQuests(bool excludeModified = false)
    {
        List<Quest> list = new List<Quest>();
        foreach (KeyValuePair<string, Quest> keyValuePair in this.quests)
        {
            if (keyValuePair.Value.isCompleted)
            {
                // Reduces to: include unless excludeModified is set and the quest is modified.
                if (!excludeModified || (excludeModified && !keyValuePair.Value.modified))
                {
                    list.Add(keyValuePair.Value);
                }
            }
        }
        list.Sort((Quest x, Quest y) => x.priority - y.priority);
        return list.ToArray();
    }

    public int GetQuestNumber()
    {
        return this.quests.Count;
    }

    public string[] GetQuestIds()
    {
        List<string> list = new List<string>();
        foreach (string item in this.quests.Keys)
        {
            list.Add(item);
        }
        // Ids come out in the dictionary's enumeration order.
        return list.ToArray();
    }

    private float lastDirtyCheckTime = -100;
    private bool lastDirtyCheck;
    /// <summary>
    /// The result is cached for 2 seconds of Time.time. The initial -100 makes the first call scan.
    /// Example: a call at t=5 scans, at t=6 returns the cached value, and at t=7 scans again.
    /// </summary>
    public bool CheckDirtyQuests()
    {
        if (Time.time - lastDirtyCheckTime < 2)
        {
            return lastDirtyCheck;
        }
        lastDirtyCheckTime = Time.time;

        foreach (KeyValuePair<string, Quest> keyValuePair in this.quests)
        {
            // A dirty flag on a quest at step 0 is ignored.
            if (keyValuePair.Value.currentStep > 0 && keyValuePair.Value.dirty)
            {
                lastDirtyCheck = true;
                return true;
            }
        }
        lastDirtyCheck = false;
        return false;
    }

    private void Start()
    {
        // Quests exist only after this Start runs, so GetQuest returns null before then. The
        // priorities set the order of the quest lists, lowest first.
        AddQuest("Default", 99, 0, 0, QuestManager.QuestType.Normal);
        AddQuest("StopDog", 8, 200, 10, QuestManager.QuestType.Campaign);
        AddQuest("FindBiscuit", 5, 200, 30, QuestManager.QuestType.Main);
        AddQuest("FindWizPJB", 7, 200, 50, QuestManager.QuestType.Main);
        AddQuest("FindWitchDonut", 5, 200, 60, QuestManager.QuestType.Main);
        AddQuest("FindWitchCandy", 5, 200, 70, QuestManager.QuestType.Main);
        AddQuest("Avalanche", 5, 200, 75, QuestManager.QuestType.Normal);
        AddQuest("FindWizScare", 2, 200, 77, QuestManager.QuestType.Main);

        AddQuest("FindWizSoylent", 10, 200, 79, QuestManager.QuestType.Main);
        AddQuest("ComicWPD", 2, 200, 81, QuestManager.QuestType.Main);
        AddQuest("WPDUprising", 4, 200, 82, QuestManager.QuestType.Normal);
        AddQuest("ComicMountain", 3, 200, 83, QuestManager.QuestType.Main);
        AddQuest("ComicMonastery", 3, 200, 84, QuestManager.QuestType.Main);
        AddQuest("ComicLavillage", 5, 200, 85, QuestManager.QuestType.Main);

        AddQuest("PizzaUnderPass", 3, 200, 86, QuestManager.QuestType.Normal);
        AddQuest("PizzaHills", 3, 200, 87, QuestManager.QuestType.Normal);
        AddQuest("PizzaLavillage", 3, 200, 88, QuestManager.QuestType.Normal);
        AddQuest("PizzaMountain", 3, 200, 89, QuestManager.QuestType.Normal);
        AddQuest("PizzaOcean", 3, 200, 90, QuestManager.QuestType.Normal);

        AddQuest("Internet", 5, 200, 95, QuestManager.QuestType.Main);

        AddQuest("RebuildPoptarts", 2, 200, 100, QuestManager.QuestType.Main);
        AddQuest("RebuildPiggy", 3, 200, 101, QuestManager.QuestType.Normal);
        AddQuest("RebuildComicS", 3, 200, 102, QuestManager.QuestType.Normal);
        AddQuest("RebuildLab", 3, 200, 103, QuestManager.QuestType.Normal);
        AddQuest("RebuildTavern", 3, 200, 104, QuestManager.QuestType.Normal);
        AddQuest("RebuildWeaponS", 3, 200, 105, QuestManager.QuestType.Normal);
        AddQuest("RebuildArmorS", 3, 200, 106, QuestManager.QuestType.Normal);
        AddQuest("RebuildTrinketS", 3, 200, 107, QuestManager.QuestType.Normal);
        AddQuest("RebuildCleanUp", 7, 200, 108, QuestManager.QuestType.Normal);

        AddQuest("Museum", 7, 200, 180, QuestManager.QuestType.Main);

        AddQuest("ExitJail", 4, 200, 200, QuestManager.QuestType.Main);
    }

    public enum QuestType
    {
        Normal,
        Main,
        Campaign
    }
}
