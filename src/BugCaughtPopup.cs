/// <summary>
/// A popup that shows a bug.
/// </summary>
public class BugCaughtPopup : CollectableCaughtPopup
{
    public override void InitializeBase()
    {
        // The type is set before base initialization so the base sees Bug.
        collectableType = ItemCollectableData.CollectableTypes.Bug;

        base.InitializeBase();
    }

    /// <summary>
    /// Updates the panel's labels and preview.
    /// </summary>
    public override void UpdatePanel(Item item, bool isCaught, bool retrieveScores = false)
    {
        // Ids take the form "Bug_" followed by the item ID. The length comes from the live catch
        // when caught, and otherwise from the local leaderboard record.
        scoreId = leaderboardId = string.Format( "{0}_{1}" , collectableType , item.ID );
        length = isCaught ? Manager<GameManager>.Instance.InsectSystem.CaughtInsect.Length : Manager<LeaderboardManager>.Instance.GetLocalRecord( scoreId );

        base.UpdatePanel(item, isCaught, retrieveScores);
    }
}
