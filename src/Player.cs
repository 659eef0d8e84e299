using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The player's character. It moves by the player's controls (touch, keyboard, controller), keeps
/// the entities around it that it can interact with, wears the equipped item in its hand and
/// carries out its actions through CharacterActions.
/// </summary>
public class Player : Character
{
	/// <summary>
	/// Starts the player's actions, times them, and hands them over when their moment comes.
	/// Actions with a class of their own (ActionDigging, ...) are made by name; the simple ones
	/// are ToolActions.
	/// </summary>
	public class ActionHandler
	{
		private Player player;
		private CharacterAction currentAction;
		private float handleTime;
		private bool handled;
		private Vector3 targetPosition;

		public ActionHandler(Player _player)
		{
			player = _player;
		}

		/// <summary>
		/// Where the equipped item is used next.
		/// </summary>
		public Vector3 TargetPosition
		{
			get { return targetPosition; }
			set { targetPosition = value; }
		}

		/// <summary>
		/// Aims the equipment at the tile in front of the player, or at the tile of the given
		/// position; the target is zero when the equipment has nothing to do there.
		/// </summary>
		public Vector3 SetTargetGridPosition(Item equipment, int layer = -1, Vector3 position = default(Vector3))
		{
			if (equipment == null)
			{
				targetPosition = Vector3.zero;
				return targetPosition;
			}

			if (layer < 0)
			{
				layer = player.WorldLayer;
			}

			string action = equipment.CurrentStage.EquipmentData.Action.ToString();
			targetPosition = position == Vector3.zero ? GridData.GetGridLocation(layer, player.CachedTransform, action) : GridData.GetGridLocation(layer, position, Vector3.zero, action, false, false);
			return targetPosition;
		}

		/// <summary>
		/// The equipped item's action at TargetPosition.
		/// </summary>
		public bool StartAction(Character.Actions action, bool handleEquipment)
		{
			CharacterAction characterAction = CreateAction(action);
			characterAction.Initialize(player, targetPosition, handleEquipment);
			return Begin(characterAction);
		}

		/// <summary>
		/// An action on the entity; it is done at the entity.
		/// </summary>
		public bool StartAction(Character.Actions action, Entity targetEntity)
		{
			if (targetEntity == null || (player.IsInactive && player.Mode != Modes.UsingEquipment))
			{
				return false;
			}

			// A stored item (dropped, planted or buried from the inventory) goes to the item
			// system's target; anything else is acted on where it stands.
			Vector3 position = targetEntity.gameObject.activeInHierarchy ? targetEntity.CachedTransform.position : Manager<GameManager>.Instance.ItemSystem.TargetPosition;

			CharacterAction characterAction = CreateAction(action);
			characterAction.Initialize(player, position, targetEntity);
			return Begin(characterAction);
		}

		/// <summary>
		/// The action on the entity at once, without animation.
		/// </summary>
		public bool HandleAction(Character.Actions action, Entity targetEntity)
		{
			CharacterAction characterAction = CreateAction(action);
			characterAction.Initialize(player, Manager<GameManager>.Instance.ItemSystem.TargetPosition, targetEntity);
			if (player.cancelled)
			{
				player.cancelled = false;
				return false;
			}

			characterAction.Handle();
			return true;
		}

		private CharacterAction CreateAction(Character.Actions action)
		{
			player.cancelled = false;

			System.Type type = System.Type.GetType("Action" + action.ToString());
			if (type != null && typeof(CharacterAction).IsAssignableFrom(type))
			{
				return (CharacterAction)Activator.CreateInstance(type);
			}
			return new ToolAction(action);
		}

		/// <summary>
		/// An action that was cancelled while it set itself up, or that has nothing to play (an
		/// ad or the last-chance offer took over), does not start.
		/// </summary>
		private bool Begin(CharacterAction characterAction)
		{
			if (player.cancelled || string.IsNullOrEmpty(characterAction.Animation))
			{
				player.cancelled = false;
				return false;
			}

			currentAction = characterAction;
			handled = false;
			handleTime = Time.time + characterAction.Length;

			player.mode = characterAction.Endless ? Modes.UsingEquipment : Modes.Acting;
			player.ResetNavigation(true);
			player.SetInactive(characterAction.Endless ? float.MaxValue : characterAction.Length, characterAction.Animation, false);
			if (characterAction.UpdateMixing)
			{
				player.UpdateMixing();
			}
			return true;
		}

		public void Update()
		{
			if (currentAction != null && !handled && Time.time >= handleTime)
			{
				handled = true;
				currentAction.Handle();
			}
		}

		/// <summary>
		/// The action is done: the player is free again, except after an endless action, which
		/// holds the player until the next action.
		/// </summary>
		public void CompleteAction(CharacterAction characterAction)
		{
			if (characterAction != currentAction)
			{
				return;
			}

			if (characterAction.Endless)
			{
				return;
			}

			currentAction = null;
			player.mode = Modes.Idle;
			if (characterAction.StopTimer)
			{
				player.StopInactive();
				player.ResetAnimation(true);
			}
			player.UpdateInteraction();
		}

		public void Clear()
		{
			currentAction = null;
			handled = true;
		}
	}

	/// <summary>
	/// The actions without a class of their own: watering, cutting and cleaning with equipment,
	/// shaking a tree and burying an item.
	/// </summary>
	public class ToolAction : CharacterAction
	{
		private Character.Actions action;

		public ToolAction(Character.Actions _action)
		{
			action = _action;
		}

		public override void Initialize(Character _character, Vector3 _targetPosition, bool handleEquipment = false)
		{
			base.Initialize(_character, _targetPosition, handleEquipment);
			SetAnimation();
		}

		public override void Initialize(Character _character, Vector3 _targetPosition, Entity _targetEntity)
		{
			base.Initialize(_character, _targetPosition, _targetEntity);
			SetAnimation();
		}

		private void SetAnimation()
		{
			switch (action)
			{
				case Character.Actions.Watering: animation = "water"; break;
				case Character.Actions.Cutting: animation = "chop"; break;
				case Character.Actions.Cleaning: animation = "sweep"; break;
				case Character.Actions.Shaking: animation = "shaketree"; break;
				case Character.Actions.Burying: animation = "placeitem"; break;
				default:
					character.Cancel();
					return;
			}

			length = character.AnimationComponent.Length(animation) * 0.5f;
			updateMixing = targetEntity == null;

			if (targetPosition == Vector3.zero && targetEntity == null)
			{
				character.Cancel();
			}
			else
			{
				character.LookAtPoint(targetPosition);
			}
		}

		public override void Handle()
		{
			Entity target = targetEntity != null ? targetEntity : TileEntity();

			switch (action)
			{
				case Character.Actions.Watering:
					if (target != null && target.Plant != null && !target.Plant.FullGrown && !target.Plant.ReceivedWater && target.Plant.GameEvent == null)
					{
						target.Plant.WaterReceived++;
						target.Plant.ReceivedWater = true;
						target.Plant.FloaterData.Remove("WATERDROP", true);
						target.Plant.StartEvolving(1f, target.Plant);
					}
					break;
				case Character.Actions.Cutting:
					if (target != null && target.Plant != null && target.Plant.Data.Category == PlantData.Categories.Tree)
					{
						Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Cut, Objective.UpdateTypes.Add, target);
						Manager<DailyChallengeManager>.Instance.UpdateObjectives(DailyChallengeObjective.ObjectiveTypes.Cut, DailyChallengeObjective.UpdateTypes.Add, 1, target);
						target.RemoveObject(true, false, "DESTROYWEED");
					}
					break;
				case Character.Actions.Cleaning:
					if (target != null && target.Category == Categories.Cobweb)
					{
						target.RemoveObject(true, true, "DUSTPUFFMEDIUM");
					}
					break;
				case Character.Actions.Shaking:
					if (target != null && target.Plant != null && target.Plant.FruitTree != null && target.Plant.FruitTree.Shakable)
					{
						target.Plant.FruitTree.Shake("SHAKETREE");
						target.Plant.FruitTree.Drop();
						// The next fruit grows on its timer.
						target.Plant.StartSpawning();
					}
					break;
				case Character.Actions.Burying:
					if (targetEntity != null && targetEntity.Item != null)
					{
						Manager<GameManager>.Instance.ItemSystem.HandleBurying(targetEntity.Item);
					}
					break;
			}

			base.Handle();
		}

		/// <summary>
		/// The entity on the target tile of the character's world.
		/// </summary>
		private Entity TileEntity()
		{
			WorldData worldData = character.World3D != null ? character.World3D.WorldData : Manager<GameManager>.Instance.ExteriorWorldData;
			int x = GridData.SanitizeX(targetPosition.x, character.WorldLayer);
			int z = GridData.SanitizeZ(targetPosition.z, character.WorldLayer);

			return worldData.IsValid(x, z) && worldData.ObjectTileDataLayer[x, z] != null ? worldData.ObjectTileDataLayer[x, z].EntityObject : null;
		}
	}

	#region Variables
	/// <summary>
	/// Entities closer than this (squared) have their drop animated.
	/// </summary>
	private const float DROP_ANIMATION_DISTANCE = 2f;
	private const float COLLISION_UPDATE_TIME = 0.2f;

	private AreaIndicators areaIndicators;
	private ActionHandler characterActions;
	private Controls controls;
	private bool tutorialControls;

	private List<Entity> collidingEntities = new List<Entity>();
	private List<NPC> collidingNPCs = new List<NPC>();
	private Dictionary<string, Entity> targetEntities = new Dictionary<string, Entity>();
	private float nextCollisionUpdate;

	private Item disabledEquipment;
	private Item itemToEquip;
	private string equipAnimation = string.Empty;

	private bool isTalking;
	private bool isMovingInTalkTransition;
	private bool isUsingRod;
	private bool canOpenQuickMenus = true;
	private bool canCloseMenu;
	private bool cancelled;
	#endregion

	#region Properties
	public AreaIndicators AreaIndicators { get { return areaIndicators; } }
	public ActionHandler CharacterActions { get { return characterActions; } }

	/// <summary>
	/// The tutorial's controls while the intro tutorial runs, the full controls afterwards.
	/// </summary>
	public Controls Controls
	{
		get
		{
			bool intro = Manager<TutorialManager>.Instance.IntroTutorial;
			if (controls == null || tutorialControls != intro)
			{
				tutorialControls = intro;
				controls = intro ? (Controls)new TutorialTouchControls(this) : new FullTouchControls(this);
			}
			return controls;
		}
	}

	/// <summary>
	/// The entities in the player's reach.
	/// </summary>
	public List<Entity> CollidingEntities { get { return collidingEntities; } }
	public List<NPC> CollidingNPCs { get { return collidingNPCs; } }

	/// <summary>
	/// The nearest interactable entity in reach for each interaction (keyed by property name).
	/// </summary>
	public Dictionary<string, Entity> TargetEntities { get { return targetEntities; } }

	/// <summary>
	/// The equipment put away while the player is inside or talking, given back afterwards.
	/// </summary>
	public Item DisabledEquipment
	{
		get { return disabledEquipment; }
		set { disabledEquipment = value; }
	}

	/// <summary>
	/// The item to equip once the current one is put away.
	/// </summary>
	public Item ItemToEquip
	{
		get { return itemToEquip; }
		set { itemToEquip = value; }
	}

	public string EquipAnimation
	{
		get { return equipAnimation; }
		set { equipAnimation = value; }
	}

	/// <summary>
	/// The item the rotate action turns: the item the tool bar has selected.
	/// </summary>
	public Entity RotatableObject
	{
		get { return Manager<MenuManager>.Instance.InGameMenu.ToolBar.Item; }
	}

	public float DropAnimationDistance { get { return DROP_ANIMATION_DISTANCE; } }

	public bool IsTalking
	{
		get { return isTalking; }
		set { isTalking = value; }
	}

	public bool IsMovingInTalkTransition
	{
		get { return isMovingInTalkTransition; }
		set { isMovingInTalkTransition = value; }
	}

	public bool IsUsingRod
	{
		get { return isUsingRod; }
		set { isUsingRod = value; }
	}

	/// <summary>
	/// The rod is out: the player stands in the endless fishing action.
	/// </summary>
	public bool IsFishing
	{
		get { return mode == Modes.UsingEquipment; }
	}

	/// <summary>
	/// A fish has bitten and can be reeled in.
	/// </summary>
	public bool IsCatchingFish
	{
		get { return IsFishing && Manager<GameManager>.Instance.FishSystem.FishBiting != null; }
	}

	public bool CanOpenQuickMenus
	{
		get { return canOpenQuickMenus; }
		set { canOpenQuickMenus = value; }
	}

	public bool CanCloseMenu
	{
		get { return canCloseMenu; }
		set { canCloseMenu = value; }
	}
	#endregion

	#region Unity
	protected override void Awake()
	{
		// Collections the indicators read must exist before the base setup and the indicators.
		characterActions = new ActionHandler(this);

		base.Awake();

		type = Types.Player;
		// Layer 10 is the player: entity triggers look for it.
		gameObject.layer = 10;

		areaIndicators = new AreaIndicators(this);
	}

	protected override void Update()
	{
		if (Manager<GameManager>.Instance.GameIsReady && !isMovingInTalkTransition && !isTalking)
		{
			Controls.HandleScrolling();
			if (!Controls.HandleOtherInput())
			{
				Controls.HandleInput();
			}
		}

		base.Update();
		characterActions.Update();

		if (Time.time >= nextCollisionUpdate)
		{
			nextCollisionUpdate = Time.time + COLLISION_UPDATE_TIME;
			UpdateCollidingEntities();
			UpdateInteraction();
		}
	}
	#endregion

	#region Interaction
	/// <summary>
	/// The entities whose triggers touch the player (added and removed by their trigger messages)
	/// get their distance to the player; those gone or hidden are dropped.
	/// </summary>
	private void UpdateCollidingEntities()
	{
		collidingEntities.RemoveAll(e => e == null || !e.gameObject.activeInHierarchy);

		Vector3 position = cachedTransform.position;
		foreach (Entity entity in collidingEntities)
		{
			Vector3 offset = entity.CenterPosition - position;
			offset.y = 0f;
			entity.DistanceToPlayer = offset.magnitude;
		}

		// A timer that has run out (its object shows the tick) is collected when the player comes
		// up to its object: the plant grows on, the fruit or the upgrade is taken.
		foreach (Entity entity in collidingEntities.ToArray())
		{
			TimeEvent timeEvent = entity.GameEvent as TimeEvent;
			if (timeEvent != null && timeEvent.Complete && entity.EventCreator)
			{
				timeEvent.ManualComplete();
			}
		}
	}

	/// <summary>
	/// Picks the nearest interactable entity in reach for each interaction.
	/// </summary>
	public void UpdateTargetEntities()
	{
		targetEntities.Clear();

		foreach (Entity entity in collidingEntities)
		{
			if (entity == null || !entity.Interactable)
			{
				continue;
			}

			string key = entity.PropertyName;
			if (!targetEntities.ContainsKey(key) || entity.DistanceToPlayer < targetEntities[key].DistanceToPlayer)
			{
				targetEntities.Set(key, entity);
			}
		}
	}

	public void UpdateInteraction()
	{
		UpdateTargetEntities();
		areaIndicators.UpdateIndicators(!IsInactive || IsFishing);
	}
	#endregion

	#region Equipment
	/// <summary>
	/// Uses the equipped item at the target: its action (by the item's action name) starts. A tool
	/// with stamina is refused when none is left; the first time the player is told why.
	/// </summary>
	public void UseEquipment()
	{
		if (equipedItem == null || (IsInactive && !IsFishing))
		{
			return;
		}

		PlayerStamina stamina = Manager<DataManager>.Instance.PlayerData.Stamina;
		if (equipedItem.CurrentStage.EquipmentData.HasStamina && stamina.StaminaGiven(equipedItem.CurrentStage.StaminaData.CostPerUse) <= 0)
		{
			if (!stamina.HasBeenEmpty)
			{
				stamina.HasBeenEmpty = true;
				((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(FeedbackMessage.MessageTypes.FirstTimeNoStamina);
				Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage");
			}
			Debug.Log("[Player] No stamina left for " + equipedItem.ID);
			return;
		}

		Actions action = HandleData.StringToEnum<Actions>(Actions.None, equipedItem.CurrentStage.EquipmentData.Action.ToString());
		if (action != Actions.None)
		{
			characterActions.StartAction(action, true);
		}
	}

	/// <summary>
	/// Takes the item in hand, with the equip animation unless instant.
	/// </summary>
	public void EquipItem(Item item, bool instant = false)
	{
		equipedItem = item;

		item.CreateItemAppearence();
		item.Enable();
		item.CachedTransform.parent = EquipmentHolder;
		item.CachedTransform.ResetLocal();

		equipAnimation = "hold" + item.CurrentStage.EquipmentData.Action.ToString().ToLower();
		UpdateMixing();

		if (!instant)
		{
			SetInactive(animationComponent.Length("equip"), "equip");
		}

		areaIndicators.ClearIndicators();
		Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.UpdateEquipment(item);
		Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.UpdateStamina(item);
	}

	/// <summary>
	/// Puts the item away (unequip animation), then takes ItemToEquip, if one waits.
	/// </summary>
	public void UnequipItem(Item item)
	{
		StartCoroutine(HandleUnequip(item));
	}

	private IEnumerator HandleUnequip(Item item)
	{
		float length = animationComponent.Length("unequip");
		SetInactive(length, "unequip");
		yield return new WaitForSeconds(length);

		if (equipedItem == item)
		{
			equipedItem = null;
		}

		item.EnableCollider();
		item.CachedTransform.parent = null;
		item.Disable();

		equipAnimation = string.Empty;
		UpdateMixing();
		areaIndicators.ClearIndicators();
		Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.UpdateEquipment(null);

		if (itemToEquip != null)
		{
			Item next = itemToEquip;
			itemToEquip = null;
			next.Equip();
		}
	}

	/// <summary>
	/// The hand the equipment is held in.
	/// </summary>
	private Transform EquipmentHolder
	{
		get
		{
			Transform holder = cachedTransform.Find("EquipmentHolder");
			return holder != null ? holder : cachedTransform;
		}
	}

	/// <summary>
	/// Mixes the held item's animation into the upper body, or none without an item.
	/// </summary>
	public void UpdateMixing()
	{
		animationComponent.Mixing = equipedItem != null ? equipAnimation : string.Empty;
	}

	public override void ResetAnimation(bool setIdle = true)
	{
		base.ResetAnimation(setIdle);
		UpdateMixing();
	}

	/// <summary>
	/// Stops the running action (and fishing) and frees the player.
	/// </summary>
	public override void Cancel()
	{
		cancelled = true;

		if (IsFishing)
		{
			Manager<GameManager>.Instance.FishSystem.StopFishing();
			isUsingRod = false;
		}

		characterActions.Clear();
		mode = Modes.Idle;
		base.Cancel();
	}
	#endregion

	#region Animations
	/// <summary>
	/// Opens a door: the player is held while the animation plays; returns its length.
	/// </summary>
	public float OpenDoor(string animation)
	{
		float length = animationComponent.Length(animation);
		SetInactive(length, animation, false);
		return length;
	}

	/// <summary>
	/// A fish nibbles at the bobber: the rod twitches.
	/// </summary>
	public void FishNibble()
	{
		if (equipedItem != null && equipedItem.GetAnimation() != null)
		{
			equipedItem.GetAnimation().Play("fishnibble");
		}
		animationComponent.Current = "fishnibble";
	}

	/// <summary>
	/// A fish bites: the rod bends until the player reels in.
	/// </summary>
	public void FishBite()
	{
		if (equipedItem != null && equipedItem.GetAnimation() != null)
		{
			equipedItem.GetAnimation().Play("fishbite");
		}
		animationComponent.Current = "fishbite";
	}
	#endregion
}
