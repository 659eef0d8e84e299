using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A building or other large object of the island that goes through stages: it is unlocked or
/// upgraded for a price, which takes a timed upgrade (TimeEventUpgrade). While the upgrade runs the
/// structure already is on its new stage but shows that stage's in-progress object; once the
/// upgrade completes it shows the finished object.
/// </summary>
public class Structure : Entity
{
	#region Variables
	private int stageIndex;
	private bool hasBeenUpdated;
	private bool upgrading;
	private AnimateObject objectAnimation;
	private Properties stageProperty;
	/// <summary>
	/// The stage objects built so far, by stage index: finished, in-progress and collision object.
	/// </summary>
	private Dictionary<int, Transform[]> stageObjects = new Dictionary<int, Transform[]>();
	#endregion

	#region Serialized Variables
	[SerializeField] private StructureData data = new StructureData();
	#endregion

	#region Properties
	public StructureData Data { get { return data; } }

	public int StageIndex { get { return stageIndex; } }

	public StructureStageData CurrentStage { get { return data.Stages[stageIndex]; } }
	/// <summary>
	/// The stage an upgrade leads to; null on the last stage.
	/// </summary>
	public StructureStageData NextStage { get { return stageIndex + 1 < data.Stages.Count ? data.Stages[stageIndex + 1] : null; } }
	/// <summary>
	/// The stage before the current one; null on the first stage.
	/// </summary>
	public StructureStageData PreviousStage { get { return stageIndex > 0 ? data.Stages[stageIndex - 1] : null; } }

	public bool FirstStage { get { return stageIndex == 0; } }
	public bool LastStage { get { return stageIndex == data.Stages.Count - 1; } }

	/// <summary>
	/// Whether the structure was set up from its stage data (from save data or by
	/// InitializeObject); structures of old saves are not.
	/// </summary>
	public bool HasBeenUpdated { get { return hasBeenUpdated; } }

	/// <summary>
	/// The completion animation of an upgrade while it plays.
	/// </summary>
	public AnimateObject ObjectAnimation
	{
		get { return objectAnimation; }
		set { objectAnimation = value; }
	}

	/// <summary>
	/// Locked structures can be unlocked once every required structure is past its first stage.
	/// </summary>
	public bool IsUnlockable
	{
		get { return data.State == StructureData.States.Unlockable && FirstStage && NextStage != null && gameEvent == null && RequirementsUnlocked; }
	}

	public bool IsUpgradable
	{
		get { return data.State == StructureData.States.Upgradable && !FirstStage && NextStage != null && gameEvent == null && RequirementsUnlocked; }
	}

	/// <summary>
	/// Quests only ask for steps the player can take without a subscription.
	/// </summary>
	public bool IsUnlockableForQuest
	{
		get { return IsUnlockable && !NextStage.SubscriptionRequired; }
	}

	public bool IsUpgradableForQuest
	{
		get { return IsUpgradable && !NextStage.SubscriptionRequired; }
	}

	private bool RequirementsUnlocked
	{
		get
		{
			foreach (string id in data.RequiredUnlockIDs)
			{
				Structure required = Manager<GameManager>.Instance.StructureSystem.Objects.Find(s => s.ID == id);
				if (!string.IsNullOrEmpty(id) && (required == null || required.FirstStage))
				{
					return false;
				}
			}
			return true;
		}
	}

	/// <summary>
	/// The note sign placed with the structure, if it has one.
	/// </summary>
	public Entity NoteSign
	{
		get
		{
			foreach (Entity entity in GetComponentsInChildren<Entity>(true))
			{
				if (entity != this && entity.Category == Categories.NoteSign)
				{
					return entity;
				}
			}
			return null;
		}
	}

	public string LocalizedDisplayName { get { return Manager<LocalizationManager>.Instance.FindLocalizedObject(LocalizedPath, "DisplayNames", ID, data.DisplayName).ProcessNPCs(); } }
	#endregion

	#region Runtime Methods
	protected override void Awake()
	{
		type = Types.Structure;
		structure = this;
		data.Initialize();
		stageProperty = property;

		base.Awake();
	}

	public override string GetID() { return data.ID; }

	public override string GetLocalizedPath()
	{
		if (string.IsNullOrEmpty(localizedPath))
		{
			localizedPath = string.Format("Objects/Structures/{0}", data.Type);
		}
		return localizedPath;
	}

	public override float GetFloaterOffset() { return CurrentStage.FloaterOffset; }

	public string LocalizedShortDescription(StructureStageData stage)
	{
		return Manager<LocalizationManager>.Instance.FindLocalizedObject(LocalizedPath, "ShortDescriptions", ID + "_" + data.Stages.IndexOf(stage), stage.ShortDescription).ProcessNPCs();
	}

	public string LocalizedDescription(StructureStageData stage)
	{
		return Manager<LocalizationManager>.Instance.FindLocalizedObject(LocalizedPath, "Descriptions", ID + "_" + data.Stages.IndexOf(stage), stage.Description).ProcessNPCs();
	}

	/// <summary>
	/// Reading a structure that can be built or upgraded opens its BuildPopup; the silo otherwise
	/// shows what it holds (ResourcePopup, whose button upgrades it).
	/// </summary>
	public override void Read()
	{
		if (IsUnlockable || IsUpgradable)
		{
			((BuildPopup)Manager<MenuManager>.Instance.Get<Popup>("BuildPopup")).Structure = this;
			Manager<MenuManager>.Instance.Set<Popup>("BuildPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
		}
		else if (data.Type == StructureData.Types.Silo && gameEvent == null)
		{
			((ResourcePopup)Manager<MenuManager>.Instance.Get<Popup>("ResourcePopup")).Silo = this;
			Manager<MenuManager>.Instance.Set<Popup>("ResourcePopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
		}
		else
		{
			base.Read();
		}
	}

	/// <summary>
	/// Builds the objects of the current stage under the structure and shows them.
	/// </summary>
	public void InitializeObject()
	{
		hasBeenUpdated = true;

		BuildStageObjects();
		UpdateAppearance();
		CollisionData.UpdateChilds(transform);
	}

	/// <summary>
	/// Shows the current stage: its in-progress object while upgrading, its finished object
	/// otherwise; the other stages' objects are hidden.
	/// </summary>
	public override void UpdateAppearance()
	{
		foreach (KeyValuePair<int, Transform[]> pair in stageObjects)
		{
			bool current = pair.Key == stageIndex;

			SetActive(pair.Value[0], current && !upgrading);
			SetActive(pair.Value[1], current && upgrading);
			SetActive(pair.Value[2], current && !upgrading);
		}

		Property = upgrading ? Properties.None : stageProperty;

		// A silo holds as many stacks (and objects) as its finished stage allows, also while the
		// next stage is built; one not built yet holds none (its data's limit is below zero, which
		// every harvest is past).
		if (data.Type == StructureData.Types.Silo)
		{
			StructureStageData built = upgrading ? PreviousStage : CurrentStage;
			ItemCollection silo = Manager<GameManager>.Instance.ItemSystem.Silo;
			silo.MaxStacks = Mathf.Max(0, built.ResourceLimit);
			silo.MaxObjects = built.ResourceLimit;
		}
	}

	private static void SetActive(Transform child, bool active)
	{
		if (child != null)
		{
			child.gameObject.SetActive(active);
		}
	}

	/// <summary>
	/// Makes the current stage's objects the first time the structure reaches the stage and
	/// parents them under the structure.
	/// </summary>
	private void BuildStageObjects()
	{
		if (stageObjects.ContainsKey(stageIndex))
		{
			return;
		}

		Transform[] children = new Transform[] { CurrentStage.StructureChild, CurrentStage.StructureInProgressChild, CurrentStage.StructureCollisionChild };
		InitializeStageObjects(children);
		stageObjects.Add(stageIndex, children);
	}

	/// <summary>
	/// Pays off with the next stage: the structure moves on to it at once, shows its in-progress
	/// object and starts the timed upgrade.
	/// </summary>
	public void StartUpgrading()
	{
		if (NextStage == null)
		{
			return;
		}

		int seconds = NextStage.SecondsToUpgrade;
		bool unlocking = FirstStage;
		stageIndex++;
		data.SelectedStageIndex = stageIndex;
		upgrading = true;

		BuildStageObjects();
		RemoveStageObjects();
		DisableCollision();
		UpdateAppearance();

		GameResources.CreateParticle(CurrentStage.UpgradeParticleID, null, CenterPosition, ParticleHandler.ParticleMode.Destroy, 2f);
		FloaterData.Add(FloaterObjects.FloaterTypes.BasicFloater, "CLOCK", ButtonFloater.ButtonFloaterTypes.Action);
		Manager<EventManager>.Instance.AddEvent(TimeData.DateAndTime, seconds, TimeEvent.TimeEventTypes.Upgrade, ID, this);

		// The first step of a locked structure unlocks it; later steps upgrade it.
		Manager<QuestManager>.Instance.UpdateObjectives(unlocking ? Objective.ObjectiveTypes.Unlock : Objective.ObjectiveTypes.Upgrade, Objective.UpdateTypes.Add, this);
		Manager<DailyChallengeManager>.Instance.UpdateObjectives(unlocking ? DailyChallengeObjective.ObjectiveTypes.Unlock : DailyChallengeObjective.ObjectiveTypes.Upgrade, DailyChallengeObjective.UpdateTypes.Add, 1, this);
		HandleData.SaveGame();
	}

	/// <summary>
	/// Objects the new stage replaces (rocks on a building plot and such) leave the world.
	/// </summary>
	private void RemoveStageObjects()
	{
		if (CurrentStage.RemoveObjects)
		{
			foreach (ObjectData objectData in CurrentStage.RemovableObjectData)
			{
				objectData.Remove();
			}
		}
	}

	/// <summary>
	/// The upgrade is done: the structure collides again and shows its finished object.
	/// </summary>
	public void EnableCollision()
	{
		upgrading = false;

		// The completion animation shows the finished object itself between its clips.
		if (objectAnimation == null)
		{
			UpdateAppearance();
		}
		else if (stageObjects.ContainsKey(stageIndex))
		{
			SetActive(stageObjects[stageIndex][2], true);
		}

		if (data.TargetWorld == World3D.Worlds.Playerhouse)
		{
			UpdateInterior();
		}
	}

	private void DisableCollision()
	{
		if (stageObjects.ContainsKey(stageIndex))
		{
			SetActive(stageObjects[stageIndex][2], false);
		}
	}

	/// <summary>
	/// The interior of the player's house grows with the house: stage n opens the first n + 1
	/// rooms.
	/// </summary>
	public void UpdateInterior()
	{
		GameObject rooms = GameObject.Find("AllInteriors/Playerhouse_Terrain/offset/rooms");
		if (rooms == null)
		{
			return;
		}

		int index = 0;
		foreach (Transform room in rooms.transform)
		{
			room.gameObject.SetActive(index <= stageIndex);
			index++;
		}
	}
	#endregion

	#region Data
	/// <summary>
	/// Structures keep their own place: they are set where they were saved (and placed from their
	/// prefab in a new game).
	/// </summary>
	protected override void SetData()
	{
		base.SetData();

		stageIndex = Mathf.Max(0, Mathf.Min(HandleData.StringToInt(0, saveData.Get("StageIndex")), data.Stages.Count - 1));
		data.SelectedStageIndex = stageIndex;
		gameEventID = saveData.Get("EventID");
		eventCreator = HandleData.StringToBool(false, saveData.Get("EventCreator"));
		upgrading = !string.IsNullOrEmpty(gameEventID);

		if (saveData.ContainsKey("Position"))
		{
			cachedTransform.position = HandleData.StringToVector(cachedTransform.position, saveData.Get("Position"));
		}

		InitializeObject();

		if (upgrading)
		{
			DisableCollision();
		}
	}

	public override void AddSpecificData()
	{
		base.AddSpecificData();

		Vector3 position = cachedTransform.position;
		saveData.Set("Position", string.Format("{0},{1},{2}", position.x, position.y, position.z));
		saveData.SetIf("Layer", WorldLayer, WorldLayer > 0);
		saveData.SetIf("StageIndex", stageIndex, stageIndex > 0);
		saveData.SetIf("EventCreator", eventCreator, gameEvent != null);
		saveData.SetIf("EventID", gameEventID, gameEvent != null);
	}
	#endregion
}
