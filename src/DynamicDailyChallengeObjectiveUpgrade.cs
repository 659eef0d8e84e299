/// <summary>
/// Daily challenge objective that targets one upgradable structure by its ID. IsAvailable and
/// IsValid both refill availableUpgrades from the structure system. When no save data is given,
/// CreateObjective picks a random ID from whichever of those two lists was built last. Activate
/// resolves that ID to the Structure cached for UpdateBadge. TargetId and HandleView search for the
/// structure again on every call. GetData writes the ID back into saveData so a restore can
/// validate it and reuse it.
/// </summary>
public class DynamicDailyChallengeObjectiveUpgrade : DynamicDailyChallengeObjective {
    private Structure structure;
    private System.Collections.Generic.List<Structure> availableUpgrades = new System.Collections.Generic.List<Structure>();
    private string id = string.Empty;

    public DynamicDailyChallengeObjectiveUpgrade() {
    }

    public override bool IsAvailable {
        get {
            // A new challenge may target only structures flagged IsUpgradableForQuest; the
            // objective is offered only if at least one exists.
            availableUpgrades = Manager<GameManager>.Instance.StructureSystem.Objects.FindAll(new System.Predicate<Structure>((Structure s) => {
                return s.IsUpgradableForQuest;
            } ));
            return ListExtensions.IsFilled<Structure>(availableUpgrades);
        }
    }

    public override bool IsValid(System.Collections.Hashtable saveData) {
        // A restore accepts a wider set, since structures with a GameEvent also count. The saved
        // "ID" must still name one of them, or the saved objective is rejected.
        availableUpgrades = Manager<GameManager>.Instance.StructureSystem.Objects.FindAll(new System.Predicate<Structure>((Structure s) => {
            return s.IsUpgradableForQuest || s.GameEvent != null;
        } ));
        return ListExtensions.IsFilled<Structure>(availableUpgrades) && availableUpgrades.Find(new System.Predicate<Structure>((Structure u) => {
            return u.ID == HashtableExtensions.Get(saveData, "ID");
        } )) != null;
    }

    protected override void CreateObjective(System.Collections.Hashtable saveData = null) {
        // The base receives null whatever saveData holds; the ID is taken from saveData here
        // instead.
        base.CreateObjective(null);
        // Filled save data keeps the stored ID. Otherwise the ID comes from a random entry of
        // availableUpgrades, so that list must already be filled.
        id = HashtableExtensions.IsFilled(saveData) ? HashtableExtensions.Get(saveData, "ID") : ListExtensions.RandomEntry<Structure>(availableUpgrades).ID;
    }

    public override void Activate(bool fromData) {
        base.Activate(fromData);
        structure = Manager<GameManager>.Instance.StructureSystem.Objects.Find(new System.Predicate<Structure>((Structure o) => {
            return o.ID == id;
        } ));
    }

    public override bool IsMatch(Entity entity) {
        return entity.ID == id;
    }

    public override void UpdateBadge(DailyChallengeBadge dailyChallengeBadge) {
        // The transform comes from the next stage, or from the current stage at the last stage.
        // The preview comes from the current stage, then the previous stage's preview, else null.
        dailyChallengeBadge.UpdateObject(structure.NextStage != null ? structure.NextStage.TransformData : structure.CurrentStage.TransformData, structure.CurrentStage.StructurePreview ?? (structure.PreviousStage != null ? structure.PreviousStage.StructurePreview : null));
    }

    public override string TargetId {
        get {
            Structure target = Manager<GameManager>.Instance.StructureSystem.Objects.Find(new System.Predicate<Structure>((Structure o) => {
                return o.ID == id;
            } ));
            // Returns an empty string when no structure has the ID. Otherwise it describes the
            // next stage, or the current stage when there is no next one.
            return target != null ? target.LocalizedShortDescription(target.NextStage != null ? target.NextStage : target.CurrentStage) : string.Empty;
        }
    }

    public override bool CanBeViewed {
        get {
            return true;
        }
    }

    public override void HandleView() {
        FocusOnTarget(Manager<GameManager>.Instance.StructureSystem.Objects.Find(new System.Predicate<Structure>((Structure o) => {
            return o.ID == id;
        } )).CachedTransform.position, World3D.Worlds.World);
    }

    public override System.Collections.Hashtable GetData() {
        // The ID is set before base.GetData so the returned table carries it.
        HashtableExtensions.Set(saveData, "ID", id);
        return base.GetData();
    }
}
