/// <summary>
/// Objective matched by the entity whose ID equals one chosen structure's ID. A fresh objective
/// draws a random structure from those unlockable for quest, as cached by IsAvailable; a saved
/// objective restores the ID.
/// </summary>
public class DynamicDailyChallengeObjectiveUnlock : DynamicDailyChallengeObjective
{
    /// <summary>
    /// Filled by IsAvailable and IsValid with different filters; CreateObjective picks from it when
    /// there is no save data.
    /// </summary>
    private System.Collections.Generic.List<Structure> availableUnlockables = new System.Collections.Generic.List<Structure>();

    private string id = string.Empty;

    public override bool IsAvailable
    {
        get
        {
            this.availableUnlockables = Manager<GameManager>.Instance.StructureSystem.Objects.FindAll((s) => s.IsUnlockableForQuest);

            return this.availableUnlockables.IsFilled();
        }
    }

    public override bool IsValid(System.Collections.Hashtable saveData)
    {
        // Accepts a wider set than IsAvailable, namely structures unlockable for quest or with a
        // GameEvent, and the saved ID must be among them.
        this.availableUnlockables = Manager<GameManager>.Instance.StructureSystem.Objects.FindAll((s) => s.IsUnlockableForQuest || s.GameEvent != null);

        return this.availableUnlockables.IsFilled() && this.availableUnlockables.Find((u) => u.ID == saveData.Get("ID")) != null;
    }

    protected override void CreateObjective(System.Collections.Hashtable saveData = null)
    {
        base.CreateObjective();

        this.id = saveData.IsFilled() ? saveData.Get("ID") : this.availableUnlockables.RandomEntry().ID;
    }

    public override bool IsMatch(Entity entity)
    {
        return entity.ID == this.id;
    }

    public override void UpdateBadge(DailyChallengeBadge dailyChallengeBadge)
    {
        dailyChallengeBadge.UpdateObject(Manager<GameManager>.Instance.ItemSystem.Resources.Objects["PUZZLE_PIECE"].Component);
    }

    public override string TargetId
    {
        get
        {
            // Describes the next stage, or the current stage when there is no next one; an unknown
            // ID gives an empty string.
            Structure structure = Manager<GameManager>.Instance.StructureSystem.Objects.Find((o) => o.ID == this.id);

            return structure != null ? structure.LocalizedShortDescription(structure.NextStage != null ? structure.NextStage : structure.CurrentStage) : string.Empty;
        }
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
        // Focuses on the structure's cached transform position in the main world.
        this.FocusOnTarget(Manager<GameManager>.Instance.StructureSystem.Objects.Find((o) => o.ID == this.id).CachedTransform.position, World3D.Worlds.World);
    }

    public override System.Collections.Hashtable GetData()
    {
        // The ID is the only saved value, and it is the key that IsValid and CreateObjective read
        // back.
        this.saveData.Set("ID", this.id);

        return base.GetData();
    }
}
