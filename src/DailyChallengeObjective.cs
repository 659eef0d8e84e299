/*
 * Tracks one daily challenge objective as a count toward a required amount and keeps it in a
 * Hashtable for saving. Progress events enter through UpdateProgress, which goes to Add or Remove
 * and then Set. Set updates completion, the change-tracking fields and the shared FeedbackState on
 * DailyChallengeManager. SetData loads the saved fields and then calls Activate(true), and GetData
 * writes them back into the same saveData table. Subclasses override IsMatch, CanBeViewed and
 * HandleView, and the catalogue and focus helpers let HandleView show the target to the player.
 */
using System.Collections;
using UnityEngine;

public class DailyChallengeObjective : RENVEVIAScriptableObject {
    [SerializeField, HideInInspector] private ObjectiveTypes objectiveType;
    /// <summary>
    /// Required count for completion. RequiredAmount returns it by default, and Set compares
    /// currentAmount against it.
    /// </summary>
    [HideInInspector, SerializeField] protected int amount = 1;
    protected Hashtable saveData = new Hashtable();
    private int currentAmount;
    private bool isActive;
    protected bool isCompleted;
    protected bool isChanged;
    private int amountBeforeChange;
    protected Transform requiredGameObject;

    private CatalogueCategory targetCategory;
    private Item targetItem;

    public ObjectiveTypes ObjectiveType { get { return objectiveType; } set { objectiveType = value; } }
    public bool IsCompleted { get { return isCompleted; } }
    public bool IsChanged { get { return isChanged; } set { isChanged = value; } }
    public int AmountBeforeChange { get { return amountBeforeChange; } }
    public virtual bool CanBeViewed { get { return false; } }
    public virtual bool IsAvailable { get { return true; } }

    public virtual bool IsValid(Hashtable saveData) { return true; }

    public virtual int CurrentAmount { get { return currentAmount; } }
    /// <summary>
    /// Shows RequiredAmount once completed, so a completed objective of 5 reads 5/5.
    /// </summary>
    public int FormattedAmount { get { return isCompleted ? RequiredAmount : CurrentAmount; } }
    public virtual int RequiredAmount { get { return amount; } }
    /// <summary>
    /// A fraction, not multiplied by 100: 3 of 5 gives 0.6, and a completed objective gives 1.
    /// </summary>
    public float RatioPercentage { get { return ((float)FormattedAmount / RequiredAmount); } }
    /// <summary>
    /// Empty when RequiredAmount is zero or less; otherwise, for example, "3/5".
    /// </summary>
    public string RatioFormatted { get { return RequiredAmount > 0 ? string.Format("{0}/{1}", FormattedAmount, RequiredAmount) : string.Empty; } }

    public virtual string TargetId { get { return string.Empty; } }
    public virtual string TargetPlural { get { return string.Empty; } }

    public enum UpdateTypes {Add, Remove}
    public enum ObjectiveTypes {BankingProfit, ChitChat, Introduce, Invite, LevelUp, Quests, Share, StockMarketProfit, XP, Bury, Catch, Collect, Cut, Decorate, Destroy, Donate, Evolve, Farm, Harvest, Plough, Purchase, Unlock, Upgrade}

    public virtual void Activate(bool fromData = false) { isActive = true; }
    public virtual void Deactivate() {
        isActive = false;
        isCompleted = false;
        isChanged = false;
        currentAmount = 0;
    }

    public void UpdateProgress(UpdateTypes updateType, int amount = 1, Entity entity = null) {
        // Progress is frozen once complete, so a Remove cannot undo a completion.
        if(isCompleted)
            return;

        switch(updateType) {
            case (UpdateTypes.Add):
                Add(amount, entity);
                break;
            case (UpdateTypes.Remove):
                Remove(amount, entity);
                break;
        }
    }
    /// <summary>
    /// A null entity counts for any objective. Otherwise the subclass IsMatch decides, and the base
    /// IsMatch rejects every entity.
    /// </summary>
    protected void Add(int amount = 1, Entity entity = null) { if(entity == null || IsMatch(entity)) Set(currentAmount + amount); }
    protected void Remove(int amount = 1, Entity entity = null) { if(entity == null || IsMatch(entity)) Set(currentAmount - amount); }
    /// <summary>
    /// Stores the new count and recomputes isCompleted against amount. The first non-neutral change
    /// records the prior value in amountBeforeChange and sets isChanged. A later change clears
    /// isChanged only when the value it starts from equals amountBeforeChange. Example: 3 to 4 sets
    /// the flag with amountBeforeChange 3, and a following 4 to 5 keeps it set.
    /// </summary>
    public virtual void Set(int count) {
        int lastAmount = currentAmount;
        currentAmount = count.Min(0);
        isCompleted = currentAmount >= amount;
        int changedAmount = (currentAmount - lastAmount);

        if(!changedAmount.IsNeutral()) {
            if(!isChanged) {
                amountBeforeChange = lastAmount;
                isChanged = true;
            }
            else if(lastAmount == amountBeforeChange) {
                isChanged = false;
            }

            // Feedback only escalates here; once Complete is set, further changes do not
            // lower it.
            if(Manager<DailyChallengeManager>.Instance.FeedbackState < DailyChallengeManager.FeedbackStates.Complete)
                Manager<DailyChallengeManager>.Instance.FeedbackState = isCompleted ? DailyChallengeManager.FeedbackStates.Complete : DailyChallengeManager.FeedbackStates.Updated;
        }
    }

    public virtual void UpdateBadge(DailyChallengeBadge dailyChallengeBadge) { dailyChallengeBadge.UpdateObject(objectiveType.ToString()); }

    public virtual void HandleView() { }

    protected bool HasCatalogueItem(Item item) {
        if(item == null)
            return false;

        // Kept for FocusInCatalogue, so CanBeViewed must be read before HandleView.
        targetItem = item;
        return targetItem.Data.IsPurchasable(true, false, false, false);
    }
    protected bool HasCatalogueTab(string categoryPath) {
        if(string.IsNullOrEmpty(categoryPath))
            return false;

        // Paths containing "Outfit" are looked up among the inventory's outfit categories, and all
        // others among its catalogue categories.
        if(categoryPath.Contains("Outfit"))
            targetCategory = Manager<MenuManager>.Instance.InventoryPopup.GetOutfitCategory(new ItemCategoryData(categoryPath));
        else
            targetCategory = Manager<MenuManager>.Instance.InventoryPopup.GetCatalogueCategory(new ItemCategoryData(categoryPath));
        
        if(targetCategory.IsNullOrEmpty())
            return false;

        // The first item of the tab becomes the target of FocusInCatalogue.
        targetItem = targetCategory.Items.First();
        return targetCategory != null && targetCategory.Items.IsFilled();
    }

    protected void FocusInCatalogue() { targetItem.FocusInCatalogue(true); }
    protected void FocusOnNPC(NPC.NPCType npcType) {
        NPC npc = Manager<GameManager>.Instance.GetNPC(npcType);
        // Stays in the NPC's world when the player is already there; otherwise the focus is in the
        // main World.
        World3D.Worlds targetWorld = npc.World3D.World == Manager<GameManager>.Instance.Player.World3D.World ? npc.World3D.World : World3D.Worlds.World;
        // When the NPC is in neither the player's world nor the main World, the focus goes to the
        // first structure whose TargetWorld is the NPC's world.
        Vector3 position = npc.World3D.World == Manager<GameManager>.Instance.Player.World3D.World || npc.World3D.World == World3D.Worlds.World ? npc.CachedTransform.position : Manager<GameManager>.Instance.StructureSystem.Objects.Find(delegate(Structure s) { return s.Data.TargetWorld == npc.World3D.World; }).CachedTransform.position;

        FocusOnTarget(position, targetWorld);
    }

    protected void FocusOnTarget(Vector3 focusedPosition, World3D.Worlds targetWorld = World3D.Worlds.World) {
        // The open popup is closed before the world map moves, and TargetFocused records that a
        // challenge target was shown.
        Manager<MenuManager>.Instance.Popups.Current.Close();
        Manager<MenuManager>.Instance.WorldMapMenu.UpdateFocus(focusedPosition, targetWorld);
        Manager<DailyChallengeManager>.Instance.TargetFocused = true;
    }

    public virtual bool IsMatch(Entity entity) { return false; }

    protected bool IsEquipmentUsable(ItemEquipmentData.Actions action) {
        // Usable when an owned equipment item has the action, or when the catalogue tab can still
        // sell equipment for it.
        return Manager<GameManager>.Instance.ItemSystem.Equipment.Objects.Find(delegate(Item i) { return i.CurrentStage.EquipmentData.Action == action; }) || ((CatalogueTab)Manager<MenuManager>.Instance.InventoryPopup.Tabs[InventoryPopup.TabPaths.CatalogueTab]).IsEquipmentPurchasable(action);
    }

    public void SetData(Hashtable saveData) {
        this.saveData = saveData;
        SetData();
    }
    protected virtual void SetData() {
        // Missing keys fall back to false and 0, and a completed objective is restored at its full
        // amount.
        isCompleted = HandleData.StringToBool(false, saveData.Get("IsCompleted"));
        currentAmount = isCompleted ? amount : HandleData.StringToInt(0, saveData.Get("CurrentAmount"));

        Activate(true);
    }
    public virtual Hashtable GetData() {
        // Only a true completion flag and a positive, unfinished count are written.
        saveData.SetIf("IsCompleted", isCompleted, isCompleted);
        saveData.SetIf("CurrentAmount", currentAmount, currentAmount.IsPositive() && !isCompleted);
        return saveData;
    }
}
