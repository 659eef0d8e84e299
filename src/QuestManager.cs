using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Keeps the quest trees of the NPCs: which trees offer or run a quest, the quest the player last
/// asked about, and the progress of every objective. A tree gives its quests in order; its
/// ActiveQuest is the one the player has started.
/// </summary>
public class QuestManager : Manager<QuestManager>
{
	#region Fields
	/// <summary>
	/// Filled from Resources/Managers/QuestManager when the inspector list is empty.
	/// </summary>
	[SerializeField]
	private List<QuestTree> questTrees = new List<QuestTree>();

	private List<QuestTree> activeQuestTrees = new List<QuestTree>();
	private Dictionary<Objective.ObjectiveTypes, ObjectiveHandler> objectiveHandlers = new Dictionary<Objective.ObjectiveTypes, ObjectiveHandler>();

	private QuestTree lastRequestedTree;
	private Quest lastRequestedQuest;
	#endregion

	#region Properties
	public List<QuestTree> QuestTrees { get { return questTrees; } }

	/// <summary>
	/// Trees that offer a new quest or run a started one, in the order of QuestTrees.
	/// </summary>
	public List<QuestTree> ActiveQuestTrees { get { return activeQuestTrees; } }

	/// <summary>
	/// The tree and quest of the NPC the player last talked to or the quest button last selected;
	/// StartQuest, AdvanceQuest and CancelQuest act on them.
	/// </summary>
	public QuestTree LastRequestedTree { get { return lastRequestedTree; } set { lastRequestedTree = value; } }
	public Quest LastRequestedQuest { get { return lastRequestedQuest; } set { lastRequestedQuest = value; } }

	/// <summary>
	/// The catalogue items the unfinished objectives of all started quests ask for.
	/// </summary>
	public List<Item> GetObjectiveItems
	{
		get
		{
			List<Item> items = new List<Item>();

			foreach (Objective objective in CurrentObjectives)
			{
				Item item = objective.GetObjectiveItem;
				if (item != null && !items.Contains(item))
					items.Add(item);
			}

			return items;
		}
	}

	private List<Objective> CurrentObjectives
	{
		get
		{
			List<Objective> objectives = new List<Objective>();
			activeQuestTrees.HandleAction(t => t.ActiveQuest != null, t => objectives.AddRange(t.ActiveQuest.CurrentObjectives));
			return objectives;
		}
	}
	#endregion

	#region Initialization
	public override void Initialize()
	{
		base.Initialize();

		if (questTrees.IsEmpty())
			questTrees.AddRange(Resources.LoadAll("Managers/QuestManager").OfType<QuestTree>());

		foreach (Objective.ObjectiveTypes objectiveType in Enum.GetValues(typeof(Objective.ObjectiveTypes)))
		{
			switch (objectiveType)
			{
				case Objective.ObjectiveTypes.Deliver: objectiveHandlers.Add(objectiveType, new ObjectiveDeliverHandler(objectiveType)); break;
				case Objective.ObjectiveTypes.Conversate: objectiveHandlers.Add(objectiveType, new ObjectiveConversateHandler(objectiveType)); break;
				default: objectiveHandlers.Add(objectiveType, new ObjectiveHandler(objectiveType)); break;
			}
		}
	}
	#endregion

	#region Quest Trees
	/// <summary>
	/// The first quest of the tree that is not complete, or null when the tree is done.
	/// </summary>
	private Quest GetNextQuest(QuestTree questTree)
	{
		return questTree.ActiveQuest ?? questTree.Quests.Find(q => !q.Complete) ?? GetDynamicQuest(questTree);
	}

	/// <summary>
	/// Once its written quests are done, the NPC offers one quest a day made by a dynamic quest of
	/// its tree: the one already made while it is not finished, otherwise (when the NPC gave no
	/// quest today) a new one from a dynamic quest available for the NPC.
	/// </summary>
	private Quest GetDynamicQuest(QuestTree questTree)
	{
		DynamicQuest made = questTree.DynamicQuests.Find(d => d.Quest != null && !d.Quest.Complete);
		if (made != null)
			return made.Quest;

		NPC npc = Manager<GameManager>.Instance.NPCs.ContainsKey(questTree.QuestGiver) ? Manager<GameManager>.Instance.GetNPC(questTree.QuestGiver) : null;
		if (npc == null || (!string.IsNullOrEmpty(npc.LastQuestDate) && TimeData.IsToday(npc.LastQuestDate)))
			return null;

		List<DynamicQuest> available = questTree.DynamicQuests.FindAll(d => d.Enabled && d.IsAvailable(questTree.QuestGiver));
		return available.IsFilled() ? available.RandomEntry().CreateQuest() : null;
	}

	/// <summary>
	/// While a tutorial chain runs only tutorial quests are offered, so the chain is not
	/// interrupted.
	/// </summary>
	private bool IsOffered(QuestTree questTree)
	{
		Quest quest = GetNextQuest(questTree);

		return quest != null && (questTree.ActiveQuest != null || quest.Tutorial || !Manager<TutorialManager>.Instance.TutorialChainActive);
	}

	/// <summary>
	/// Rebuilds the active trees and refreshes the quest buttons.
	/// </summary>
	public void HandleNewQuestsCheck()
	{
		activeQuestTrees = questTrees.FindAll(IsOffered);
		UpdateQuestItems();
		Manager<MenuManager>.Instance.InGameMenu.UpdateQuests();
	}

	/// <summary>
	/// The quest the tree runs or offers next; null for no tree or a finished one.
	/// </summary>
	public Quest GetOfferedQuest(QuestTree questTree)
	{
		return questTree != null ? GetNextQuest(questTree) : null;
	}

	public QuestTree GetActiveTree(Quest quest)
	{
		return quest == null ? null : activeQuestTrees.Find(t => t.ActiveQuest == quest || t.Quests.Contains(quest));
	}

	public QuestTree GetActiveTree(NPC npc)
	{
		return npc == null ? null : activeQuestTrees.Find(t => t.QuestGiver == npc.npcType);
	}

	/// <summary>
	/// Whether the NPC gives or runs a quest. The NPC's tree and quest become the last requested
	/// ones, so the dialog that asked acts on them.
	/// </summary>
	public bool HasQuest(NPC npc)
	{
		QuestTree questTree = GetActiveTree(npc);

		npc.DialogQuestTree = questTree;
		lastRequestedTree = questTree;
		lastRequestedQuest = questTree != null ? GetNextQuest(questTree) : null;

		return lastRequestedQuest != null;
	}
	#endregion

	#region Quests
	/// <summary>
	/// Starts the last requested quest: its objectives become active and a tutorial quest hands
	/// over to the TutorialManager first, so its objectives start their tutorial steps.
	/// </summary>
	public void StartQuest()
	{
		if (lastRequestedTree == null)
			return;

		Quest quest = lastRequestedQuest ?? GetNextQuest(lastRequestedTree);
		if (quest == null || lastRequestedTree.ActiveQuest == quest)
			return;

		lastRequestedTree.ActiveQuest = quest;
		lastRequestedQuest = quest;
		quest.QuestState = Quest.QuestStates.Active;

		if (quest.Tutorial)
			Manager<TutorialManager>.Instance.StartTutorialQuest(quest);

		quest.CurrentObjectives.ForEach(o => o.Activate(false));

		HandleNewQuestsCheck();
		HandleData.SaveGame();
	}

	/// <summary>
	/// Moves the last requested quest on by one step once the objectives of its step are complete:
	/// they end and the next step's objectives start. After the last step the quest is finished:
	/// the tree moves on to its next quest and the reward is handed out once the player is back in
	/// the game (so the XP bar shows it and a level-up follows).
	/// </summary>
	public void AdvanceQuest()
	{
		if (lastRequestedTree == null)
			return;

		Quest quest = lastRequestedQuest ?? lastRequestedTree.ActiveQuest;
		if (quest == null || lastRequestedTree.ActiveQuest != quest || !quest.ObjectiveComplete)
			return;

		foreach (Objective objective in quest.CurrentObjectives)
		{
			objective.HandleComplete();
			objective.Deactivate();
		}

		if (quest.HasNextPart)
		{
			quest.CurrentPart++;
			quest.CurrentObjectives.ForEach(o => o.Activate(false));

			HandleNewQuestsCheck();
			HandleData.SaveGame();
			return;
		}

		quest.Complete = true;
		NPC npc = Manager<GameManager>.Instance.NPCs.ContainsKey(lastRequestedTree.QuestGiver) ? Manager<GameManager>.Instance.GetNPC(lastRequestedTree.QuestGiver) : null;
		if (quest.DynamicQuest != null && npc != null)
			npc.LastQuestDate = TimeData.DateAndTime;

		lastRequestedTree.ActiveQuest = null;
		lastRequestedQuest = null;

		if (quest.Reward != null)
			StartCoroutine(HandleReward(quest.Reward));

		Manager<DailyChallengeManager>.Instance.UpdateObjectives(DailyChallengeObjective.ObjectiveTypes.Quests, DailyChallengeObjective.UpdateTypes.Add, 1);

		if (quest.Tutorial)
			Manager<TutorialManager>.Instance.TutorialQuestCompleted(quest);

		HandleNewQuestsCheck();
		HandleData.SaveGame();
	}

	private IEnumerator HandleReward(Reward reward)
	{
		while (!Manager<MenuManager>.Instance.InGameMenu.Enabled)
			yield return null;

		reward.HandleReward(false);
		HandleData.SaveGame();
	}

	/// <summary>
	/// Drops the last requested quest: its progress is lost and the tree offers it again.
	/// </summary>
	public void CancelQuest()
	{
		if (lastRequestedTree == null || lastRequestedTree.ActiveQuest == null)
			return;

		Quest quest = lastRequestedTree.ActiveQuest;
		quest.CurrentObjectives.ForEach(o => o.Deactivate());
		quest.Objectives.ForEach(o => o.Cancel());
		quest.CurrentPart = 0;

		quest.QuestState = Quest.QuestStates.Inactive;
		lastRequestedTree.ActiveQuest = null;
		lastRequestedQuest = null;

		HandleNewQuestsCheck();
		HandleData.SaveGame();
	}
	#endregion

	#region Objectives
	public void UpdateObjectives(Objective.ObjectiveTypes objectiveType, Objective.UpdateTypes updateType, Entity entity = null)
	{
		objectiveHandlers[objectiveType].UpdateQuests(updateType, entity);
	}

	/// <summary>
	/// Whether one of the started quests waits for the NPC; that quest's tree becomes the NPC's
	/// dialog tree, whose objectives the finished talk then progresses.
	/// </summary>
	public bool HasObjective(Objective.ObjectiveTypes objectiveType, NPC npc)
	{
		QuestTree questTree = objectiveHandlers[objectiveType].GetObjective(npc);
		if (questTree != null)
			npc.DialogQuestTree = questTree;

		return questTree != null;
	}

	public QuestTree GetObjective(Objective.ObjectiveTypes objectiveType, NPC npc)
	{
		return objectiveHandlers[objectiveType].GetObjective(npc);
	}

	public void SetQuestActions(Item item)
	{
		CurrentObjectives.ForEach(o => o.SetQuestActions(item));
	}

	/// <summary>
	/// Gives every item collection the quest stacks the started objectives reserve.
	/// </summary>
	private void UpdateQuestItems()
	{
		if (Manager<GameManager>.Instance.ItemSystem == null)
			return;

		Dictionary<string, int> questItems = new Dictionary<string, int>();
		CurrentObjectives.ForEach(o => o.SetQuestItems(questItems));

		foreach (ItemCollection collection in Manager<GameManager>.Instance.ItemSystem.Collections.Values)
			collection.UpdateQuestStacks(questItems);
	}
	#endregion

	#region Dynamic Quests
	private List<Item> AllItems
	{
		get { return Manager<GameManager>.Instance.ItemSystem.Resources.Objects.Values.Select(r => r.Component).ToList(); }
	}

	public List<Item> GetItems(Predicate<Item> match)
	{
		return AllItems.FindAll(match);
	}

	/// <summary>
	/// Items that match and lie in one of the categories.
	/// </summary>
	public List<Item> GetSpecificItems(Predicate<Item> match, params ItemCategoryData[] categories)
	{
		return AllItems.FindAll(i => match(i) && categories.Any(c => c.IsMatch(i)));
	}

	/// <summary>
	/// The main categories that hold matching items, each with those items.
	/// </summary>
	public List<DynamicQuestCategory> GetCategories(Predicate<Item> match)
	{
		List<DynamicQuestCategory> categories = new List<DynamicQuestCategory>();

		foreach (Item item in GetItems(match))
		{
			string path = item.CurrentStage.InformationData.Category.ToString();
			DynamicQuestCategory category = categories.Find(c => c.Path == path);

			if (category == null)
			{
				category = new DynamicQuestCategory(path);
				category.Path = path;
				categories.Add(category);
			}

			category.Objects.Add(item);
		}

		return categories;
	}

	/// <summary>
	/// The given categories that hold matching items, each with those items.
	/// </summary>
	public List<DynamicQuestCategory> GetSpecificCategories(Predicate<Item> match, params ItemCategoryData[] categories)
	{
		List<DynamicQuestCategory> result = new List<DynamicQuestCategory>();

		foreach (ItemCategoryData categoryData in categories)
		{
			List<Item> items = GetItems(i => match(i) && categoryData.IsMatch(i));
			if (items.IsEmpty())
				continue;

			DynamicQuestCategory category = new DynamicQuestCategory(categoryData.Path);
			category.Path = categoryData.Path;
			category.Objects.AddRange(items);
			result.Add(category);
		}

		return result;
	}

	/// <summary>
	/// Up to itemCount different purchasable items at random; a price of 0 sets no limit on that
	/// currency.
	/// </summary>
	public List<Item> GetDynamicQuestRewards(int itemCount, int itemGemPrice, int itemPearlPrice)
	{
		List<Item> candidates = GetItems(i => i.Data.IsPurchasable() &&
			(itemGemPrice <= 0 || i.CurrentStage.StoreData.ProcessedCatalogueGemPrice <= itemGemPrice) &&
			(itemPearlPrice <= 0 || i.CurrentStage.StoreData.ProcessedCataloguePearlPrice <= itemPearlPrice));

		List<Item> rewards = new List<Item>();
		while (rewards.Count < itemCount && candidates.IsFilled())
		{
			Item item = candidates.RandomEntry();
			candidates.Remove(item);
			rewards.Add(item);
		}

		return rewards;
	}

	/// <summary>
	/// One purchasable item at random whose prices lie in the inclusive ranges; a range ending at
	/// 0 sets no limit. Null when none fits.
	/// </summary>
	public Item GetDynamicChallengeReward(int[] itemGemPriceRange, int[] itemPearlPriceRange)
	{
		List<Item> candidates = GetItems(i => i.Data.IsPurchasable() &&
			IsInRange(i.CurrentStage.StoreData.ProcessedCatalogueGemPrice, itemGemPriceRange) &&
			IsInRange(i.CurrentStage.StoreData.ProcessedCataloguePearlPrice, itemPearlPriceRange));

		return candidates.IsFilled() ? candidates.RandomEntry() : null;
	}

	private bool IsInRange(int price, int[] range)
	{
		return range == null || range.Length < 2 || range[1] <= 0 || (price >= range[0] && price <= range[1]);
	}
	#endregion

	#region SaveData
	/// <summary>
	/// Per tree: the dialog IDs of its finished quests and, for a started quest, its ID and the
	/// data of each of its objectives.
	/// </summary>
	public override void GetData(Hashtable data)
	{
		ArrayList trees = new ArrayList();

		foreach (QuestTree questTree in questTrees)
		{
			Hashtable treeData = new Hashtable();
			treeData.Set("QuestGiver", questTree.QuestGiver.ToString());
			treeData.Set("Complete", new ArrayList(questTree.Quests.FindAll(q => q.Complete).Select(q => q.DialogID).ToList()));

			if (questTree.ActiveQuest != null)
			{
				if (questTree.ActiveQuest.DynamicQuest != null)
					treeData.Set("DynamicQuest", questTree.ActiveQuest.DynamicQuest.GetData());

				treeData.Set("ActiveQuest", questTree.ActiveQuest.DialogID);
				treeData.Set("Part", questTree.ActiveQuest.CurrentPart);
				treeData.Set("Objectives", new ArrayList(questTree.ActiveQuest.Objectives.Select(o => (object)o.GetData()).ToList()));
			}

			trees.Add(treeData);
		}

		Manager<QuestManager>.saveData.Set("QuestTrees", trees);
		base.GetData(data);
	}

	protected override void SetData()
	{
		foreach (object entry in Manager<QuestManager>.saveData.GetArrayList("QuestTrees"))
		{
			Hashtable treeData = entry.ToHashtable();
			QuestTree questTree = questTrees.Find(t => t.QuestGiver.ToString() == treeData.Get("QuestGiver"));
			if (questTree == null)
				continue;

			foreach (object dialogID in treeData.GetArrayList("Complete"))
			{
				Quest quest = questTree.Quests.Find(q => q.DialogID == (string)dialogID);
				if (quest != null)
					quest.Complete = true;
			}

			Quest activeQuest = questTree.Quests.Find(q => q.DialogID == treeData.Get("ActiveQuest"));
			DynamicQuest dynamicQuest = treeData.ContainsKey("DynamicQuest") ? questTree.DynamicQuests.Find(d => d.DialogID == treeData.Get("ActiveQuest")) : null;
			if (dynamicQuest != null)
			{
				dynamicQuest.SetData(treeData.GetHashtable("DynamicQuest"));
				activeQuest = dynamicQuest.Quest;
			}

			if (activeQuest != null)
			{
				questTree.ActiveQuest = activeQuest;
				activeQuest.QuestState = Quest.QuestStates.Active;
				activeQuest.CurrentPart = HandleData.StringToInt(0, treeData.Get("Part"));

				// A tutorial quest first gets its tutorial infos, so the objectives restore their
				// tutorial step too.
				if (activeQuest.Tutorial)
					Manager<TutorialManager>.Instance.StartTutorialQuest(activeQuest);

				ArrayList objectiveData = treeData.GetArrayList("Objectives");
				for (int i = 0; i < objectiveData.Count && i < activeQuest.Objectives.Count; i++)
					activeQuest.Objectives[i].SetData(objectiveData[i].ToHashtable());

				activeQuest.CurrentObjectives.ForEach(o => o.Activate(true));
			}
		}

		HandleNewQuestsCheck();
	}
	#endregion
}
