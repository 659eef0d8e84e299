/// <summary>
/// A popup that shows a fish.
/// </summary>
public class FishCaughtPopup : CollectableCaughtPopup
{
    public override void InitializeBase()
    {
        // The type is set before base initialization so the base sees Fish.
        collectableType = ItemCollectableData.CollectableTypes.Fish;

        base.InitializeBase();
    }

    /// <summary>
    /// Updates the panel's labels and preview. A fish just caught shows the length of the fish on
    /// the line; otherwise the local record is shown.
    /// </summary>
    public override void UpdatePanel(Item item, bool isNewRecord, bool retrieveScores = false)
    {
        // Ids take the form "Fish_" followed by the item ID.
        scoreId = leaderboardId = string.Format("{0}_{1}", collectableType, item.ID);
        length = isNewRecord && Manager<GameManager>.Instance.FishSystem.FishBiting != null ? Manager<GameManager>.Instance.FishSystem.FishBiting.FishLength : Manager<LeaderboardManager>.Instance.GetLocalRecord(scoreId);

        base.UpdatePanel(item, isNewRecord, retrieveScores);
    }
}
