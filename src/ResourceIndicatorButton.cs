/// <summary>
/// Button showing the silo's fill level and a preview of its current stage. Initialize finds the
/// first silo structure and the three stage models, and sets up the indicator bar. Each Enable
/// shows the stage matching the silo's StageIndex and refreshes the bar. OpenPopup hands the same
/// silo to the ResourcePopup before showing it.
/// </summary>
public class ResourceIndicatorButton : UIObject
{
    private ResourceIndicatorBar indicator = null;
    private Structure silo = null;

    protected override void Initialize()
    {
        base.Initialize();
        this.InitializeBase();

        // Takes the first structure of type Silo; the later calls dereference silo, so one must
        // exist when Enable runs.
        silo = Manager<GameManager>.Instance.StructureSystem.Objects.Find(s => s.Data.Type == StructureData.Types.Silo);

        cachedTransforms.Add("Stage0", this.CachedTransform.FindChild("Silo/SiloStage0"));
        cachedTransforms.Add("Stage1", this.CachedTransform.FindChild("Silo/SiloStage1_Preview"));
        cachedTransforms.Add("Stage2", this.CachedTransform.FindChild("Silo/SiloStage2_Preview"));
        indicator = this.CachedTransform.FindChild("ResourceIndicatorBar").GetComponent<ResourceIndicatorBar>();
        indicator.InitializeBase();
    }

    public override void Enable()
    {
        base.Enable();

        // Only indexes 0, 1 and 2 have a model; any other StageIndex leaves all three hidden.
        cachedTransforms["Stage0"].gameObject.SetActive(silo.StageIndex == 0);
        cachedTransforms["Stage1"].gameObject.SetActive(silo.StageIndex == 1);
        cachedTransforms["Stage2"].gameObject.SetActive(silo.StageIndex == 2);

        UpdateIndicator();
    }

    public void UpdateIndicator()
    {
        // The bar compares the total stacks stored in the silo with its maximum capacity.
        indicator.UpdateResources(Manager<GameManager>.Instance.ItemSystem.Silo.TotalStacks(), Manager<GameManager>.Instance.ItemSystem.Silo.MaxStacks);
    }

    public void OpenPopup()
    {
        (Manager<MenuManager>.Instance.Get<Popup>("ResourcePopup") as ResourcePopup).Silo = silo;
        Manager<MenuManager>.Instance.Set<Popup>("ResourcePopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);
        // The button hides itself while the popup is open.
        Disable();
    }
}
