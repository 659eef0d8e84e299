/// <summary>
/// Routes game events to the current objectives of one objective type across all active quest
/// trees. Progress updates go straight to the NPC's dialog quest tree; other update types are
/// passed to each objective of this type, and the in-game quest menu is refreshed after either.
/// Subclasses narrow IsMatch by NPC, which drives both the lookup of a tree with a pending
/// objective for an NPC and progress handling.
/// </summary>
public class ObjectiveHandler
{
    Objective.ObjectiveTypes objectiveType;

    public ObjectiveHandler(Objective.ObjectiveTypes _objectiveType)
    {
        objectiveType = _objectiveType;
    }
    
    public void UpdateQuests(Objective.UpdateTypes updateType, Entity entity = null)
    {
        switch(updateType)
        {
            case Objective.UpdateTypes.Progress:
                // The entity is cast to NPC, so progress updates act only on that NPC's dialog
                // quest tree.
                HandleProgress(entity as NPC);
                break;
            default:
                foreach(QuestTree questTree in Manager<QuestManager>.Instance.ActiveQuestTrees)
                {                    
                    if(questTree.ActiveQuest == null)
                        continue;

                    foreach(Objective objective in questTree.ActiveQuest.CurrentObjectives)
                    {                        
                        if(objective.ObjectiveType != objectiveType)                        
                            continue;                        
                        
                        objective.UpdateProgress(updateType, entity);
                    }
                }
                break;
        }

        Manager<MenuManager>.Instance.InGameMenu.UpdateQuests();
    }

    public virtual bool IsMatch(Objective objective, NPC npc, bool handleObjectiveComplete = true)
    {
        // With handleObjectiveComplete true, completed objectives are excluded; passing false lets
        // a completed objective still match, as HandleProgress does.
        return (!handleObjectiveComplete || !objective.Complete) && objective.ObjectiveType == objectiveType;
    }

    public bool HasObjective(NPC npc)
    {
        return GetObjective(npc) != null;
    }

    /// <summary>
    /// Returns the first active tree whose active quest has a matching incomplete objective, or
    /// null if none.
    /// </summary>
    public virtual QuestTree GetObjective(NPC npc)
    {
        foreach (QuestTree questTree in Manager<QuestManager>.Instance.ActiveQuestTrees)
        {
            if(questTree.ActiveQuest == null)
                continue;

            foreach(Objective objective in questTree.ActiveQuest.CurrentObjectives)
            {
                if(IsMatch(objective, npc))
                {                    
                    return questTree;
                }
            }
        }

        return null;
    }

    public void HandleProgress(NPC npc)
    {
        if(npc.DialogQuestTree != null)
        {
            foreach(Objective objective in npc.DialogQuestTree.ActiveQuest.CurrentObjectives)
            {
                // Completed objectives are not filtered out here, so progress can reach an
                // objective that is already complete.
                if (IsMatch(objective, npc, false))
                {
                    objective.HandleProgress();
                }
            }
        }
    }
}
