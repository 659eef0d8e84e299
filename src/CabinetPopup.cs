using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// A popup to store items.
/// </summary>
public class CabinetPopup : CollectionPopup
{
    #region Fields

	#region LocalizedObject

	private LocalizedObject titleLocalizedObject;
	private LocalizedObject switchLocalizedObject;
	private LocalizedObject transferLocalizedObject;
	private LocalizedObject descriptionLocalizedObject;

	#endregion

    /// <summary>
    /// Cabinet pages hold 15 items, the same as badgeCount.
    /// </summary>
    private bool inventoryMode = true;
    private int cabinetPage;
    private int cabinetPageCount = 1;

    #endregion

	#region Properties

    private ItemCollection OriginCollection { get { return inventoryMode ? Manager<GameManager>.Instance.ItemSystem.Inventory : Manager<GameManager>.Instance.ItemSystem.Cabinet; } }
    private ItemCollection TargetCollection { get { return inventoryMode ? Manager<GameManager>.Instance.ItemSystem.Cabinet : Manager<GameManager>.Instance.ItemSystem.Inventory; } }

	#endregion

	#region Methods

    /// <summary>
    /// Load LocalizedObjects.
    /// </summary>
    public override void InitializeBase()
    {
        base.InitializeBase();

        cachedTransforms.Add( "Inventory" , cachedTransforms[ "PopupPanel" ].FindChild( "Content/Inventory" ) );
        cachedTransforms.Add( "Cabinet" , cachedTransforms[ "PopupPanel" ].FindChild( "Content/Cabinet" ) );
        cachedTransforms.Add( "NextDisabled" , cachedTransforms[ "PopupPanel" ].FindChild( "Content/NextButton/BackgroundDisabled" ) );
        cachedTransforms.Add( "PreviousDisabled" , cachedTransforms[ "PopupPanel" ].FindChild( "Content/PreviousButton/BackgroundDisabled" ) );

        titleLocalizedObject = cachedTransforms["TitleBar"].GetComponent<LocalizedObject>();
        switchLocalizedObject = cachedTransforms[ "PopupPanel" ].FindChild( "Content/SwitchButton/Title" ).GetComponent<LocalizedObject>();
        transferLocalizedObject = cachedTransforms[ "PopupPanel" ].FindChild("Content/InformationPanel/TransferButton/Title").GetComponent<LocalizedObject>();
        descriptionLocalizedObject = cachedTransforms[ "PopupPanel" ].FindChild( "Content/Title" ).GetComponent<LocalizedObject>();
    }

	/// <summary>
	/// Loads ItemBadges and populate them with items.
	/// </summary>
	protected override void Initialize()
    {
        badgeCount = 15;
        base.Initialize();
    }

    public override void Enable()
    {
        base.Enable();
        UpdateMode();
    }

    public override void Disable()
    {
        base.Disable();

        // These resets make the popup reopen in inventory mode on the first page.
        inventoryMode = true;
        cabinetPageCount = 1;
        cabinetPage = 0;
    }

    /// <summary>
    /// Updates the inventory/cabinet.
    /// </summary>
    public void UpdateCollection( ItemCollection collection , bool clearSelection = true )
    {
        if ( this.collection != null )
        {
            collection.Changed = true;
        }

        this.collection = collection;

        // The inventory always starts at index 0. A cabinet page starts at page times 15, so page
        // 2 starts at 30.
        int startIndex = inventoryMode ? 0 : cabinetPage * 15;
        // Locked items are shown as inactive.
        UpdateCollection( (i) => ( i.CurrentStage.IsLocked() ) , startIndex , clearSelection );

        // Paging is always disabled in inventory mode.
        cachedTransforms[ "NextDisabled" ].gameObject.SetActive( inventoryMode || !HasNextPage );
        cachedTransforms[ "PreviousDisabled" ].gameObject.SetActive( inventoryMode || !HasPreviousPage );
    }

    protected override ItemBadge UpdateCollectionBadge( Item collectionObject , System.Predicate<Item> inactiveCondition )
    {
        var freeBadge = base.UpdateCollectionBadge( collectionObject , inactiveCondition );

        // If the badge has been found and there is a valid item in the badge, remove the stack of the same item in the selection, since it will be processed.
        if ( freeBadge != null )
        {
            ItemBadge activeBadge = itemSelectionBadges.Find( ( b ) => ( b.Item == freeBadge.Item ) );

            if ( activeBadge != null )
            {
                // Stacks already selected are taken off the displayed badge. For example, a badge
                // of 5 with 2 selected gives dif 3 and stops at 3. Reaching 0 triggers a full
                // refresh of the badge.
                int dif = freeBadge.Stacks - activeBadge.Stacks;
                while ( freeBadge.Stacks > dif)
                {
                    freeBadge.Stacks--;

                    if ( freeBadge.Stacks == 0 )
                    {
                        freeBadge.UpdateInformation(false);
                    }
                    else
                    {
                        freeBadge.UpdateStacks();
                    }
                }
            }
        }

        return freeBadge;
    }

    /// <summary>
    /// Updates which objects in the badge can be transfered.
    /// </summary>
    protected override void UpdateInactive()
    {
        // Selected stacks are totalled per item id so the target limit counts duplicates spread
        // across badges.
        var items = new Dictionary<string , int>();

        itemSelectionBadges.FindAll( b => b.Occupied ).ForEach( b =>
        {
            if ( items.ContainsKey( b.Item.ID ) )
            {
                items[ b.Item.ID ] += b.Stacks;
            }
            else
            {
                items.Add( b.Item.ID , b.Stacks );
            }
        } );

        // A badge goes inactive when it is empty, when its effective stacks are neutral, or when
        // the target has reached its limit for that item.
        itemBadges.HandleAction( b => b.UpdateInactive( b.Free || b.EffectiveStacks.IsNeutral() || TargetCollection.ReachedMax( items , b.Item.ID ) ) );
    }

    /// <summary>
    /// Switches between inventory mode and cabinet mode.
    /// </summary>
    public void Switch()
    {
        inventoryMode = !inventoryMode;
        UpdateMode();
    }

	/// <summary>
	/// Switches mode configuration for UI.
	/// </summary>
	public void UpdateMode()
    {
        cachedTransforms[ "Inventory" ].gameObject.SetActive( inventoryMode );
        cachedTransforms[ "Cabinet" ].gameObject.SetActive( !inventoryMode );

        var origin = inventoryMode ? "INVENTORY" : "STORAGE";
        var target = inventoryMode ? "STORAGE" : "INVENTORY";

        titleLocalizedObject.UpdateLabel( string.Empty , titleLocalizedObject.GetString( origin ).ToUpper() );
        switchLocalizedObject.UpdateLabel( string.Empty , titleLocalizedObject.GetString( target ).ToUpper() );
        transferLocalizedObject.UpdateLabel( string.Empty , titleLocalizedObject.GetString( target ).ToUpper() );
        descriptionLocalizedObject.UpdateLabel( string.Empty , titleLocalizedObject.GetString( origin ).ToLower(), titleLocalizedObject.GetString( target ).ToLower() );

        if ( !inventoryMode )
        {
            // For example, 31 items give 3 pages. An empty cabinet gives 0 pages.
            cabinetPageCount = Mathf.CeilToInt( (float)( Manager<GameManager>.Instance.ItemSystem.Cabinet.Objects.Count ) / 15 );
            if ( cabinetPage >= cabinetPageCount )
            {
                // This pulls a page past the end back to the last page.
                cabinetPage = (cabinetPageCount - 1).Min(0);
            }
        }

        // Trigger the collection change event.
        UpdateCollection( inventoryMode ? Manager<GameManager>.Instance.ItemSystem.Inventory : Manager<GameManager>.Instance.ItemSystem.Cabinet );
    }

    /// <summary>
    /// Attempt to transfer the items.
    /// </summary>
    public void Transfer()
    {
        // If there are no objects ready to be transfered, exit.
        if( itemSelectionBadges.Find( b => b.Occupied ) == null )
        {
            return;
        }

        // Both collections are marked changed before any items move.
        OriginCollection.Changed = true;
        TargetCollection.Changed = true;

        // Iterate through all the items in the collection.
        foreach ( ItemBadge badge in itemSelectionBadges.FindAll( b => b.Occupied ) )
        {
            if ( !TargetCollection.ReachedMax( badge.Item.ID , badge.Stacks ) )
            {
                // Iterate through all the objects already in the target collection.
                List<Item> items = TargetCollection.StackObjects( badge.Item.ID , false );

                foreach ( Item item in items )
                {
                    // With a stack limit, the existing stack is only filled to its remaining room.
                    // Otherwise the whole badge goes into the first match.
                    var stacks = item.CurrentStage.InventoryData.StackLimit ? ( badge.Stacks <= TargetCollection.StacksLeft( item ) ? badge.Stacks : TargetCollection.StacksLeft( item ) ) : badge.Stacks;

                    // Transfer the object, but don't delete it since there are more in the stack.
                    var result = Manager<GameManager>.Instance.ItemSystem.TransferObject( OriginCollection , TargetCollection , badge.Item , stacks , inventoryMode , false );

                    // When the badge reaches 0, the origin item is removed only if the last
                    // transfer succeeded.
                    badge.Stacks -= stacks;

                    if ( badge.Stacks == 0 )
                    {
                        // If the item has been transfered, delete the item.
                        if ( result )
                        {
                            badge.Item.RemoveObject();
                            OriginCollection.Remove( badge.Item );
                        }

                        // Terminate the loop since all the items have been transfered.
                        break;
                    }
                }

                // If there are still items remaining in the stack, create a new Inventory object.
                if ( badge != null && badge.Stacks > 0 )
                {
                    // Whatever does not fit into existing stacks is moved as a new object.
                    Manager<GameManager>.Instance.ItemSystem.TransferObject( OriginCollection , TargetCollection , badge.Item , badge.Stacks , inventoryMode );
                }
            }

            // Clear the information from the badge before setting it inactive.
            badge.Clear();
        }

        // Save Game when itens are transfered
        HandleData.SaveGame();
    }

    /// <summary>
    /// For example, with 3 pages there is no next page from page 2.
    /// </summary>
    private bool HasNextPage { get { return !inventoryMode && cabinetPageCount > 1 && (cabinetPage + 1) < cabinetPageCount; } }

    public void Next()
    {
        if ( HasNextPage )
        {
            cabinetPage++;
			// Passing false keeps the current selection while paging.
			UpdateCollection( collection , false );
		}
    }

    private bool HasPreviousPage { get { return !inventoryMode && cabinetPageCount > 1 && !( cabinetPage - 1 < 0 ); } }

    public void Previous()
    {
        if ( HasPreviousPage )
        {
            cabinetPage--;
            UpdateCollection( collection , false );
        }
    }
	#endregion
}
