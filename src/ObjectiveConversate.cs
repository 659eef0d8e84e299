/*
 * Represents a talk-to-NPC objective that completes in one step when the conversation handler
 * reports progress. Progress adds a quest item, marks the objective complete and updated, and
 * notifies the tutorial manager. It can also advance the target NPC's active quest. Completion and
 * deactivation remove the quest item, and SetQuestItems records one entry for the objective ID
 * once it is complete.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ObjectiveConversate : Objective
{
    public enum ConversationTypes
    {
        Default,
        Introduction,
    }

    [SerializeField] NPC.NPCType target;
    [SerializeField] bool advanceAfterComplete;
    [SerializeField] ConversationTypes conversationType;

    public NPC.NPCType Target
    {
        get { return target; }
        set { target = value; }
    }

    public bool AdvanceAfterComplete
    {
        get { return advanceAfterComplete; }
        set { advanceAfterComplete = value; }
    }

    public ConversationTypes ConversationType
    {
        get { return conversationType; }
        set { conversationType = value; }
    }

    public override void Deactivate()
    {
        RemoveQuestItem(true, complete);

        base.Deactivate();
    }

    public override void HandleProgress()
    {
        AddQuestItem(false, false);

        complete = true;

        updated = true;

        Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.ProgressObjective, this);

        if (advanceAfterComplete)
        {
            // The target NPC's active tree and that tree's active quest are stored as the last
            // requested pair just before AdvanceQuest is called.
            Manager<QuestManager>.Instance.LastRequestedTree = Manager<QuestManager>.Instance.GetActiveTree(Manager<GameManager>.Instance.GetNPC(target));
            Manager<QuestManager>.Instance.LastRequestedQuest = Manager<QuestManager>.Instance.LastRequestedTree.ActiveQuest;

            Manager<QuestManager>.Instance.AdvanceQuest();
        }
    }

    public override void HandleComplete()
    {  
        RemoveQuestItem(true, complete);
    }

    public override void SetQuestItems(Dictionary<string, int> questItems)
    {
        base.SetQuestItems(questItems);

        if(complete)
        {
            SetQuestItem(questItems, id, 1);
        }
    }
}
