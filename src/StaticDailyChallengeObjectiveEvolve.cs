/// <summary>
/// Evolve objective that matches plants by one ID or by PlantData category, and can also require
/// the plant to be full grown. A specific tree needs extra set-up: Activate takes and hides the
/// tree child of its last stage, and UpdateBadge later renders that object. Catalogue checks map
/// plant categories onto fixed catalogue tab paths.
/// </summary>
public class StaticDailyChallengeObjectiveEvolve : StaticDailyChallengeObjective {
    [UnityEngine.SerializeField] protected StaticDailyChallengeObjectiveEvolve.FilterTypes filterType;
    [UnityEngine.SerializeField] private PlantData.Categories category;
    [UnityEngine.SerializeField] private bool fullGrown;
    [UnityEngine.SerializeField] protected string id = string.Empty;

    public StaticDailyChallengeObjectiveEvolve() {
    }

    public override void Activate(bool fromData) {
        // This runs before base.Activate so requiredGameObject is set and hidden first; only
        // specific trees take this path.
        if (filterType == StaticDailyChallengeObjectiveEvolve.FilterTypes.Specific && Manager<GameManager>.Instance.PlantSystem.Resources.Objects[id].Component.Data.Category == PlantData.Categories.Tree) {
            requiredGameObject = Manager<GameManager>.Instance.PlantSystem.Resources.Objects[id].Component.LastStage.TreeData.TreeChildWithoutShadow;
            ((UnityEngine.Component)requiredGameObject).gameObject.SetActive(false);
        }
        base.Activate(fromData);
    }

    public override bool IsMatch(Entity entity) {
        // Entities without a Plant never match. When fullGrown is set, plants that are not full
        // grown are also rejected.
        if (entity.Plant == null || fullGrown && !entity.Plant.FullGrown) {
            return false;
        }
        switch (filterType) {
        case StaticDailyChallengeObjectiveEvolve.FilterTypes.Specific:
            return entity.Plant.Data.ID == id;
        case StaticDailyChallengeObjectiveEvolve.FilterTypes.Category:
            return entity.Plant.Data.Category == category;
        default:
            // Filter values other than Specific and Category fall back to the base rule.
            return base.IsMatch(entity);
        }
    }

    public override void UpdateBadge(DailyChallengeBadge dailyChallengeBadge) {
        switch (filterType) {
        case StaticDailyChallengeObjectiveEvolve.FilterTypes.Specific:
            // Trees render from the stored tree child. Other plants render from the last stage's
            // growth mesh and the resource's materials.
            if (Manager<GameManager>.Instance.PlantSystem.Resources.Objects[id].Component.Data.Category == PlantData.Categories.Tree) {
                dailyChallengeBadge.UpdateObject(Manager<GameManager>.Instance.PlantSystem.Resources.Objects[id].Component.LastStage.TransformData, requiredGameObject);
            } else {
                dailyChallengeBadge.UpdateObject(Manager<GameManager>.Instance.PlantSystem.Resources.Objects[id].Component.LastStage.TransformData, Manager<GameManager>.Instance.PlantSystem.Resources.Objects[id].Component.LastStage.GrowthMesh, Manager<GameManager>.Instance.PlantSystem.Resources.Objects[id].GetMaterials(null, false));
            }
            break;
        case StaticDailyChallengeObjectiveEvolve.FilterTypes.Category:
            // The Category badge key joins "Evolve" with the category name, e.g. "EvolveCrop" for
            // Crop.
            dailyChallengeBadge.UpdateObject(string.Format("Evolve{0}", category));
            break;
        }
    }

    public override bool CanBeViewed {
        get {
            // Specific is viewable if its resource item is in the catalogue, or, for a tree, if
            // the "Consumption,Fruit" tab exists. Category uses HasCategory.
            return filterType == StaticDailyChallengeObjectiveEvolve.FilterTypes.Specific ? HasCatalogueItem(Manager<GameManager>.Instance.PlantSystem.Resources.Objects[id].Component.ResourceItem) || Manager<GameManager>.Instance.PlantSystem.Resources.Objects[id].Component.Data.Category == PlantData.Categories.Tree && HasCatalogueTab("Consumption,Fruit") : HasCategory;
        }
    }

    /// <summary>
    /// Maps Crop, Flower and Tree to their catalogue tabs; any other category cannot be viewed.
    /// </summary>
    private bool HasCategory {
        get {
            switch (category) {
            case PlantData.Categories.Crop:
                return HasCatalogueTab("Flora,Seedbox");
            case PlantData.Categories.Flower:
                return HasCatalogueTab("Flora,FlowerBulb");
            case PlantData.Categories.Tree:
                return HasCatalogueTab("Consumption,Fruit");
            default:
                return false;
            }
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
