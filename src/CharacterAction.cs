using UnityEngine;

/// <summary>
/// One thing a character does, at a target position or on a target entity. Initialize chooses the
/// animation and the time until the action takes effect (length); after that time the character's
/// action handler calls Handle, which carries the action out. An endless action (casting a rod)
/// keeps the character in it after Handle, until a new action ends it.
/// </summary>
public class CharacterAction
{
	#region Variables
	protected Character character;
	protected Vector3 targetPosition;
	protected Entity targetEntity;
	protected bool handleEquipment;

	protected string animation = string.Empty;
	protected float length;
	/// <summary>
	/// Whether the held item's upper body animation is mixed in while the action plays.
	/// </summary>
	protected bool updateMixing = true;
	protected bool endless;
	/// <summary>
	/// Whether the character is free again when the action is handled.
	/// </summary>
	protected bool stopTimer = true;
	#endregion

	#region Properties
	public Character Character { get { return character; } }
	public Vector3 TargetPosition { get { return targetPosition; } }
	public Entity TargetEntity { get { return targetEntity; } }
	public string Animation { get { return animation; } }
	public float Length { get { return length; } }
	public bool UpdateMixing { get { return updateMixing; } }
	public bool Endless { get { return endless; } }
	public bool StopTimer { get { return stopTimer; } }
	#endregion

	#region Functions
	/// <summary>
	/// An action with the equipped item at a position; with handleEquipment it uses the item's
	/// stamina when handled.
	/// </summary>
	public virtual void Initialize(Character _character, Vector3 _targetPosition, bool _handleEquipment = false)
	{
		character = _character;
		targetPosition = _targetPosition;
		handleEquipment = _handleEquipment;
	}

	/// <summary>
	/// An action on an entity (picking it up, harvesting it, dropping an item).
	/// </summary>
	public virtual void Initialize(Character _character, Vector3 _targetPosition, Entity _targetEntity)
	{
		character = _character;
		targetPosition = _targetPosition;
		targetEntity = _targetEntity;
	}

	/// <summary>
	/// Carries the action out; subclasses do their part first and end with this. Equipment use
	/// costs its stamina, and the character's action ends unless it is endless.
	/// </summary>
	public virtual void Handle()
	{
		if (handleEquipment && character.EquipedItem != null && character.EquipedItem.CurrentStage.EquipmentData.HasStamina)
		{
			PlayerStamina stamina = Manager<DataManager>.Instance.PlayerData.Stamina;
			stamina.Stamina -= stamina.StaminaGiven(character.EquipedItem.CurrentStage.StaminaData.CostPerUse);
			Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.UpdateStamina(character.EquipedItem);
			stamina.UpdateStamina();
		}

		Player player = character as Player;
		if (player != null)
		{
			player.CharacterActions.CompleteAction(this);
		}
	}
	#endregion
}
