/*
 * Shows what upgrading a structure leads to, with the next stage's title and description, a
 * preview and the upgrade price, and then charges for and starts the upgrade. The Structure
 * property must be set before Enable, because UpdateInformation reads it right away. While the
 * popup is open, it borrows the current stage's preview object, moving it under the popup's
 * preview node and passing it to SetLayer. Close hides that object and hands it back to the
 * structure's parent.
 */
using UnityEngine;

/// <summary>
/// A popup for buld garden structures.
/// </summary>
public class BuildPopup : Popup
{
    #region Member Variables

    /// <summary>
    /// Set from outside through the write-only Structure property; it must be set before Enable,
    /// Build or Close run.
    /// </summary>
    private Structure structure;

    #endregion

    #region Properties

    /// <summary>
    /// The Structure used to preview the stage and it's cost.
    /// </summary>
    public Structure Structure { set { structure = value; } }

    #endregion

    public override void Enable()
    {
        // The panels are filled before base.Enable runs.
        UpdateInformation();
        base.Enable();
    }

    /// <summary>
    /// Setup all information for a structure upgrade.
    /// </summary>
    private void UpdateInformation()
    {
        // The texts describe NextStage, while the preview and price come from CurrentStage, so the
        // shown cost is the cost of moving from the current stage to the next.
        var title = structure.LocalizedShortDescription( structure.NextStage );

        ( cachedTransforms[ "PopupPanel" ].FindChild( "Content/Header" ).GetComponent<LocalizedObject>() ).UpdateLabel( string.Empty, title );
        ( cachedTransforms[ "PopupPanel" ].FindChild( "Content/Message" ).GetComponent<UILabel>() ).text = structure.LocalizedDescription( structure.NextStage );

        var parent = cachedTransforms[ "PopupPanel" ].FindChild( "Content/Preview/Object" );
        // Reparenting and then restoring the saved local transform gives the preview the same
        // placement inside the popup wherever it sat before.
        structure.CurrentStage.StructurePreview.parent = parent;
        structure.CurrentStage.StructurePreviewTransform.RestoreLocal( structure.CurrentStage.StructurePreview );
        structure.CurrentStage.StructurePreview.gameObject.SetActive( true );
        SetLayer( structure.CurrentStage.StructurePreview.gameObject );

        parent.parent.FindChild( "ShortDescription" ).GetComponent<UILabel>().text = title;

        var gemsPrice = cachedTransforms[ "PopupPanel" ].FindChild("Content/InformationPanel/Content/GemPrice");
        var pearlsPrice = cachedTransforms[ "PopupPanel" ].FindChild("Content/InformationPanel/Content/PearlPrice");

        // Only the price row matching the upgrade currency is shown. Any other currency hides both
        // rows and leaves their labels unchanged.
        gemsPrice.gameObject.SetActive( structure.CurrentStage.UpgradeCurrencyType == Currency.Types.Gems );
        pearlsPrice.gameObject.SetActive( structure.CurrentStage.UpgradeCurrencyType == Currency.Types.Pearls );

        switch ( structure.CurrentStage.UpgradeCurrencyType )
        {
            case Currency.Types.Gems:
                gemsPrice.FindChild("Price").GetComponent<UILabel>().text = structure.CurrentStage.UpgradeCost.ToString();
                gemsPrice.GetComponent<CenterContent>().Center();
                break;
            case Currency.Types.Pearls:
                pearlsPrice.FindChild("Price").GetComponent<UILabel>().text = structure.CurrentStage.UpgradeCost.ToString();
                pearlsPrice.GetComponent<CenterContent>().Center();
                break;
        }
    }

    /// <summary>
    /// Attempt to buy and build a structure.
    /// </summary>
    public void Build()
    {
        // The upgrade starts, the popup closes and the game saves only if the transaction for the
        // current stage's cost succeeds; Close also returns the borrowed preview.
        if ( Manager<DataManager>.Instance.PlayerData.Currency.HandleTransaction( structure.CurrentStage.UpgradeCurrencyType , structure.CurrentStage.UpgradeCost , false ) )
        {
            structure.StartUpgrading();
            Close();
            // Save the game when user builds
            HandleData.SaveGame();
        }
    }

    public override void Close()
    {
        // The preview goes back under the structure's parent before base.Close, so it no longer
        // hangs under the popup.
        structure.CurrentStage.StructurePreview.gameObject.SetActive( false );
        structure.CurrentStage.StructurePreview.parent = structure.CachedTransform.parent;
        base.Close();

    }
}
