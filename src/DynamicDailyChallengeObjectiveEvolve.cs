/// <summary>
/// Daily challenge objective matched by plant entities. The target is either one specific
/// purchasable, evolvable plant or any plant of one category. IsAvailable picks a filter type at
/// random and caches the candidate plants or categories. CreateObjective draws from that cache when
/// no save data is given, so IsAvailable must run first for a fresh objective. With save data,
/// IsValid checks that the saved plant or category is still a candidate, and CreateObjective
/// restores it. The badge, text and catalogue members branch on the chosen filter type, and GetData
/// writes back the keys those readers expect.
/// </summary>
public class DynamicDailyChallengeObjectiveEvolve : DynamicDailyChallengeObjective
{
    /// <summary>
    /// Set by HasAvailableFilterType for a new objective, or read from the FilterType save key;
    /// every later branch reads it.
    /// </summary>
    protected DynamicDailyChallengeObjectiveEvolve.FilterTypes filterType;

    /// <summary>
    /// Category list passed to the plant system together with the match predicate whenever
    /// candidates are gathered.
    /// </summary>
    [UnityEngine.SerializeField]
    protected System.Collections.Generic.List<PlantData.Categories> categories = new System.Collections.Generic.List<PlantData.Categories>();

    /// <summary>
    /// Two-element amount range used when the filter type is Category; it is passed to GetAmount
    /// with categoryRoundFactor.
    /// </summary>
    [UnityEngine.HideInInspector]
    [UnityEngine.SerializeField]
    protected int[] categoryAmountRange = { 1, 1 };

    [UnityEngine.SerializeField]
    [UnityEngine.HideInInspector]
    protected int categoryRoundFactor = 1;

    /// <summary>
    /// Plant ID for the Specific filter. Activate, UpdateBadge, TargetId, TargetPlural and
    /// CanBeViewed use it as the key into the plant resources dictionary.
    /// </summary>
    protected string id = string.Empty;

    /// <summary>
    /// Target for the Category filter; it stays at its default enum value while the filter is
    /// Specific.
    /// </summary>
    private PlantData.Categories category;

    /// <summary>
    /// Candidate list cached by IsFilterTypeAvailable or IsValid; CreateObjective picks a random
    /// entry from it when there is no save data.
    /// </summary>
    private System.Collections.Generic.List<Plant> availablePlants;

    private System.Collections.Generic.List<PlantData.Categories> availableCategories;

    /// <summary>
    /// Only plants that are both purchasable and evolvable are candidates.
    /// </summary>
    private System.Predicate<Plant> match = (p) => p.IsPurchasable && p.IsEvolvable;

    public override int Amount
    {
        get
        {
            // Specific uses the base's specific range and round factor; every other value uses the
            // category pair declared here.
            return this.filterType == DynamicDailyChallengeObjectiveEvolve.FilterTypes.Specific ? this.GetAmount(this.specificAmountRange, this.specificRoundFactor) : this.GetAmount(this.categoryAmountRange, this.categoryRoundFactor);
        }
    }

    public override bool IsAvailable
    {
        get
        {
            return this.HasAvailableFilterType;
        }
    }

    /// <summary>
    /// Reads the saved filter type and checks that its saved target is still among the current
    /// candidates, refreshing the cached list as a side effect. Any other filter value gives false.
    /// </summary>
    public override bool IsValid(System.Collections.Hashtable saveData)
    {
        DynamicDailyChallengeObjectiveEvolve.FilterTypes filterType = (DynamicDailyChallengeObjectiveEvolve.FilterTypes)HandleData.StringToInt(0, saveData.Get("FilterType"));

        switch (filterType)
        {
            case DynamicDailyChallengeObjectiveEvolve.FilterTypes.Specific:
                this.availablePlants = Manager<GameManager>.Instance.PlantSystem.GetPlants(this.match, this.categories);
                // Valid only if the candidate list is non-empty and one of its plants has the
                // saved ID.
                return this.availablePlants.IsFilled() && this.availablePlants.Find((i) => i.ID == saveData.Get("ID")) != null;
            case DynamicDailyChallengeObjectiveEvolve.FilterTypes.Category:
                PlantData.Categories category = (PlantData.Categories)HandleData.StringToInt(0, saveData.Get("Category"));
                this.availableCategories = Manager<GameManager>.Instance.PlantSystem.GetCategories(this.match, this.categories);
                return this.availableCategories.IsFilled() && this.availableCategories.Contains(category);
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
            // Starts from every FilterTypes value, so with two values at most two tries are made.
            System.Collections.Generic.List<DynamicDailyChallengeObjectiveEvolve.FilterTypes> shuffledFilterTypes = new System.Collections.Generic.List<DynamicDailyChallengeObjectiveEvolve.FilterTypes>(System.Enum.GetValues(typeof(DynamicDailyChallengeObjectiveEvolve.FilterTypes)) as DynamicDailyChallengeObjectiveEvolve.FilterTypes[]);

            // Each pass draws one type at random. On success it stays in filterType; on failure it
            // is removed, so no type is tried twice. If both fail, false is returned and
            // filterType holds the last type tried.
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
    /// Checks the current filterType and, as a side effect, stores the fresh candidate list that
    /// CreateObjective later draws from.
    /// </summary>
    private bool IsFilterTypeAvailable
    {
        get
        {
            switch (this.filterType)
            {
                case DynamicDailyChallengeObjectiveEvolve.FilterTypes.Category:
                    return (this.availableCategories = Manager<GameManager>.Instance.PlantSystem.GetCategories(this.match, this.categories)).IsFilled();
                case DynamicDailyChallengeObjectiveEvolve.FilterTypes.Specific:
                    return (this.availablePlants = Manager<GameManager>.Instance.PlantSystem.GetPlants(this.match, this.categories)).IsFilled();
            }

            return false;
        }
    }

    /// <summary>
    /// With save data, the filter type and target are read back. Without it, the filter type left
    /// by HasAvailableFilterType is kept and a random target is drawn from the cached list.
    /// </summary>
    protected override void CreateObjective(System.Collections.Hashtable saveData = null)
    {
        base.CreateObjective();

        if (saveData.IsFilled())
        {
            this.filterType = (DynamicDailyChallengeObjectiveEvolve.FilterTypes)HandleData.StringToInt(0, saveData.Get("FilterType"));
        }

        switch (this.filterType)
        {
            case DynamicDailyChallengeObjectiveEvolve.FilterTypes.Specific:
                this.id = saveData.IsFilled() ? saveData.Get("ID") : this.availablePlants.RandomEntry().ID;

                break;
            case DynamicDailyChallengeObjectiveEvolve.FilterTypes.Category:
                this.category = saveData.IsFilled() ? (PlantData.Categories)HandleData.StringToInt(0, saveData.Get("Category")) : this.availableCategories.RandomEntry();

                break;
        }
    }

    /// <summary>
    /// For a Specific tree, fetches the tree child of the plant's last stage and hides it.
    /// UpdateBadge later hands this object to the badge, so for trees Activate has to run before
    /// UpdateBadge.
    /// </summary>
    public override void Activate(bool fromData)
    {
        base.Activate(fromData);

        if (this.filterType == DynamicDailyChallengeObjectiveEvolve.FilterTypes.Specific)
        {
            if (Manager<GameManager>.Instance.PlantSystem.Resources.Objects[this.id].Component.Data.Category == PlantData.Categories.Tree)
            {
                this.requiredGameObject = Manager<GameManager>.Instance.PlantSystem.Resources.Objects[this.id].Component.LastStage.TreeData.TreeChildWithoutShadow;
                this.requiredGameObject.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Non-plant entities never match. Specific compares the plant ID, Category compares the
    /// plant's category, and any other filter value defers to the base.
    /// </summary>
    public override bool IsMatch(Entity entity)
    {
        if (entity.Plant == null)
        {
            return false;
        }

        switch (this.filterType)
        {
            case DynamicDailyChallengeObjectiveEvolve.FilterTypes.Specific:

                return entity.Plant.Data.ID == this.id;

            case DynamicDailyChallengeObjectiveEvolve.FilterTypes.Category:

                return entity.Plant.Data.Category == this.category;
        }

        return base.IsMatch(entity);
    }

    /// <summary>
    /// For Specific, trees are shown through the object stored by Activate and other plants through
    /// their last-stage mesh and materials. For Category, the badge key is the category name with
    /// an Evolve prefix, e.g. Tree gives EvolveTree.
    /// </summary>
    public override void UpdateBadge(DailyChallengeBadge dailyChallengeBadge)
    {
        switch (this.filterType)
        {
            case DynamicDailyChallengeObjectiveEvolve.FilterTypes.Specific:
                if (Manager<GameManager>.Instance.PlantSystem.Resources.Objects[this.id].Component.Data.Category == PlantData.Categories.Tree)
                {
                    dailyChallengeBadge.UpdateObject(Manager<GameManager>.Instance.PlantSystem.Resources.Objects[this.id].Component.LastStage.TransformData, this.requiredGameObject);
                }
                else
                {
                    dailyChallengeBadge.UpdateObject(Manager<GameManager>.Instance.PlantSystem.Resources.Objects[this.id].Component.LastStage.TransformData, Manager<GameManager>.Instance.PlantSystem.Resources.Objects[this.id].Component.LastStage.GrowthMesh, Manager<GameManager>.Instance.PlantSystem.Resources.Objects[this.id].GetMaterials());
                }

                break;
            case DynamicDailyChallengeObjectiveEvolve.FilterTypes.Category:

                dailyChallengeBadge.UpdateObject("Evolve" + this.category);

                break;
        }
    }

    /// <summary>
    /// Specific gives the plant's localized name; Category gives the lowercased enum name, e.g.
    /// Tree gives tree.
    /// </summary>
    public override string TargetId
    {
        get
        {
            switch (this.filterType)
            {
                case DynamicDailyChallengeObjectiveEvolve.FilterTypes.Specific:

                    return Manager<GameManager>.Instance.PlantSystem.Resources.Objects[this.id].Component.LocalizedDisplayName;

                case DynamicDailyChallengeObjectiveEvolve.FilterTypes.Category:

                    return this.category.ToString().ToLower();
            }

            return base.TargetId;
        }
    }

    /// <summary>
    /// Same split as TargetId, using the plural localized name or the lowercased category name
    /// passed through Pluralize.
    /// </summary>
    public override string TargetPlural
    {
        get
        {
            switch (this.filterType)
            {
                case DynamicDailyChallengeObjectiveEvolve.FilterTypes.Specific:

                    return Manager<GameManager>.Instance.PlantSystem.Resources.Objects[this.id].Component.LocalizedDisplayNamePlural;

                case DynamicDailyChallengeObjectiveEvolve.FilterTypes.Category:

                    return this.category.ToString().ToLower().Pluralize();
            }

            return base.TargetPlural;
        }
    }

    /// <summary>
    /// A specific plant is viewable if its resource item is in the catalogue, or if it is a tree
    /// and the Consumption,Fruit tab is present. Category objectives defer to HasCategory.
    /// </summary>
    public override bool CanBeViewed
    {
        get
        {
            if (this.filterType == DynamicDailyChallengeObjectiveEvolve.FilterTypes.Specific)
            {
                return this.HasCatalogueItem(Manager<GameManager>.Instance.PlantSystem.Resources.Objects[this.id].Component.ResourceItem) || (Manager<GameManager>.Instance.PlantSystem.Resources.Objects[this.id].Component.Data.Category == PlantData.Categories.Tree && this.HasCatalogueTab("Consumption,Fruit"));
            }

            return this.HasCategory;
        }
    }

    /// <summary>
    /// Maps Crop, Flower and Tree to their catalogue tabs; any other category is not viewable.
    /// </summary>
    private bool HasCategory
    {
        get
        {
            switch (this.category)
            {
                case PlantData.Categories.Crop:

                    return this.HasCatalogueTab("Flora,Seedbox");

                case PlantData.Categories.Flower:

                    return this.HasCatalogueTab("Flora,FlowerBulb");

                case PlantData.Categories.Tree:

                    return this.HasCatalogueTab("Consumption,Fruit");
            }

            return false;
        }
    }

    public override void HandleView()
    {
        this.FocusInCatalogue();
    }

    /// <summary>
    /// FilterType is always written, ID only for Specific and Category only for Category. These
    /// match the keys that IsValid and CreateObjective read back.
    /// </summary>
    public override System.Collections.Hashtable GetData()
    {
        this.saveData.Set("FilterType", (int)this.filterType);
        this.saveData.SetIf("ID", this.id, this.filterType == DynamicDailyChallengeObjectiveEvolve.FilterTypes.Specific);
        this.saveData.SetIf("Category", (int)this.category, this.filterType == DynamicDailyChallengeObjectiveEvolve.FilterTypes.Category);

        return base.GetData();
    }
}
