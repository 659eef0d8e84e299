/*
 * Describes an item tied to an objective: either a gift for the player or a quest item taken back
 * on completion. Create and Remove act through the item system according to the type. IsMatch
 * links a gift that has an action to the objective type that uses that action.
 */
using UnityEngine;

[System.Serializable]
public class ObjectiveItem
{
    public enum Types
    {
        Gift,
        RemoveOnComplete
    }

    [SerializeField] Character.Actions action;
    [SerializeField] Types type;
    [SerializeField] string id = string.Empty;
    [SerializeField] int stacks = 1;

    public string Id
    {
        get { return id; }
        set { id = value; }
    }

    public Character.Actions Action
    {
        get { return action; }
        set { action = value; }
    }

    public int Stacks
    {
        get { return stacks; }
        set { stacks = value; }
    }

    public Types Type
    {
        get { return type; }
        set { type = value; }
    }

    public void Create(string objectiveId)
    {
        switch(type)
        {
            case Types.Gift:
                // A gift with no action is created as a stored item with a transfer feedback
                // message; a gift with an action becomes a quest item bound to that action.
                if(action == Character.Actions.None)
                    Manager<GameManager>.Instance.ItemSystem.CreateStoredItem(id, stacks, false, true, true, FeedbackMessage.MessageTypes.ItemTransferredForQuest);
                else
                    Manager<GameManager>.Instance.ItemSystem.CreateQuestItem(id, stacks, action);
                break;
            case Types.RemoveOnComplete:
                Manager<GameManager>.Instance.ItemSystem.CreateQuestItem(id, stacks);
                break;
        }
    }

    public void Remove(string objectiveId)
    {
        // Only RemoveOnComplete items are removed; Remove does nothing for gifts.
        switch(type)
        {
            case ObjectiveItem.Types.RemoveOnComplete:
                Manager<GameManager>.Instance.ItemSystem.RemoveQuestItem(id, stacks, Character.Actions.None, true);
                break;
        }
    }

    public bool IsMatch(Objective objective)
    {
        // Only gifts with an action match: Burying pairs with Bury, Dropping with Decorate and
        // Farming with Farm; any other action or type returns false.
        if(type == Types.Gift && action != Character.Actions.None)
        {
            switch (action)
            {
                case Character.Actions.Burying:
                    return objective.ObjectiveType == Objective.ObjectiveTypes.Bury;
                case Character.Actions.Dropping:
                    return objective.ObjectiveType == Objective.ObjectiveTypes.Decorate;
                case Character.Actions.Farming:
                    return objective.ObjectiveType == Objective.ObjectiveTypes.Farm;
            }
        }

        return false;
    }
}
