/*
 * Tracks one quest objective: its target, required amount, current progress and completion, plus
 * the items, start events and tutorial steps tied to it. Activate turns tracking on and, unless
 * the objective is being restored, creates the objective items and fires the start events;
 * Deactivate removes those items. Progress arrives through UpdateProgress or Add and counts only
 * while the objective is active and only for entities that IsMatch accepts. Every change goes
 * through Set, which clamps the count, recomputes completion and notifies the tutorial manager.
 * SetData and GetData save completion and partial progress.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

[Serializable]
public class Objective : SavableScriptableObject
{
	[SerializeField]
	private int progress;
	[SerializeField]
	private bool overrideDescription;
	[SerializeField]
	protected ObjectiveTypes objectiveType;
	[SerializeField]
	protected FilterTypes filterType;
	[SerializeField]
	private string objectiveID = string.Empty;
	[SerializeField]
	private string description = string.Empty;

	private TutorialInfo tutorialInfo;
	protected Entity.Types objectType;
	protected bool active;
	protected bool updated;
	protected bool complete;
	protected Transform requiredGameObject;
	/// <summary>
	/// Progress counter, which Set keeps at zero or above.
	/// </summary>
	protected int currentAmount;
	[SerializeField]
	protected string id = string.Empty;
	[SerializeField]
	protected int amount = 1;
	[SerializeField]
	private List<EventDelegate> startEvents = new List<EventDelegate>();
	[SerializeField]
	protected List<ObjectiveItem> objectiveItems = new List<ObjectiveItem>();

	public enum FilterTypes
	{
		Specific,
		Category
	}

	public enum ObjectiveTypes
	{
		Collect,
		Deliver,
		Conversate,
		Destroy,
		Decorate,
		Evolve,
		Farm,
		Bury,
		Upgrade,
		Unlock,
		Plough,
		Harvest,
		Cut,
		Donate,
		Catch,
		Purchase,
		Sell
	}

	public enum UpdateTypes
	{
		Add,
		Remove,
		Progress
	}

	public string ObjectiveID { get { return objectiveID; } set { objectiveID = value; } }

	public int Progress { get { return progress; } set { progress = value; } }
	public bool OverrideDescription { get { return overrideDescription; } set { overrideDescription = value; } }
	public string Description { get { return description; } set { description = value; } }
	public ObjectiveTypes ObjectiveType { get { return objectiveType; } set { objectiveType = value; } }
	public string LocalizedObjectiveType { get { return Manager<LocalizationManager>.Instance.FindLocalizedObject("UI/Objects/Badges", "ObjectiveBadge", objectiveType.ToString().ToUpper(), string.Empty); } }
	public FilterTypes FilterType { get { return filterType; } set { filterType = value; } }
	public string ID { get { return id; } set { id = value; } }
	public int Amount { get { return amount; } set { amount = value; } }
	public List<EventDelegate> StartEvents { get { return startEvents; } }

	public bool IsPurchasableWithAd {
		get {
			// Only incomplete objectives with a specific target, of the six listed kinds, qualify;
			// a Category objective never does.
			return !complete && filterType == FilterTypes.Specific &&
					(
					objectiveType == ObjectiveTypes.Collect ||
					objectiveType == ObjectiveTypes.Decorate ||
					objectiveType == ObjectiveTypes.Evolve ||
					objectiveType == ObjectiveTypes.Farm ||
					objectiveType == ObjectiveTypes.Harvest ||
					objectiveType == ObjectiveTypes.Purchase
					);
		}
	}

	public Item GetObjectiveItem {
		get {
			// Null unless the objective qualifies and has a non-empty required object ID.
			return IsPurchasableWithAd ? !string.IsNullOrEmpty(RequiredObjectID) ? GetCatalogueItem : null : null;
		}
	}

	private Item GetCatalogueItem {
		get {
			// A plant objective resolves to the plant's resource item, an item objective to the
			// item itself, and any other object type to null.
			switch(objectType)
			{
				case Entity.Types.Item:
					return Manager<GameManager>.Instance.ItemSystem.Resources.Objects[RequiredObjectID].Component;
				case Entity.Types.Plant:
					return Manager<GameManager>.Instance.PlantSystem.Resources.Objects[RequiredObjectID].Component.ResourceItem;
				default:
					return null;
			}
		}
	}

	public TutorialInfo TutorialInfo { get { return tutorialInfo; } set { tutorialInfo = value; } }

	public List<ObjectiveItem> ObjectiveItems { get { return objectiveItems; } set { objectiveItems = value; } }
	public int ObjectiveItemCount { get { return objectiveItems.Count; } set { objectiveItems.Update(value); } }

	public Entity.Types ObjectType { get { return objectType; } }
	public bool Active { get { return active; } }
	public bool Updated { get { return updated; } set { updated = value; } }
	public bool Complete { get { return complete; } set { complete = value; } }
	public Transform RequiredGameObject { get { return requiredGameObject; } }
	public string RequiredObjectID { get { return GetRequiredObjectID(); } }
	public string RequiredCategoryID { get { return GetRequiredCategoryID(); } }
	public string RequiredCategoryPath { get { return GetRequiredCategoryPath(); } }
	public string DisplayName { get { return string.Format("[{0}] - Progress {1}", objectiveType, progress); } }
	public int RequiredAmount { get { return GetRequiredAmount(); } }
	/// <summary>
	/// True only when there is a required object ID and the kind is neither Deliver nor Conversate.
	/// </summary>
	public bool HandleAutomaticLevelRequired { get { return !string.IsNullOrEmpty(RequiredObjectID) && objectiveType != ObjectiveTypes.Deliver && !(ObjectiveType == ObjectiveTypes.Conversate); } }

	public int CurrentAmount {
		get {
			if(complete)
			{
				// A completed objective reports its full requirement, so Ratio reads like "5/5"
				// whatever the counter holds.
				return RequiredAmount;
			}

			return GetCurrentAmount();
		}
	}

	public string Ratio { get { return string.Format("{0}/{1}", CurrentAmount, RequiredAmount); } }

	public virtual void SetQuestItems(Dictionary<string, int> questItems)
	{
		foreach(ObjectiveItem objectiveItem in objectiveItems)
		{
			// Only items removed on completion, or items that carry an action, are counted.
			if(objectiveItem.Type == ObjectiveItem.Types.RemoveOnComplete || objectiveItem.Action != Character.Actions.None)
			{
				SetQuestItem(questItems, objectiveItem.Id, objectiveItem.Stacks);
			}
		}
	}

	public virtual void SetQuestActions(Item item)
	{
		// A completed objective adds no quest actions.
		if(complete)
		{
			return;
		}

		foreach(ObjectiveItem objectiveItem in objectiveItems)
		{
			if(objectiveItem.IsMatch(this))
			{
				// Example: RequiredAmount 5 and CurrentAmount 2 leave 3 remaining, which is passed
				// with the item's Stacks through IntExtensions.Max.
				item.CurrentStage.InventoryData.AddQuestAction(objectiveItem.Action, IntExtensions.Max(objectiveItem.Stacks, RequiredAmount - CurrentAmount));
			}
		}
	}

	protected void SetQuestItem(Dictionary<string, int> questItems, string id, int stacks = 1)
	{
		// Empty IDs are skipped, and repeated IDs accumulate, so entries of 2 and 3 stacks for one
		// ID give 5.
		if(!string.IsNullOrEmpty(id))
		{
			if(questItems.ContainsKey(id))
			{
				questItems[id] += stacks;
			}
			else
			{
				questItems.Add(id, stacks);
			}
		}
	}

	public virtual void Activate(bool fromData = false)
	{
		active = true;

		// When restoring from saved data, the items and start events are not created again.
		if(!fromData)
		{
			objectiveItems.ForEach(i => i.Create(objectiveID));
			EventDelegate.Execute(startEvents);
		}

		// Tutorial steps start only while a tutorial is active and this objective belongs to its
		// current quest.
		if(tutorialInfo != null && Manager<TutorialManager>.Instance.IsTutorialActive && Manager<TutorialManager>.Instance.CurrentTutorialQuest.Objectives.Contains(this))
		{
			tutorialInfo.StartObjectiveSteps(fromData);
		}
	}

	public virtual void Deactivate()
	{
		active = false;

		// Removes the objective items that Activate created, keyed by the same objectiveID.
		objectiveItems.ForEach(i => i.Remove(objectiveID));
	}

	public virtual void Cancel()
	{
		// Resets progress but leaves the active flag unchanged.
		complete = false;
		updated = false;
		currentAmount = 0;
	}

	public virtual void HandleProgress()
	{}

	public virtual void HandleComplete()
	{
		Manager<TutorialManager>.Instance.ObjectiveCompleted(this);
	}

	public void UpdateProgress(UpdateTypes updateType, Entity entity = null)
	{
		// UpdateTypes.Progress has no case here, so it changes nothing.
		switch(updateType)
		{
			case UpdateTypes.Add:
				if(entity == null)
				{
					Add();
				}
				else
				{
					Add(entity);
				}
				break;
			case UpdateTypes.Remove:
				if(entity == null)
				{
					Remove();
				}
				else
				{
					Remove(entity);
				}
				break;
		}
	}

	private void Add()
	{
		// Updates are ignored while the objective is inactive.
		if(!active)
		{
			return;
		}

		// The compound assignment raises the field first, then Set clamps the value and stores it
		// again.
		Set(currentAmount += 1);
	}

	private void Remove()
	{
		if(!active)
		{
			return;
		}

		Set(currentAmount -= 1);
	}

	public void Add(Entity entity, int stacks = 1)
	{
		// Runs once per stack and counts a stack only while active and when IsMatch accepts the
		// entity; the base IsMatch rejects every entity.
		for(;stacks > 0; stacks--)
		{
			if(!active || !IsMatch(entity))
			{
				continue;
			}

			Set(currentAmount += 1);
		}
	}

	private void Remove(Entity entity, int stacks = 1)
	{
		for(;stacks > 0; stacks--)
		{
			if(!active || !IsMatch(entity))
			{
				continue;
			}

			Set(currentAmount -= 1);
		}
	}

	public virtual void Set(int count)
	{
		// Example: with amount 3, a count of -1 stores 0 and stays incomplete, while a count of 4
		// stores 4 and marks the objective complete.
		currentAmount = count > 0 ? count : 0;
		// Completion uses the amount field, not the overridable GetRequiredAmount.
		complete = currentAmount >= amount;
		updated = true;

		Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.ProgressObjective, this);
	}

	protected void AddQuestItem(bool handleComplete = false, bool completeCondition = false)
	{
		if(!string.IsNullOrEmpty(id))
		{
			// Without handleComplete the call always acts; with it, the call acts only when
			// completeCondition is true.
			if(!handleComplete || completeCondition)
			{
				Manager<GameManager>.Instance.ItemSystem.CreateQuestItem(id, amount, Character.Actions.None);
			}
		}
	}

	protected void RemoveQuestItem(bool handleComplete = false, bool completeCondition = false)
	{
		if(!string.IsNullOrEmpty(id))
		{
			// Uses the same gating as AddQuestItem.
			if(!handleComplete || completeCondition)
			{
				Manager<GameManager>.Instance.ItemSystem.RemoveQuestItem(id, 1, Character.Actions.None, true);
			}
		}
	}

	public virtual bool IsMatch(Entity entity)
	{
		return false;
	}

	public virtual string GetRequiredObjectID()
	{
		return string.Empty;
	}

	public virtual string GetRequiredCategoryID()
	{
		return string.Empty;
	}

	public virtual string GetRequiredCategoryPath()
	{
		return string.Empty;
	}

	public virtual int GetRequiredAmount()
	{
		return amount;
	}

	public virtual int GetCurrentAmount()
	{
		return currentAmount;
	}

	// XML - JSON

	protected override void SetData()
	{
		complete = HandleData.StringToBool(false, saveData.Get("Complete"));
		// A completed objective restores its count as amount, because CurrentAmount is not saved
		// once the objective is complete.
		currentAmount = complete ? amount : HandleData.StringToInt(0, saveData.Get("CurrentAmount"));

		if(tutorialInfo != null)
		{
			tutorialInfo.SetData(saveData.GetHashtable("TutorialInfo"));
		}
	}

	public override Hashtable GetData()
	{
		saveData.Set("ID", objectiveID);
		// Complete is written only when true, and CurrentAmount only for unfinished partial
		// progress, matching what SetData reads back.
		saveData.SetIf("Complete", complete, complete);
		saveData.SetIf("CurrentAmount", currentAmount, currentAmount > 0 && !complete);

		if(tutorialInfo != null)
		{
			saveData.Set("TutorialInfo", tutorialInfo.GetData());
		}
		else
		{
			// Removes tutorial data left from an earlier save when this objective has no tutorial
			// info.
			saveData.SafelyRemove("TutorialInfo");
		}

		return base.GetData();
	}

	public virtual void Clear()
	{}
}
