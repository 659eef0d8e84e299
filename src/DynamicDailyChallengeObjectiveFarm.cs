/// <summary>
/// Daily challenge objective matched by item entities, either one specific farmable item or any
/// seedbox. It is offered only while ploughing equipment is usable. The filter type is then chosen
/// at random, and for Specific the candidate item list is cached for CreateObjective to draw from.
/// Because Category is always available, the filter choice always succeeds once equipment is
/// usable. A saved objective keeps only the filter type and, for Specific, the item ID.
/// </summary>
public class DynamicDailyChallengeObjectiveFarm : DynamicDailyChallengeObjective
{
    /// <summary>
    /// Chosen by HasAvailableFilterType or restored from the FilterType save key.
    /// </summary>
    protected DynamicDailyChallengeObjectiveFarm.FilterTypes filterType;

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
    /// Item ID for the Specific filter; used as the key into the item resources dictionary.
    /// </summary>
    protected string id = string.Empty;

    /// <summary>
    /// Candidates cached by IsFilterTypeAvailable or IsValid for CreateObjective to pick from.
    /// </summary>
    private System.Collections.Generic.List<Item> availableItems;

    /// <summary>
    /// Candidates are purchasable items whose current stage is farmable.
    /// </summary>
    private System.Predicate<Item> match = (i) => i.Data.IsPurchasable() && i.CurrentStage.IsFarmable;

    public override int Amount
    {
        get
        {
            return this.filterType == DynamicDailyChallengeObjectiveFarm.FilterTypes.Specific ? this.GetAmount(this.specificAmountRange, this.specificRoundFactor) : this.GetAmount(this.categoryAmountRange, this.categoryRoundFactor);
        }
    }

    public override bool IsAvailable
    {
        get
        {
            // The && short-circuits, so when ploughing is not usable no filter type is drawn and
            // the cached list is left unchanged.
            return this.IsEquipmentUsable(ItemEquipmentData.Actions.Ploughing) && this.HasAvailableFilterType;
        }
    }

    /// <summary>
    /// Specific is valid only if the saved ID is still among the candidate items; Category has no
    /// saved target and is always valid.
    /// </summary>
    public override bool IsValid(System.Collections.Hashtable saveData)
    {
        DynamicDailyChallengeObjectiveFarm.FilterTypes filterType = (DynamicDailyChallengeObjectiveFarm.FilterTypes)HandleData.StringToInt(0, saveData.Get("FilterType"));

        switch (filterType)
        {
            case DynamicDailyChallengeObjectiveFarm.FilterTypes.Specific:
                this.availableItems = this.GetAvailableItemIds(this.match);
                return this.availableItems.IsFilled() && this.availableItems.Find((i) => i.ID == saveData.Get("ID")) != null;
            case DynamicDailyChallengeObjectiveFarm.FilterTypes.Category:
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
            // Tries the filter types in random order without repeats. Category always passes, so
            // this returns true: either Category is drawn first, or Specific is drawn, fails, is
            // removed and Category follows.
            System.Collections.Generic.List<DynamicDailyChallengeObjectiveFarm.FilterTypes> shuffledFilterTypes = new System.Collections.Generic.List<DynamicDailyChallengeObjectiveFarm.FilterTypes>(System.Enum.GetValues(typeof(DynamicDailyChallengeObjectiveFarm.FilterTypes)) as DynamicDailyChallengeObjectiveFarm.FilterTypes[]);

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
    /// Specific passes only with at least one candidate item, and it stores that list for
    /// CreateObjective.
    /// </summary>
    private bool IsFilterTypeAvailable
    {
        get
        {
            switch (this.filterType)
            {
                case DynamicDailyChallengeObjectiveFarm.FilterTypes.Category:
                    return true;
                case DynamicDailyChallengeObjectiveFarm.FilterTypes.Specific:
                    return (this.availableItems = this.GetAvailableItemIds(this.match)).IsFilled();
            }

            return false;
        }
    }

    /// <summary>
    /// Only Specific needs a target. Without save data, it takes a random ID from the cached
    /// candidates through GetRandomItemId.
    /// </summary>
    protected override void CreateObjective(System.Collections.Hashtable saveData = null)
    {
        base.CreateObjective();

        if (saveData.IsFilled())
        {
            this.filterType = (DynamicDailyChallengeObjectiveFarm.FilterTypes)HandleData.StringToInt(0, saveData.Get("FilterType"));
        }

        switch (this.filterType)
        {
            case DynamicDailyChallengeObjectiveFarm.FilterTypes.Specific:
                this.id = saveData.IsFilled() ? saveData.Get("ID") : this.GetRandomItemId(this.availableItems);

                break;
        }
    }

    /// <summary>
    /// Non-item entities never match; Category accepts any item whose current stage is Flora with
    /// flora type Seedbox.
    /// </summary>
    public override bool IsMatch(Entity entity)
    {
        if (entity.Item == null)
        {
            return false;
        }

        switch (this.filterType)
        {
            case DynamicDailyChallengeObjectiveFarm.FilterTypes.Specific:

                return entity.Item.Data.ID == this.id;

            case DynamicDailyChallengeObjectiveFarm.FilterTypes.Category:

                return entity.Item.CurrentStage.InformationData.Category == ItemInformationData.Categories.Flora && entity.Item.CurrentStage.FloraData.FloraType == ItemFloraData.FloraTypes.Seedbox;
        }

        return base.IsMatch(entity);
    }

    /// <summary>
    /// Specific shows the item's component; Category uses the fixed Seedbox badge key.
    /// </summary>
    public override void UpdateBadge(DailyChallengeBadge dailyChallengeBadge)
    {
        switch (this.filterType)
        {
            case DynamicDailyChallengeObjectiveFarm.FilterTypes.Specific:

                dailyChallengeBadge.UpdateObject(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[this.id].Component);

                break;
            case DynamicDailyChallengeObjectiveFarm.FilterTypes.Category:

                dailyChallengeBadge.UpdateObject("Seedbox");

                break;
        }
    }

    /// <summary>
    /// An ID missing from the item resources gives an empty string instead of a failed lookup;
    /// Category gives seedbox.
    /// </summary>
    public override string TargetId
    {
        get
        {
            switch (this.filterType)
            {
                case DynamicDailyChallengeObjectiveFarm.FilterTypes.Specific:

                    return Manager<GameManager>.Instance.ItemSystem.Resources.Objects.ContainsKey(this.id) ? Manager<GameManager>.Instance.ItemSystem.Resources.Objects[this.id].Component.LocalizedDisplayName : string.Empty;

                case DynamicDailyChallengeObjectiveFarm.FilterTypes.Category:

                    return ItemFloraData.FloraTypes.Seedbox.ToString().ToLower();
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
                case DynamicDailyChallengeObjectiveFarm.FilterTypes.Specific:

                    return Manager<GameManager>.Instance.ItemSystem.Resources.Objects.ContainsKey(this.id) ? Manager<GameManager>.Instance.ItemSystem.Resources.Objects[this.id].Component.LocalizedDisplayNamePlural : string.Empty;

                case DynamicDailyChallengeObjectiveFarm.FilterTypes.Category:

                    return ItemFloraData.FloraTypes.Seedbox.ToString().ToLower().Pluralize();
            }

            return base.TargetPlural;
        }
    }

    /// <summary>
    /// Specific needs the item in the catalogue; Category needs the Flora,Seedbox tab.
    /// </summary>
    public override bool CanBeViewed
    {
        get
        {
            if (this.filterType == DynamicDailyChallengeObjectiveFarm.FilterTypes.Specific)
            {
                return this.HasCatalogueItem(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[this.id].Component);
            }

            return this.HasCatalogueTab("Flora,Seedbox");
        }
    }

    public override void HandleView()
    {
        this.FocusInCatalogue();
    }

    /// <summary>
    /// No category key is written, because the Category filter has no saved target.
    /// </summary>
    public override System.Collections.Hashtable GetData()
    {
        this.saveData.Set("FilterType", (int)this.filterType);
        this.saveData.SetIf("ID", this.id, this.filterType == DynamicDailyChallengeObjectiveFarm.FilterTypes.Specific);

        return base.GetData();
    }
}
