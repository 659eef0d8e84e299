/// <summary>
/// Shows the player's speed-up count and asks Facebook friends for more. UpdateCredits must be
/// called after InitializeBase, which finds the count label.
/// </summary>
public class SpeedUpsButton : UIObject
{
    private UILabel speedUps;

    public override void InitializeBase()
    {
        base.InitializeBase();
        speedUps = CachedTransform.FindChild("Content/Count").GetComponent<UILabel>();
    }

    public void UpdateCredits()
    {
        speedUps.text = Manager<DataManager>.Instance.PlayerData.Currency.SpeedUps.Amount.ToString();
    }

    public void GetSpeedUps()
    {
        Manager<FacebookManager>.Instance.AskForSpeedUps();
    }
}
