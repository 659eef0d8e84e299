/// <summary>
/// Daily challenge objective matched by plant entities, either one specific purchasable crop or any
/// crop. It is offered only while ploughing equipment is usable. It picks a filter type at random
/// and caches the crop candidates for CreateObjective to draw from when there is no save data.
/// Category is always available, so the pick cannot fail once equipment is usable. Text, badge and
/// catalogue members branch on the filter type, and GetData saves the type plus the ID for
/// Specific.
/// </summary>
public class DynamicDailyChallengeObjectiveHarvest : DynamicDailyChallengeObjective
{
    /// <summary>
    /// Chosen by HasAvailableFilterType or restored from the FilterType save key; every later
    /// branch reads it.
    /// </summary>
    protected DynamicDailyChallengeObjectiveHarvest.FilterTypes filterType;

    /// <summary>
    /// Amount range and round factor used when the filter type is Category.
    /// </summary>
    [UnityEngine.HideInInspector]
    [UnityEngine.SerializeField]
    protected int[] categoryAmountRange = { 1, 1 };

    [UnityEngine.SerializeField]
    [UnityEngine.HideInInspector]
    protected int categoryRoundFactor = 1;

    /// <summary>
    /// Plant ID for the Specific filter; used as the key into the plant resources dictionary.
    /// </summary>
    protected string id = string.Empty;

    /// <summary>
    /// Crop candidates cached by IsFilterTypeAvailable or IsValid; CreateObjective picks a random
    /// one when there is no save data.
    /// </summary>
    private System.Collections.Generic.List<Plant> availablePlants;

    /// <summary>
    /// Any purchasable plant qualifies here; the crop restriction comes from searching only the
    /// Crop category list.
    /// </summary>
    private System.Predicate<Plant> match = (p) => p.IsPurchasable;

    public override int Amount
    {
        get
        {
            // Specific uses the base's specific range and round factor; Category uses the pair
            // declared here.
            return this.filterType == DynamicDailyChallengeObjectiveHarvest.FilterTypes.Specific ? this.GetAmount(this.specificAmountRange, this.specificRoundFactor) : this.GetAmount(this.categoryAmountRange, this.categoryRoundFactor);
        }
    }

    public override bool IsAvailable
    {
        get
        {
            // Ploughing must be usable first; because of the && short-circuit, no filter type is
            // drawn otherwise.
            return this.IsEquipmentUsable(ItemEquipmentData.Actions.Ploughing) && this.HasAvailableFilterType;
        }
    }

    /// <summary>
    /// Specific is valid only if the saved ID is still a purchasable crop; Category has no saved
    /// target and is always valid.
    /// </summary>
    public override bool IsValid(System.Collections.Hashtable saveData)
    {
        DynamicDailyChallengeObjectiveHarvest.FilterTypes filterType = (DynamicDailyChallengeObjectiveHarvest.FilterTypes)HandleData.StringToInt(0, saveData.Get("FilterType"));

        switch (filterType)
        {
            case DynamicDailyChallengeObjectiveHarvest.FilterTypes.Specific:
                this.availablePlants = Manager<GameManager>.Instance.PlantSystem.Categories[PlantData.Categories.Crop].FindAll(this.match);
                return this.availablePlants.IsFilled() && this.availablePlants.Find((p) => p.ID == saveData.Get("ID")) != null;
            case DynamicDailyChallengeObjectiveHarvest.FilterTypes.Category:
                return true;
        }

        return false;
    }

    public enum FilterTypes
    {
        Specific,
        Category
    }

    private bool HasAvailableFilterType
    {
        get
        {
            // Tries the types in random order without repeats. Since Category always passes, this
            // always returns true, at worst after Specific fails and is removed.
            System.Collections.Generic.List<DynamicDailyChallengeObjectiveHarvest.FilterTypes> shuffledFilterTypes = new System.Collections.Generic.List<DynamicDailyChallengeObjectiveHarvest.FilterTypes>(System.Enum.GetValues(typeof(DynamicDailyChallengeObjectiveHarvest.FilterTypes)) as DynamicDailyChallengeObjectiveHarvest.FilterTypes[]);

            while (shuffledFilterTypes.IsFilled())
            {
                this.filterType = shuffledFilterTypes.RandomEntry();

                if (this.IsFilterTypeAvailable)
                {
                    return true;
                }

                // Not available
                shuffledFilterTypes.Remove(this.filterType);
            }

            return false;
        }
    }

    /// <summary>
    /// Specific passes only if the Crop category holds at least one purchasable plant, and it
    /// stores that list.
    /// </summary>
    private bool IsFilterTypeAvailable
    {
        get
        {
            switch (this.filterType)
            {
                case DynamicDailyChallengeObjectiveHarvest.FilterTypes.Category:
                    return true;
                case DynamicDailyChallengeObjectiveHarvest.FilterTypes.Specific:
                    return (this.availablePlants = Manager<GameManager>.Instance.PlantSystem.Categories[PlantData.Categories.Crop].FindAll(this.match)).IsFilled();
            }

            return false;
        }
    }

    /// <summary>
    /// Only Specific has a target: it is restored from the ID key, or drawn at random from the
    /// cached crops.
    /// </summary>
    protected override void CreateObjective(System.Collections.Hashtable saveData = null)
    {
        base.CreateObjective();

        if (saveData.IsFilled())
        {
            this.filterType = (DynamicDailyChallengeObjectiveHarvest.FilterTypes)HandleData.StringToInt(0, saveData.Get("FilterType"));
        }

        switch (this.filterType)
        {
            case DynamicDailyChallengeObjectiveHarvest.FilterTypes.Specific:
                this.id = saveData.IsFilled() ? saveData.Get("ID") : this.availablePlants.RandomEntry().ID;

                break;
        }
    }

    /// <summary>
    /// Non-plant entities never match; Category accepts any plant in the Crop category.
    /// </summary>
    public override bool IsMatch(Entity entity)
    {
        if (entity.Plant == null)
        {
            return false;
        }

        switch (this.filterType)
        {
            case DynamicDailyChallengeObjectiveHarvest.FilterTypes.Specific:

                return entity.Plant.Data.ID == this.id;

            case DynamicDailyChallengeObjectiveHarvest.FilterTypes.Category:

                return entity.Plant.Data.Category == PlantData.Categories.Crop;
        }

        return base.IsMatch(entity);
    }

    /// <summary>
    /// Specific shows the plant's last-stage mesh and materials; Category uses the fixed
    /// HarvestCrop badge key.
    /// </summary>
    public override void UpdateBadge(DailyChallengeBadge dailyChallengeBadge)
    {
        switch (this.filterType)
        {
            case DynamicDailyChallengeObjectiveHarvest.FilterTypes.Specific:

                dailyChallengeBadge.UpdateObject(Manager<GameManager>.Instance.PlantSystem.Resources.Objects[this.id].Component.LastStage.TransformData, Manager<GameManager>.Instance.PlantSystem.Resources.Objects[this.id].Component.LastStage.GrowthMesh, Manager<GameManager>.Instance.PlantSystem.Resources.Objects[this.id].GetMaterials());

                break;
            case DynamicDailyChallengeObjectiveHarvest.FilterTypes.Category:

                dailyChallengeBadge.UpdateObject("HarvestCrop");

                break;
        }
    }

    /// <summary>
    /// An ID missing from the plant resources yields an empty string; Category yields crop.
    /// </summary>
    public override string TargetId
    {
        get
        {
            switch (this.filterType)
            {
                case DynamicDailyChallengeObjectiveHarvest.FilterTypes.Specific:

                    return Manager<GameManager>.Instance.PlantSystem.Resources.Objects.ContainsKey(this.id) ? Manager<GameManager>.Instance.PlantSystem.Resources.Objects[this.id].Component.LocalizedDisplayName : string.Empty;

                case DynamicDailyChallengeObjectiveHarvest.FilterTypes.Category:

                    return PlantData.Categories.Crop.ToString().ToLower();
            }

            return base.TargetId;
        }
    }

    /// <summary>
    /// Same rules as TargetId, using plural forms.
    /// </summary>
    public override string TargetPlural
    {
        get
        {
            switch (this.filterType)
            {
                case DynamicDailyChallengeObjectiveHarvest.FilterTypes.Specific:

                    return Manager<GameManager>.Instance.PlantSystem.Resources.Objects.ContainsKey(this.id) ? Manager<GameManager>.Instance.PlantSystem.Resources.Objects[this.id].Component.LocalizedDisplayNamePlural : string.Empty;

                case DynamicDailyChallengeObjectiveHarvest.FilterTypes.Category:

                    return PlantData.Categories.Crop.ToString().ToLower().Pluralize();
            }

            return base.TargetPlural;
        }
    }

    /// <summary>
    /// Specific needs the plant's resource item in the catalogue; Category needs the Flora,Seedbox
    /// tab.
    /// </summary>
    public override bool CanBeViewed
    {
        get
        {
            if (this.filterType == DynamicDailyChallengeObjectiveHarvest.FilterTypes.Specific)
            {
                return this.HasCatalogueItem(Manager<GameManager>.Instance.PlantSystem.Resources.Objects[this.id].Component.ResourceItem);
            }

            return this.HasCatalogueTab("Flora,Seedbox");
        }
    }

    public override void HandleView()
    {
        this.FocusInCatalogue();
    }

    /// <summary>
    /// Only the filter type and, for Specific, the ID are saved; these are the keys IsValid and
    /// CreateObjective read.
    /// </summary>
    public override System.Collections.Hashtable GetData()
    {
        this.saveData.Set("FilterType", (int)this.filterType);
        this.saveData.SetIf("ID", this.id, this.filterType == DynamicDailyChallengeObjectiveHarvest.FilterTypes.Specific);

        return base.GetData();
    }
}
