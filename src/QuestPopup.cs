using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The quest a quest button stands for: its title and description, the objectives of its current
/// step as badges and the reward it gives.
/// </summary>
public class QuestPopup : RewardPopup
{
	#region Inspector Variables

	[SerializeField]
	private GameObject objectiveBadgePrefab;

	#endregion

	#region Variables

	private List<ObjectiveBadge> objectiveBadges = new List<ObjectiveBadge>();

	private UILabel titleLabel;
	private UILabel descriptionLabel;
	private UIGrid objectiveGrid;

	#endregion

	#region Initialization

	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("Objectives", cachedTransforms["PopupPanel"].FindChild("Content/Objectives"));

		titleLabel = cachedTransforms["TitleBar"].GetComponent<UILabel>();
		descriptionLabel = cachedTransforms["PopupPanel"].FindChild("Content/Description").GetComponent<UILabel>();
		objectiveGrid = cachedTransforms["Objectives"].GetComponent<UIGrid>();
	}

	#endregion

	#region Visibility

	/// <summary>
	/// Shows the started quest of the tree, or the quest its NPC offers when none is started.
	/// </summary>
	public override void Enable()
	{
		base.Enable();

		Quest quest = Manager<QuestManager>.Instance.LastRequestedQuest ?? Manager<QuestManager>.Instance.GetOfferedQuest(Manager<QuestManager>.Instance.LastRequestedTree);
		if (quest == null)
		{
			Close();
			return;
		}

		titleLabel.text = Manager<LocalizationManager>.Instance.FindLocalizedObject("Managers/QuestManager", quest.DialogID, "TITLE", quest.Title);
		descriptionLabel.text = Manager<LocalizationManager>.Instance.FindLocalizedObject("Managers/QuestManager", quest.DialogID, "DESCRIPTION", quest.Description);

		List<Objective> objectives = quest.CurrentObjectives.FindAll(o => o.Active || o.Complete);
		InitializeObjects(objectiveBadges, objectives.Count, objectiveBadgePrefab, cachedTransforms["Objectives"]);
		for (int i = 0; i < objectiveBadges.Count; i++)
		{
			objectiveBadges[i].UpdateBadge(i < objectives.Count ? objectives[i] : null);
		}
		objectiveGrid.Reposition();

		UpdateRewards(quest.Reward, true, false);
		Manager<MenuManager>.Instance.InGameMenu.UpdateQuests();
	}

	#endregion
}
