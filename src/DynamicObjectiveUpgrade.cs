/*
 * Builds upgrade objectives for structures marked upgradable for quests, and offers no new one
 * while any active quest already holds an Upgrade objective. The structure list cached by
 * IsAvailable feeds the random pick in CreateObjective. Saved objectives carry a StructureID,
 * which is checked against a wider list that also includes structures with a GameEvent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]
public class DynamicObjectiveUpgrade : DynamicObjective
{
	private List<Structure> availableUpgrades;

	// Checks

	public override bool IsAvailable(NPC.NPCType npcType = NPC.NPCType.None)
	{
		// Because of the short-circuit, availableUpgrades is refreshed only when no active Upgrade
		// objective exists.
		return Manager<QuestManager>.Instance.ActiveQuestTrees.Find(t => t.ActiveQuest != null && t.ActiveQuest.CurrentObjectives.Find(o => o.ObjectiveType == Objective.ObjectiveTypes.Upgrade) != null) == null &&
		(availableUpgrades = Manager<GameManager>.Instance.StructureSystem.Objects.FindAll(s => s.IsUpgradableForQuest)).IsFilled();
	}

	protected override bool IsSpecificAvailable(Hashtable data)
	{
		availableUpgrades = Manager<GameManager>.Instance.StructureSystem.Objects.FindAll(s => s.IsUpgradableForQuest || s.GameEvent != null);

		return availableUpgrades.IsFilled() && availableUpgrades.Find(u => u.ID == data.Get("StructureID")) != null;
	}

	// Create

	public override Objective CreateObjective(Hashtable data = null)
	{
		objective = base.CreateObjective(data);
		// Without data this depends on availableUpgrades having been filled by IsAvailable or
		// IsSpecificAvailable.
		objective.ID = data != null ? data.Get("StructureID") : availableUpgrades.RandomEntry().ID;

		return objective;
	}

	// Target

	public override string TargetID()
	{
		Structure structure = Manager<GameManager>.Instance.StructureSystem.Objects.Find(o => o.ID == objective.ID);

		// An unknown ID gives an empty string instead of a description.
		return structure != null ? structure.LocalizedShortDescription(structure.NextStage != null ? structure.NextStage : structure.CurrentStage) : string.Empty;
	}

	// XML - JSON

	public override Hashtable GetData()
	{
		saveData.Set("StructureID", objective.ID);

		return base.GetData();
	}
}
