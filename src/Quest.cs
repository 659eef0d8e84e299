using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One quest of an NPC: its dialog, its objectives (done in steps: objectives of the same Progress
/// run together, lower steps first) and its reward.
/// </summary>
[Serializable]
public class Quest
{
    /// <summary>
    /// New until it is first offered; Start, Advance and Inactive are also what a dialog answer
    /// asks for (start, hand in, cancel).
    /// </summary>
    public enum QuestStates
    {
        New,
        Start,
        Active,
        Advance,
        Inactive
    }

    public enum QuestSizes
    {
        Small,
        Medium,
        Large
    }

    [SerializeField]
    private string dialogID = string.Empty;
    [SerializeField]
    private string title = string.Empty;
    [SerializeField]
    private string description = string.Empty;
    [SerializeField]
    private bool tutorial;
    /// <summary>
    /// During a tutorial quest, whether the player may use the tool mode.
    /// </summary>
    [SerializeField]
    private bool toolModeEnabled = true;
    [SerializeField]
    private int skipPearlCost;
    [SerializeField]
    private List<Objective> objectives = new List<Objective>();
    [SerializeField]
    private Reward reward = new Reward();

    private QuestStates questState = QuestStates.New;
    private bool complete;
    private int currentPart;
    private bool addDynamicReward = true;
    private DynamicQuest dynamicQuest;

    public Quest()
    {
    }

    public string DialogID
    {
        get { return dialogID; }
        set { dialogID = value; }
    }

    public string Title
    {
        get { return title; }
        set { title = value; }
    }

    public string Description
    {
        get { return description; }
        set { description = value; }
    }

    public bool Tutorial
    {
        get { return tutorial; }
        set { tutorial = value; }
    }

    public bool ToolModeEnabled
    {
        get { return toolModeEnabled; }
        set { toolModeEnabled = value; }
    }

    public int SkipPearlCost
    {
        get { return skipPearlCost; }
        set { skipPearlCost = value; }
    }

    public List<Objective> Objectives
    {
        get { return objectives; }
    }

    public Reward Reward
    {
        get { return reward; }
        set { reward = value; }
    }

    public QuestStates QuestState
    {
        get { return questState; }
        set { questState = value; }
    }

    public bool Complete
    {
        get { return complete; }
        set { complete = value; }
    }

    /// <summary>
    /// Whether a generated reward is added on top of the quest's own.
    /// </summary>
    public bool AddDynamicReward
    {
        get { return addDynamicReward; }
        set { addDynamicReward = value; }
    }

    /// <summary>
    /// The generator this quest was made by; null for a written quest.
    /// </summary>
    public DynamicQuest DynamicQuest
    {
        get { return dynamicQuest; }
        set { dynamicQuest = value; }
    }

    /// <summary>
    /// The objectives of the current step: those of the step's Progress.
    /// </summary>
    public List<Objective> CurrentObjectives
    {
        get
        {
            List<int> steps = Steps;
            return steps.IsEmpty() ? new List<Objective>() : objectives.FindAll(o => o.Progress == steps[Math.Min(currentPart, steps.Count - 1)]);
        }
    }

    /// <summary>
    /// The index of the current step among the quest's steps, which is also the part of the quest
    /// dialog that talks about it. A step stays current until the quest is advanced past it.
    /// </summary>
    public int CurrentPart
    {
        get { return currentPart; }
        set { currentPart = value; }
    }

    /// <summary>
    /// A step follows the current one.
    /// </summary>
    public bool HasNextPart
    {
        get { return currentPart < Steps.Count - 1; }
    }

    /// <summary>
    /// The Progress values of the objectives, lowest first.
    /// </summary>
    private List<int> Steps
    {
        get { return objectives.ConvertAll(o => o.Progress).Distinct().OrderBy(p => p).ToList(); }
    }

    /// <summary>
    /// Every objective of the current step is done.
    /// </summary>
    public bool ObjectiveComplete
    {
        get { return CurrentObjectives.TrueForAll(o => o.Complete); }
    }

    /// <summary>
    /// An objective of the current step has made progress the player has not seen yet.
    /// </summary>
    public bool ObjectiveUpdated
    {
        get { return CurrentObjectives.Exists(o => o.Updated); }
    }

    /// <summary>
    /// Lets go of the objectives (each clears itself first).
    /// </summary>
    public void Clear()
    {
        objectives.ForEach(o => o.Clear());
        objectives.Clear();
    }
}
