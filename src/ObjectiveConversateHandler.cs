/// <summary>
/// Narrows the base handler's match to conversation objectives whose target NPC type equals the
/// type of the NPC involved; all other rules come from ObjectiveHandler.IsMatch.
/// </summary>
public class ObjectiveConversateHandler : ObjectiveHandler
{
    public ObjectiveConversateHandler(Objective.ObjectiveTypes _objectiveType) : base(_objectiveType) { }

    public override bool IsMatch(Objective objective, NPC npc, bool handleObjectiveComplete = true)
    {
        return base.IsMatch(objective, npc, handleObjectiveComplete) && (objective as ObjectiveConversate).Target == npc.npcType;
    }
}
