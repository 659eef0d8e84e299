/*
 * Holds the settings of one piece of equipment and a little per-object runtime state: the action
 * it performs, how it is suggested, its damage, stamina, upgrade links and animation steps. The
 * copy constructor copies every setting but leaves the equipped flag, helper-ad flag and target at
 * their defaults, and deep-copies stamina only for equipment with stamina and animations only when
 * the original has them. Optimize drops the stamina data of equipment without stamina, and
 * StaminaRegeneration checks for this by testing the flag and null. IsSuggestable depends only on
 * AvailableTarget.
 */
using System;
using UnityEngine;

//-------------------------------------------------------------------------------------------------

[Serializable]
public class ItemEquipmentData : ItemBaseData
{
  /* ENUMERATORS */
  //----------------------------------------------------------------------------
  public enum Actions
  {
    None,
    Digging,
    Watering,
    Ploughing,
    Fishing,
    Catching,
    Cutting,
    Damaging,
    Cleaning,
    ToolMode
  }

  /* MEMBERS */
  //----------------------------------------------------------------------------
  [SerializeField]
  private Actions action;

  [SerializeField]
  private int priorityIndex;

  [SerializeField]
  private bool useIfSuggested = true;

  [SerializeField]
  private bool usableIndoors;

  [SerializeField]
  private int damagePerHit = 1;

  [SerializeField]
  private string floaterID = string.Empty;

  [SerializeField]
  private bool hasStamina;

  /// <summary>
  /// Starts as a fresh object. Optimize passes it to Optimize&lt;ItemStaminaData&gt; when
  /// hasStamina is false, which is why StaminaRegeneration also checks it for null.
  /// </summary>
  [SerializeField]
  private ItemStaminaData staminaData = new ItemStaminaData();

  [SerializeField]
  private bool upgradable;

  [SerializeField]
  private string upgradeID = string.Empty;

  [SerializeField]
  private bool isUpgrade;

  [SerializeField]
  private string requiredEquipmentID = string.Empty;

  [SerializeField]
  private bool staminaOnlyUpgrade;

  [SerializeField]
  private ItemEquipmentAnimationData animationData = new ItemEquipmentAnimationData();

  /// <summary>
  /// Runtime state, not serialized.
  /// </summary>
  private bool equiped;
  private bool showHelperAd;
  /// <summary>
  /// Vector3.zero stands for "no target", so a target exactly at the world origin reads as none to
  /// IsSuggestable.
  /// </summary>
  private Vector3 availableTarget = Vector3.zero;

  //----------------------------------------------------------------------------
  /* CONSTRUCTORS */
  public ItemEquipmentData()
  {
  }
  /// <summary>
  /// Copy constructor; runtime state (equipped, target, ad) starts fresh.
  /// </summary>
  public ItemEquipmentData(ItemEquipmentData originalData)
  {
    // Strings are copied by reference, which is fine because they are immutable; a later
    // assignment on either object leaves the other unchanged.
    action = originalData.Action;
    priorityIndex = originalData.PriorityIndex;
    useIfSuggested = originalData.UseIfSuggested;
    usableIndoors = originalData.UsableIndoors;
    damagePerHit = originalData.DamagePerHit;
    floaterID = originalData.FloaterID;

    // This must be assigned before the check below, which reads this instance's copied flag.
    // Without stamina, the copy keeps its own new default ItemStaminaData instead of sharing the
    // original's.
    hasStamina = originalData.HasStamina;
    // Stamina data is deep-copied only for equipment that uses stamina.
    if(hasStamina)
      staminaData = new ItemStaminaData(originalData.StaminaData);

    upgradable = originalData.Upgradable;
    upgradeID = originalData.UpgradeID;
    isUpgrade = originalData.IsUpgrade;
    requiredEquipmentID = originalData.RequiredEquipmentID;
    staminaOnlyUpgrade = originalData.StaminaOnlyUpgrade;

    // When the original has no animation data, the copy keeps its fresh empty one, so this
    // constructor never leaves AnimationData null. Each animation is copied one by one, so editing
    // the copy's list does not touch the original.
    if(originalData.AnimationData != null)
      animationData = new ItemEquipmentAnimationData(originalData.AnimationData);
  }

  //----------------------------------------------------------------------------
  /* GETTERS & SETTERS */
  public Actions Action
  {
    get { return action; }
    set { action = value; }
  }
  /// <summary>
  /// Lower values are suggested first.
  /// </summary>
  public int PriorityIndex
  {
    get { return priorityIndex; }
    set { priorityIndex = value; }
  }
  public bool UseIfSuggested
  {
    get { return useIfSuggested; }
    set { useIfSuggested = value; }
  }
  public bool UsableIndoors
  {
    get { return usableIndoors; }
    set { usableIndoors = value; }
  }
  public int DamagePerHit
  {
    get { return damagePerHit; }
    set { damagePerHit = value; }
  }
  public string FloaterID
  {
    get { return floaterID; }
    set { floaterID = value; }
  }
  public bool HasStamina
  {
    get { return hasStamina; }
    set { hasStamina = value; }
  }
  public ItemStaminaData StaminaData
  {
    // There is no setter; only the copy constructor and Optimize replace this object.
    get { return staminaData; }
  }
  /// <summary>
  /// Only equipment with stamina can regenerate it.
  /// </summary>
  public bool StaminaRegeneration
  {
    // Example: with hasStamina false and staminaData.Regeneration true, this returns false,
    // because equipment without stamina never regenerates.
    get { return hasStamina && staminaData != null && staminaData.Regeneration; }
  }
  public bool Upgradable
  {
    get { return upgradable; }
    set { upgradable = value; }
  }
  public string UpgradeID
  {
    get { return upgradeID; }
    set { upgradeID = value; }
  }
  public bool IsUpgrade
  {
    get { return isUpgrade; }
    set { isUpgrade = value; }
  }
  public string RequiredEquipmentID
  {
    get { return requiredEquipmentID; }
    set { requiredEquipmentID = value; }
  }
  public bool StaminaOnlyUpgrade
  {
    get { return staminaOnlyUpgrade; }
    set { staminaOnlyUpgrade = value; }
  }
  public ItemEquipmentAnimationData AnimationData
  {
    get { return animationData; }
  }
  public bool Equiped
  {
    get { return equiped; }
    set { equiped = value; }
  }
  public bool ShowHelperAd
  {
    get { return showHelperAd; }
    set { showHelperAd = value; }
  }
  /// <summary>
  /// The tile this equipment could act on next, set by GridData.UpdateActionLocation; zero means
  /// none.
  /// </summary>
  public Vector3 AvailableTarget
  {
    get { return availableTarget; }
    set { availableTarget = value; }
  }

  //----------------------------------------------------------------------------
  /* CONVENIENCE GETTERS */
  public bool IsSuggestable
  {
    // Example: a target of (2, 0, 3) makes the equipment suggestable; resetting AvailableTarget to
    // Vector3.zero stops suggesting it.
    get { return availableTarget != Vector3.zero; }
  }

  //============================================================================
  /* NUTS & BOLTS */
  public override void Optimize()
  {
    // Stamina data is only kept for equipment that uses stamina.
    if(!hasStamina)
      Optimize<ItemStaminaData>(ref staminaData);

    base.Optimize();
  }
}
//-------------------------------------------------------------------------------------------------
