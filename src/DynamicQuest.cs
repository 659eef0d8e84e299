/*
 * Quest template that holds objectives, a reward and texts, and produces a runtime Quest from
 * them. CreateQuest either builds a fresh quest, relying on each objective's earlier availability
 * check, or restores one: saved objective entries are routed by "ID" to the matching objective's
 * SetData, then each objective creates its runtime Objective from its own SaveData. GetData saves
 * only a quest in progress and returns null otherwise. HandleAvailable discards the restored quest
 * when saved objectives no longer fit the current items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DynamicQuest : SavableHashtable {
    #region Inspector
    [SerializeField] string dialogID;

    [SerializeField] bool enabled = true;
    [SerializeField] string title = "TITLE";
    [SerializeField] protected string description = string.Empty;
    [SerializeField] Quest.QuestSizes questSize;

    [SerializeField] int[] skipPearlCostRange = new int[2] { 5, 20 };

    //Objective
    [SerializeField] int objectiveCount = 1;
    [SerializeField] List<DynamicObjective> objectives = new List<DynamicObjective>();
    [SerializeField] int selectedObjective;
    string[] objectiveNames;

    //Reward
    [SerializeField] DynamicReward reward = new DynamicReward();
    #endregion

    /// <summary>
    /// Holds the loaded objective list and is reused as the buffer GetList fills when saving.
    /// </summary>
    ArrayList objectiveData = new ArrayList();
    Quest quest;

    #region Properties
    //Title
    public bool Enabled {
        get { return enabled; }

        set { enabled = value; }
    }

    public string DialogID {
        get { return dialogID; }

        set { dialogID = value; }
    }

    public string Title {
        get { return title; }

        set { title = value; }
    }

    public string Description {
        get { return description; }

        set { description = value; }
    }

    public int[] SkipPearlCostRange {
        get { return skipPearlCostRange; }

        set { skipPearlCostRange = value; }
    }

    //Objective
    public int ObjectiveCount {
        get { return objectiveCount; }

        set { objectiveCount = value; }
    }

    public List<DynamicObjective> Objectives {
        get { return objectives; }
    }

    public Quest.QuestSizes QuestSize {
        get { return questSize; }

        set { questSize = value; }
    }

    //Reward
    public DynamicReward Reward {
        get { return reward; }
    }

    //Editor
    public int SelectedObjective {
        get { return selectedObjective; }

        set { selectedObjective = value; }
    }

    public string[] ObjectiveNames {
        get {
            // The array is rebuilt only when the count changes; entries read like "Objective
            // 1[Bury] - Progress 0".
            if (objectiveNames == null || objectiveNames.Length != Objectives.Count) {
                objectiveNames = new string[Objectives.Count];
            }

            for (int i = 0; i < Objectives.Count; i++) {
                objectiveNames[i] = "Objective " + (i + 1) + objectives[i].DisplayName;
            }

            return objectiveNames;
        }
    }
    public Quest Quest {
        get {
            return quest;
        }
    }
    #endregion

    public bool IsAvailable(NPC.NPCType npcType) {
        // True only if no objective reports unavailable; an empty list counts as available. Each
        // check may pick a new filter for an objective.
        return objectives.Find(o => o.IsAvailable(npcType) == false) == null;
    }

    #region Objectives
    public DynamicObjective AddObjective(int index, string type = "Collect") {
        objectives.Insert(index, ScriptableObject.CreateInstance(Type.GetType("DynamicObjective" + type)) as DynamicObjective);
        selectedObjective = index;

        if (objectives.Count > 1) {
            Debug.Log(objectives.Count);
        }

        if (objectives.Count > 1) {
            // With more than one entry, the last entry's progress is set one above the entry
            // before it, e.g. 0 then 1.
            objectives.Last().Progress = objectives[objectives.Count - 2].Progress + 1;
        }

        return objectives[index];
    }

    public DynamicObjective FindObjective(string objectiveID, DynamicObjective.ObjectiveTypes objectiveType) {
        var objective = objectives.Find(o => o.ObjectiveID == objectiveID);
        // A type mismatch replaces the entry at the same index with a new instance of the
        // requested type, whose fields start at their defaults.
        if (objective != null && objective.ObjectiveType != objectiveType) {
            objective = UpdateObjective(objectives.IndexOf(objective), objectiveType);
        }

        return objective;
    }

    public void SetObjective(Hashtable data) {
        // Matches on the "ID" that DynamicObjective.GetData stores; entries with no matching
        // objective are ignored.
        var objective = objectives.Find(o => o.ObjectiveID == data.Get("ID"));

        if (objective != null) {
            objective.SetData(data);
        }
    }

    public DynamicObjective UpdateObjective(int index, DynamicObjective.ObjectiveTypes type) {
        objectives[index] = ScriptableObject.CreateInstance(Type.GetType("DynamicObjective" + type)) as DynamicObjective;
        return objectives[index];
    }

    public void RemoveObjective(int index) {
        objectives.RemoveAt(index);

        // Keeps the selection inside the list when the last entry was removed.
        if (index >= objectives.Count) {
            selectedObjective = (index - 1).Min(0);
        }
    }
    #endregion

    public Quest CreateQuest(Hashtable data = null) {
        quest = new Quest();

        if (data != null) {
            objectiveData = data.GetArrayList("Objectives");

            foreach (var objectiveSaveData in objectiveData) {
                SetObjective(objectiveSaveData.ToHashtable());
            }
        }

        // With data, each objective reads the SaveData just restored by SetObjective rather than
        // the whole quest hashtable.
        objectives.ForEach(o => quest.Objectives.Add(o.CreateObjective(data != null ? o.SaveData : null)));

        if (data != null) {
            reward.SetData(data.ContainsKey("Reward") ? data["Reward"].ToHashtable() : null);
        }

        quest.DialogID = dialogID;
        quest.Title = title.ProcessDynamicQuest(this);
        quest.Description = description.ProcessDynamicQuest(this);
        // A saved cost is kept as is; a new one is drawn from the range and rounded to a multiple
        // of 5.
        quest.SkipPearlCost = data != null ? HandleData.StringToInt(0, data.Get("SkipPearlCost")) : GetAmount(skipPearlCostRange, 5);
        quest.Reward = reward.Reward;

        quest.AddDynamicReward = false;
        quest.DynamicQuest = this;
        return quest;
    }

    public void HandleAvailable() {
        // Any objective whose saved target is no longer available drops the whole quest.
        if (objectives.FindAll(o => o.IsAvailable(o.SaveData) == false).IsFilled()) {
            quest = null;
        }
    }

    public int GetAmount(int[] array, int roundFactor) {
        // Example: range {5, 20} draws 5 to 19; 12 / 5 = 2.4 rounds to 2, giving 10, and 18 / 5 =
        // 3.6 rounds to 4, giving 20.
        return Mathf.RoundToInt(UnityEngine.Random.Range(array[0], array[1]) / (float)roundFactor) * roundFactor;
    }

    #region Handle Save Data
    protected override void SetData() {
        CreateQuest(saveData);
    }

    public override Hashtable GetData() {
        // New, completed or missing quests are not saved, so the method returns null for them.
        if (quest != null && !quest.Complete && quest.QuestState != Quest.QuestStates.New) {
            saveData.Set("ID", dialogID);
            saveData.Set("SkipPearlCost", quest.SkipPearlCost);
            saveData.Set("Reward", reward.GetData());

            saveData.Set("Objectives", GetList());

            return base.GetData();
        }

        return null;
    }

    /// <summary>
    /// Clears the shared list and writes each objective's data at its index, so the saved order
    /// follows the objectives list.
    /// </summary>
    ArrayList GetList() {
        objectiveData.Clear();

        for (int i = 0; i < objectives.Count; i++) {
            objectiveData.Set(i, objectives[i].GetData());
        }

        return objectiveData;
    }
    #endregion

    public void Clear() {
        reward.Clear();

        // Needs a quest to exist; afterwards Quest is null until CreateQuest runs again.
        quest.Clear();
        quest = null;
    }
}
