/*
 * Shows one daily challenge as locked, active or complete, together with a single preview. The
 * preview is either a mesh drawn on the shared Object transform or one transform shown from pools
 * of objective icons and NPC quest heads. Both pools are instantiated under ObjectHolder on the
 * first UpdateBadge. UpdateBadge sets the state panels and clears the last preview, then hands the
 * badge to the challenge objective, which picks one of the UpdateObject overloads. activeObject
 * tracks the one pooled or external transform currently shown so that ClearObject can hide it.
 */
using System.Collections.Generic;
using UnityEngine;

public class DailyChallengeBadge : UIObject
{
	private DailyChallenge dailyChallenge;

	private Renderer cachedRenderer;

	private MeshFilter cachedMeshFilter;

	private Material[] originalMaterials;

	private Transform activeObject;

	/// <summary>
	/// A rotation of 180 degrees about Y, applied when a mesh is shown without transform data.
	/// </summary>
	private Vector3 categoryAngles = new Vector3(0f, 180f, 0f);

	/// <summary>
	/// Keyed by prefab name across both the quest and dailies icon sets; a name that appears in
	/// both makes Add throw.
	/// </summary>
	private Dictionary<string, Transform> objectiveIcons = new Dictionary<string, Transform>();

	private Dictionary<NPC.NPCType, Transform> questHeads = new Dictionary<NPC.NPCType, Transform>();

	public override void InitializeBase()
	{
		base.InitializeBase();
		cachedTransforms.Add("Active", CachedTransform.FindChild("Active"));
		cachedTransforms.Add("Complete", CachedTransform.FindChild("Complete"));
		cachedTransforms.Add("Inactive", CachedTransform.FindChild("Inactive"));
		cachedTransforms.Add("ObjectHolder", CachedTransform.FindChild("ObjectHolder"));
		cachedTransforms.Add("Object", cachedTransforms["ObjectHolder"].FindChild("Object"));
		cachedTransforms.Add("ViewButton", cachedTransforms["Active"].FindChild("ViewButton"));
		cachedRenderer = cachedTransforms["Object"].GetComponent<Renderer>();
		cachedMeshFilter = cachedTransforms["Object"].GetComponent<MeshFilter>();
		// Restored by ClearObject and used by the mesh overload when no materials are given.
		originalMaterials = cachedRenderer.sharedMaterials;
	}

	private void InitializeObjectiveIcons()
	{
		List<GameObject> list = new List<GameObject>(GameResources.QuestIcons.Values);
		list.AddRange(GameResources.DailiesIcons.Values);
		foreach (GameObject item in list)
		{
			objectiveIcons.Add(item.name, Object.Instantiate(item).transform);
			objectiveIcons[item.name].parent = cachedTransforms["ObjectHolder"];
			SetLayer(objectiveIcons[item.name].gameObject);
			objectiveIcons[item.name].gameObject.SetActive(false);
		}
	}

	private void InitializeQuestHeads()
	{
		foreach (NPC value in Manager<GameManager>.Instance.NPCs.Values)
		{
			questHeads.Add(value.npcType, Object.Instantiate(value.QuestHeadPrefab).transform);
			// Records the prefab's transform before reparenting and restores it locally
			// afterwards, because Unity's parent setter keeps world position and would change the
			// local values.
			OriginalTransform originalTransform = new OriginalTransform(questHeads[value.npcType], true);
			questHeads[value.npcType].parent = cachedTransforms["ObjectHolder"];
			originalTransform.RestoreLocal(questHeads[value.npcType]);
			// Merlin gets an x of 0.04 and the others 0; y is divided by 100, so a restored y of
			// 50 becomes 0.5.
			questHeads[value.npcType].localPosition = new Vector3((value.npcType == NPC.NPCType.Merlin) ? 0.04f : 0f, questHeads[value.npcType].localPosition.y / 100f, 0f);
			questHeads[value.npcType].localEulerAngles = Vector3.zero;
			// Scale is divided by 125 for Merlin and by 100 for every other NPC.
			questHeads[value.npcType].localScale /= ((value.npcType != NPC.NPCType.Merlin) ? 100 : 125);
			SetLayer(questHeads[value.npcType].gameObject);
			questHeads[value.npcType].gameObject.SetActive(false);
		}
	}

	public void UpdateBadge(DailyChallenge dailyChallenge)
	{
		this.dailyChallenge = dailyChallenge;
		// When unlocked, Active shows if the challenge is unfinished or its objective changed, and
		// Complete shows otherwise; when locked, only Inactive shows.
		cachedTransforms["Active"].gameObject.SetActive(dailyChallenge.IsUnlocked && (!dailyChallenge.IsCompleted || dailyChallenge.DailyChallengeObjective.IsChanged));
		cachedTransforms["Complete"].gameObject.SetActive(dailyChallenge.IsUnlocked && dailyChallenge.IsCompleted && !dailyChallenge.DailyChallengeObjective.IsChanged);
		cachedTransforms["Inactive"].gameObject.SetActive(!dailyChallenge.IsUnlocked);
		cachedTransforms["ViewButton"].gameObject.SetActive(dailyChallenge.IsUnlocked && (!dailyChallenge.IsCompleted || dailyChallenge.DailyChallengeObjective.IsChanged) && dailyChallenge.DailyChallengeObjective.CanBeViewed);
		// Both pools are built only on the first UpdateBadge and are reused afterwards.
		if (objectiveIcons.IsEmpty())
		{
			InitializeObjectiveIcons();
		}
		if (questHeads.IsEmpty())
		{
			InitializeQuestHeads();
		}
		// Clears the previous preview so that only what the objective sets now is visible.
		ClearObject();
		if (dailyChallenge.IsUnlocked)
		{
			dailyChallenge.DailyChallengeObjective.UpdateBadge(this);
		}
	}

	/// <summary>
	/// A category mesh id takes priority over an icon name. An unknown id passes a null transform,
	/// which the transform overload ignores, so nothing is shown.
	/// </summary>
	public void UpdateObject(string id)
	{
		if (GameResources.Categories.ContainsKey(id))
		{
			UpdateObject(null, GameResources.Categories[id]);
		}
		else
		{
			UpdateObject(null, objectiveIcons.ContainsKey(id) ? objectiveIcons[id] : null);
		}
	}

	/// <summary>
	/// Without transform data the Object is reset and turned by categoryAngles. When no materials
	/// are filled in, the original materials are used.
	/// </summary>
	public void UpdateObject(TransformData transformData, Mesh mesh, params Material[] materials)
	{
		if (transformData != null)
		{
			cachedTransforms["Object"].SetLocal(transformData, false);
		}
		else
		{
			cachedTransforms["Object"].ResetLocal();
			cachedTransforms["Object"].localEulerAngles = categoryAngles;
		}
		cachedRenderer.sharedMaterials = (materials.IsFilled() ? materials : originalMaterials);
		cachedMeshFilter.sharedMesh = mesh;
	}

	public void UpdateObject(Item item)
	{
		TransformData transformData = item.CurrentStage.InventoryData.TransformData.TransformData;
		cachedTransforms["Object"].SetLocal(transformData, false);
		item.UpdateMesh(cachedMeshFilter);
		item.UpdateMaterials(cachedRenderer, false);
	}

	/// <summary>
	/// Indexes the pool directly, so an NPC type missing from GameManager's NPCs throws. The
	/// previous activeObject is not hidden here; ClearObject in UpdateBadge handles that.
	/// </summary>
	public void UpdateObject(NPC.NPCType npcType)
	{
		activeObject = questHeads[npcType];
		SetLayer(activeObject.gameObject);
		activeObject.gameObject.SetActive(true);
	}

	/// <summary>
	/// Reparents the target under ObjectHolder and makes it the active object, so the next
	/// ClearObject hides it.
	/// </summary>
	public void UpdateObject(TransformData transformData, Transform targetTransform)
	{
		if (targetTransform != null)
		{
			targetTransform.parent = cachedTransforms["ObjectHolder"];
			if (transformData != null)
			{
				targetTransform.SetLocal(transformData, false);
			}
			else
			{
				targetTransform.ResetLocal();
			}
			activeObject = targetTransform;
			SetLayer(activeObject.gameObject);
			activeObject.gameObject.SetActive(true);
		}
	}

	public void HandleView()
	{
		dailyChallenge.DailyChallengeObjective.HandleView();
	}

	private void ClearObject()
	{
		cachedTransforms["Object"].ResetLocal();
		cachedRenderer.sharedMaterials = originalMaterials;
		cachedMeshFilter.sharedMesh = null;
		if (activeObject != null)
		{
			activeObject.gameObject.SetActive(false);
			activeObject = null;
		}
	}
}
