/// <summary>
/// Harvest objective that matches plants by ID or, for Category, any crop plant. The badge renders
/// a specific plant's last stage or uses a fixed crop key. Viewing opens the catalogue.
/// </summary>
public class StaticDailyChallengeObjectiveHarvest : StaticDailyChallengeObjective {
    [UnityEngine.SerializeField] protected StaticDailyChallengeObjectiveHarvest.FilterTypes filterType;
    [UnityEngine.SerializeField] protected string id = string.Empty;

    public StaticDailyChallengeObjectiveHarvest() {
    }

    public override bool IsMatch(Entity entity) {
        // Entities without a Plant never match.
        if (entity.Plant == null) {
            return false;
        }
        switch (filterType) {
        case StaticDailyChallengeObjectiveHarvest.FilterTypes.Specific:
            return entity.Plant.Data.ID == id;
        case StaticDailyChallengeObjectiveHarvest.FilterTypes.Category:
            return entity.Plant.Data.Category == PlantData.Categories.Crop;
        default:
            // Filter values other than Specific and Category fall back to the base rule.
            return base.IsMatch(entity);
        }
    }

    public override void UpdateBadge(DailyChallengeBadge dailyChallengeBadge) {
        switch (filterType) {
        case StaticDailyChallengeObjectiveHarvest.FilterTypes.Specific:
            // The Specific badge uses the plant's last-stage transform, its growth mesh and the
            // resource's materials.
            dailyChallengeBadge.UpdateObject(Manager<GameManager>.Instance.PlantSystem.Resources.Objects[id].Component.LastStage.TransformData, Manager<GameManager>.Instance.PlantSystem.Resources.Objects[id].Component.LastStage.GrowthMesh, Manager<GameManager>.Instance.PlantSystem.Resources.Objects[id].GetMaterials(null, false));
            break;
        case StaticDailyChallengeObjectiveHarvest.FilterTypes.Category:
            // The Category badge uses the fixed "HarvestCrop" key.
            dailyChallengeBadge.UpdateObject("HarvestCrop");
            break;
        }
    }

    public override bool CanBeViewed {
        get {
            // Specific needs the plant's resource item in the catalogue; Category needs the
            // "Flora,Seedbox" tab.
            return filterType == StaticDailyChallengeObjectiveHarvest.FilterTypes.Specific ? HasCatalogueItem(Manager<GameManager>.Instance.PlantSystem.Resources.Objects[id].Component.ResourceItem) : HasCatalogueTab("Flora,Seedbox");
        }
    }

    public override void HandleView() {
        FocusInCatalogue();
    }

    public enum FilterTypes : int {
        Specific = 0,
        Category = 1,
    }
}
