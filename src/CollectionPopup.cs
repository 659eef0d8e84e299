/*
 * Base popup for moving items from a collection grid into a selection grid, by stacks. Subclasses
 * set badgeCount before Initialize, so both badge pools get that many entries, then call
 * UpdateCollection with a predicate that marks items inactive. Pressing a badge moves one stack
 * straight away. Holding it keeps moving batches that grow over time, in a coroutine, until the
 * badge stops being selectable. Moves in either direction adjust stack counts on both badges and
 * refresh the inactive states afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CollectionPopup : Popup {

  [SerializeField]
  protected GameObject itemBadgePrefab;
  [SerializeField]
  protected GameObject itemSelectionBadgePrefab;

  protected UIGrid itemGrid;
  protected UIGrid itemSelectionGrid;

  protected List<ItemBadge> itemBadges = new List<ItemBadge>();
  protected List<ItemBadge> itemSelectionBadges = new List<ItemBadge>();

  protected ItemCollection collection;

  /// <summary>
  /// Must be set before Initialize runs, since it sizes both badge pools and the initialize loop.
  /// </summary>
  protected int badgeCount;
  /// <summary>
  /// Copied from movedStacks at each move, so overrides of the move methods can read the batch size
  /// that was just used.
  /// </summary>
  protected int stacksMoved = 1;
  private int movedStacks = 1;

  private Coroutine moveCoroutine;

  public CollectionPopup() {

  }

  public override void InitializeBase() {
    base.InitializeBase();

    cachedTransforms.Add("InformationPanel", cachedTransforms["PopupPanel"].FindChild("Content/InformationPanel"));
    cachedTransforms.Add("InformationPanelBadge", cachedTransforms["InformationPanel"].FindChild("Badge"));
    cachedTransforms.Add("ItemGrid", cachedTransforms["PopupPanel"].FindChild("Content/ItemGrid"));
    cachedTransforms.Add("ItemSelectionGrid", cachedTransforms["PopupPanel"].FindChild("Content/InformationPanel/ItemSelectionPanel/ItemSelectionGrid"));
    
    itemGrid = cachedTransforms["ItemGrid"].GetComponent<UIGrid>();
    itemSelectionGrid = cachedTransforms["ItemSelectionGrid"].GetComponent<UIGrid>();

    UpdateDragCamera();
  }

  protected override void Initialize() {
    base.Initialize();

    InitializeObjects<ItemBadge>(itemBadges, badgeCount, itemBadgePrefab, cachedTransforms["ItemGrid"]);
    InitializeObjects<ItemBadge>(itemSelectionBadges, badgeCount, itemSelectionBadgePrefab, cachedTransforms["ItemSelectionGrid"]);
    for (int i = 0; i < badgeCount; i++) {                
      itemBadges[i].Initialize(i, this);
      itemSelectionBadges[i].Initialize(i, this);
    }

    itemGrid.Reposition();
  }

  public override void Disable() {
    base.Disable();

    // Occupied badges in both grids are emptied whenever the popup is disabled.
    itemBadges.HandleAction(i => i.Occupied, (i) => i.Clear());
    itemSelectionBadges.HandleAction(i => i.Occupied, (i) => i.Clear());
  }

  protected void UpdateCollection(System.Predicate<Item> inactiveCondition, int startIndex = 0, bool clearSelection = false) {
    // The grid is rebuilt only when the shared collection changed or another popup drew it last.
    // Otherwise only the inactive states below are refreshed.
    if (collection.Changed || collection.LastUI != this) {
      // Clear
      itemBadges.ForEach(b => b.UpdateBadge(null, true, true, 1));

      // Clear Selection
      if (clearSelection) {
        itemSelectionBadges.HandleAction(i => i.Occupied, (i) => i.Clear());
      }

      // Update inventory
      for (int i = startIndex; i < badgeCount + startIndex; i++) {
        if (collection.Objects.Count > i) {
          UpdateCollectionBadge(collection.Objects[i], inactiveCondition);
        }
      }

      collection.Changed = false;
      collection.LastUI = this;
    }

    // Update inactive
    UpdateInactive();
  }

  protected virtual ItemBadge UpdateCollectionBadge(Item collectionObject, System.Predicate<Item> inactiveCondition) {
    // Objects fill the first free badge in order. With no free badge the object is not shown and
    // null is returned.
    ItemBadge itemBadge = itemBadges.Find(b => b.Free);

    if (itemBadge != null) {
      itemBadge.UpdateBadge(collectionObject, inactiveCondition(collectionObject));
    }

    return itemBadge;
  }

  protected virtual void UpdateInactive() {
    // A badge is greyed out when it is free or its stack count is neutral.
    itemBadges.HandleAction(b => b.UpdateInactive(b.Free || b.Stacks.IsNeutral()));
  }

  public virtual void StartHoldSelection(ItemBadge selectedBadge) {
    // Any running hold coroutine is stopped first, so only one is ever active.
    StopHoldSelection(selectedBadge);

    moveCoroutine = StartCoroutine(MoveHoldSelection(selectedBadge));
  }

  public virtual void StopHoldSelection(ItemBadge selectedBadge) {
    if (moveCoroutine != null) {
      StopCoroutine(moveCoroutine);
      moveCoroutine = null;
    }

    // Resets the batch size so the next hold starts again at one stack.
    movedStacks = 1;
  }

  private IEnumerator MoveHoldSelection(ItemBadge selectedBadge) {
    movedStacks = 1;

    float startTime = Time.realtimeSinceStartup;
    float frequency = .5f;

    UpdateSelection(selectedBadge);

    // The first move happens at once, and repeating starts only after half a second of holding.
    yield return new WaitForSeconds(.5f);

    // Repeats every 0.05 s while the badge stays selectable. Before each move the batch size goes
    // through Max with the badge's stack count. The batch grows by one every half second, for
    // example from 1 to 2 on the first repeat, since startTime was taken before the initial wait.
    while (selectedBadge.Selectable) {
      movedStacks = movedStacks.Max(selectedBadge.Stacks);

      UpdateSelection(selectedBadge);

      if (Time.realtimeSinceStartup - startTime >= frequency) {
        movedStacks++;
        startTime = Time.realtimeSinceStartup;
      }

      yield return new WaitForSeconds(.05f);
    }

    yield break;
  }

  public virtual void UpdateSelection(ItemBadge selectedBadge) {
    // Badges marked Selected are in the selection grid, so pressing one sends its stacks back to
    // the inventory.
    if (selectedBadge.Selected) {
      // Move to inventory
      MoveToInventory(selectedBadge);
    } else {
      // Move to selection
      MoveToSelection(selectedBadge);
    }

    itemSelectionGrid.Reposition();

    UpdateInactive();
  }

  protected virtual ItemBadge MoveToInventory(ItemBadge selectedBadge) {
    ItemBadge itemBadge = itemBadges.Find(b => b.Item == selectedBadge.Item);
    stacksMoved = movedStacks;

    if (itemBadge != null) {
      // A badge that was empty needs its whole information refreshed, not just its stack count.
      bool freeBadge = itemBadge.Stacks == 0;

      itemBadge.Stacks += stacksMoved;
      if (freeBadge) {
        itemBadge.UpdateInformation(true);
      } else {
        itemBadge.UpdateStacks();
      }
    }

    selectedBadge.Stacks -= stacksMoved;
    if (selectedBadge.Stacks == 0) {
      selectedBadge.UpdateBadge(null, false);
      // An emptied selection badge moves to the end of the list and the badges are renamed,
      // keeping occupied badges ahead of free ones.
      itemSelectionBadges.Reposition(selectedBadge, itemSelectionBadges.Count - 1);
      UpdateObjectNames<ItemBadge>(itemSelectionBadges);
    } else {
      selectedBadge.UpdateStacks();
    }

    return itemBadge;
  }

  protected virtual ItemBadge MoveToSelection(ItemBadge selectedBadge) {
    ItemBadge itemBadge = itemSelectionBadges.Find(b => b.Item == selectedBadge.Item);

    // If not the same item on a stackable and empty object is found, move item to new badge
    if (itemBadge == null || !itemBadge.Item.CurrentStage.InventoryData.IsStackable) {
      // Non-stackable items, and items not yet selected, take a fresh free badge. With none free
      // nothing moves and null is returned.
      itemBadge = itemSelectionBadges.Find(b => b.Free);

      if (itemBadge == null) {
        return null;
      }
    }

    stacksMoved = movedStacks;
    {
      bool freeBadge = itemBadge.Stacks == 0;
      itemBadge.Stacks += stacksMoved;
      if (freeBadge) {
        itemBadge.UpdateBadge(selectedBadge.Item, false, false, stacksMoved);
        itemBadge.Enable();
      } else {
        itemBadge.UpdateStacks();
      }
    }

    selectedBadge.Stacks -= stacksMoved;    
    if (selectedBadge.Stacks == 0) {
      // An emptied inventory badge stays in its grid slot, and only its information is refreshed.
      selectedBadge.UpdateInformation(false);
    } else {
      selectedBadge.UpdateStacks();
    }

    return itemBadge;
  }

  public ItemBadge FindItemBadge(string id) {
    // Empty badges are skipped before the item id is compared.
    return itemBadges.Find(b => b.Item != null && b.Item.ID == id);
  }
}
