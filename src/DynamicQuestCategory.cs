/// <summary>
/// Item category for dynamic quests that also carries a settable path string.
/// </summary>
public class DynamicQuestCategory : ObjectCategory<Item, DynamicQuestCategory>
{
    private string path = string.Empty;

    public DynamicQuestCategory(string _id) : base(_id) { }

    public string Path
    {
        get
        {
            return path;
        }

        set
        {
            path = value;
        }
    }
}
