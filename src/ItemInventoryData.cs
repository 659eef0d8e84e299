using System;
using System.Collections.Generic;
using UnityEngine;

//-------------------------------------------------------------------------------------------------

/// <summary>
/// How an item sits in a collection: how many stacks one object holds and may hold, and how many
/// of them are reserved for quests (usable only for the actions those quests allow).
/// </summary>
[Serializable]
public class ItemInventoryData : ItemBaseData
{
  /* MEMBERS */
  //----------------------------------------------------------------------------
  [SerializeField]
  private int numberOfStacks = 1;

  [SerializeField]
  private ItemTransformData transformData = new ItemTransformData();

  /// <summary>
  /// Runtime state, not serialized: one object starts as one stack.
  /// </summary>
  private int stacks = 1;
  private int questStacks;
  private Dictionary<Character.Actions, int> questActions = new Dictionary<Character.Actions, int>();

  //----------------------------------------------------------------------------
  /* GETTERS & SETTERS */
  /// <summary>
  /// The most stacks one object may hold; 1 means the item does not stack.
  /// </summary>
  public int NumberOfStacks
  {
    get { return numberOfStacks; }
    set { numberOfStacks = value; }
  }
  public int Stacks
  {
    get { return stacks; }
    set { stacks = value; }
  }
  /// <summary>
  /// Stacks reserved by active quests; they do not count as free stacks.
  /// </summary>
  public int QuestStacks
  {
    get { return questStacks; }
    set { questStacks = value; }
  }
  /// <summary>
  /// Per action, how many reserved stacks that action may still use.
  /// </summary>
  public Dictionary<Character.Actions, int> QuestActions
  {
    get { return questActions; }
  }
  public ItemTransformData TransformData
  {
    get { return transformData; }
  }

  //----------------------------------------------------------------------------
  /* CONVENIENCE GETTERS */
  /// <summary>
  /// Items of more than one stack per object have a stack limit.
  /// </summary>
  public bool StackLimit
  {
    get { return numberOfStacks > 1; }
  }
  /// <summary>
  /// True while this object still has room for another stack.
  /// </summary>
  public bool IsStackable
  {
    get { return numberOfStacks > 1 && stacks < numberOfStacks; }
  }
  /// <summary>
  /// True when the object holds more than one stack, so one can be taken off without removing it.
  /// </summary>
  public bool HasStacks
  {
    get { return stacks > 1; }
  }

  //============================================================================
  /* PUBLIC METHODS */
  public void AddStack()
  {
    stacks++;
  }
  public void AddStacks(int amount)
  {
    stacks += amount;
  }
  public void RemoveStack()
  {
    stacks--;
  }
  public void RemoveStacks(int amount)
  {
    stacks -= amount;
  }

  /// <summary>
  /// Free stacks: those not reserved by quests, never below zero.
  /// </summary>
  public int EffectiveStacks()
  {
    return (stacks - questStacks).Min(0);
  }
  /// <summary>
  /// Free stacks plus the reserved stacks the action is allowed to use, at most all stacks.
  /// </summary>
  public int EffectiveStacks(Character.Actions action)
  {
    return (EffectiveStacks() + (questActions.ContainsKey(action) ? questActions[action] : 0)).Max(stacks);
  }

  /// <summary>
  /// Lets the action use amount more of the reserved stacks.
  /// </summary>
  public void AddQuestAction(Character.Actions action, int amount)
  {
    questActions.Set(action, (questActions.ContainsKey(action) ? questActions[action] : 0) + amount);
  }
  public bool QuestActionAllowed(Character.Actions action)
  {
    return questActions.ContainsKey(action) && questActions[action].IsPositive();
  }

  //----------------------------------------------------------------------------
  /* NUTS & BOLTS */
  public override void Optimize()
  {
    transformData.Optimize();

    base.Optimize();
  }
  //============================================================================

  /* PRE-DEFINED */
  public void CopyData(ItemInventoryData originalData)
  {
    numberOfStacks = originalData.NumberOfStacks;
    transformData.CopyData(originalData.TransformData);
  }
}
//-------------------------------------------------------------------------------------------------
