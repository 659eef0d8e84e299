/// <summary>
/// Objective offered only while ploughing equipment is usable. Its badge shows the RAKE item, and
/// viewing it focuses a fixed position in World3D.Worlds.World.
/// </summary>
public class DynamicDailyChallengeObjectivePlough : DynamicDailyChallengeObjective
{
    public override bool IsAvailable
    {
        get
        {
            return this.IsEquipmentUsable(ItemEquipmentData.Actions.Ploughing);
        }
    }

    public override void UpdateBadge(DailyChallengeBadge dailyChallengeBadge)
    {
        dailyChallengeBadge.UpdateObject(Manager<GameManager>.Instance.ItemSystem.Resources.Objects["RAKE"].Component);
    }

    public override bool CanBeViewed
    {
        get
        {
            return true;
        }
    }

    public override void HandleView()
    {
        this.FocusOnTarget(new UnityEngine.Vector3(64f, 0f, 23f), World3D.Worlds.World);
    }
}
