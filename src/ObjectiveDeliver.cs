/*
 * Delivery objective that gives the player a quest item with the objective's ID while it is
 * incomplete. It takes the item back on progress or deactivation, and progress marks it complete
 * and updated. SetQuestItems reports one entry for the ID only while it is still incomplete.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ObjectiveDeliver : Objective
{
    [SerializeField] NPC.NPCType target;

    public NPC.NPCType Target
    {
        get { return target; }
        set { target = value; }
    }

    public override void Activate(bool fromData = false)
    {
        if(!fromData)
        {
            // The quest item is given only on a fresh activation, not when restoring from data.
            AddQuestItem(true, !complete);
        }

        base.Activate(fromData);
    }

    public override void Deactivate()
    {
        RemoveQuestItem(true, !complete);

        base.Deactivate();
    }

    public override void HandleProgress()
    {
        RemoveQuestItem(true, !complete);

        complete = true;

        updated = true;
    }

    public override void SetQuestItems(Dictionary<string, int> questItems)
    {
        base.SetQuestItems(questItems);

        if(!complete)
        {
            SetQuestItem(questItems, id, 1);
        }
    }

    public override string GetRequiredObjectID()
    {
        objectType = Entity.Types.Item;
        return id;
    }
}
