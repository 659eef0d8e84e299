/// <summary>
/// Matches entities by ID alone and requires the puzzle piece item.
/// </summary>
[System.Serializable]
public class ObjectiveUnlock : Objective
{
    public override bool IsMatch(Entity entity)
    {
        return entity.ID == id;
    }

    public override string GetRequiredObjectID()
    {
        objectType = Entity.Types.Item;
        return "PUZZLE_PIECE";
    }
}
