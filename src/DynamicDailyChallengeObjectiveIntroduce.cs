/// <summary>
/// Objective matched by one NPC entity, chosen at random among NPCs not yet introduced or restored
/// from its saved NPC type.
/// </summary>
public class DynamicDailyChallengeObjectiveIntroduce : DynamicDailyChallengeObjective
{
    /// <summary>
    /// Refilled by IsAvailable; CreateObjective draws from it when there is no save data.
    /// </summary>
    private System.Collections.Generic.List<NPC> availableNPCs = new System.Collections.Generic.List<NPC>();

    private NPC targetNPC;

    public override bool IsAvailable
    {
        get
        {
            this.availableNPCs = Manager<GameManager>.Instance.NPCList.FindAll((npc) => !npc.Dialog.Introduced);

            return this.availableNPCs.IsFilled();
        }
    }

    /// <summary>
    /// Restores the saved NPC by type and accepts it only if it exists and is unlocked; the
    /// restored NPC stays in targetNPC.
    /// </summary>
    public override bool IsValid(System.Collections.Hashtable saveData)
    {
        this.targetNPC = Manager<GameManager>.Instance.GetNPC((NPC.NPCType)HandleData.StringToInt(0, saveData.Get("Type")));

        return this.targetNPC != null && this.targetNPC.IsUnlocked;
    }

    public override string TargetId
    {
        get
        {
            return this.targetNPC.LocalizedDisplayName;
        }
    }

    protected override void CreateObjective(System.Collections.Hashtable saveData)
    {
        base.CreateObjective(saveData);

        if (saveData.IsFilled())
        {
            this.targetNPC = Manager<GameManager>.Instance.GetNPC((NPC.NPCType)HandleData.StringToInt(0, saveData.Get("Type")));
        }
        else
        {
            this.targetNPC = this.availableNPCs.RandomEntry();
        }
    }

    /// <summary>
    /// Compares NPC references, so only the exact target NPC counts.
    /// </summary>
    public override bool IsMatch(Entity entity)
    {
        return entity.NPC == this.targetNPC;
    }

    public override void UpdateBadge(DailyChallengeBadge dailyChallengeBadge)
    {
        dailyChallengeBadge.UpdateObject(this.targetNPC.npcType);
    }

    /// <summary>
    /// Saves the NPC type as an int under Type, the key that IsValid and CreateObjective read.
    /// </summary>
    public override System.Collections.Hashtable GetData()
    {
        this.saveData.Set("Type", (int)this.targetNPC.npcType);

        return base.GetData();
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
        this.FocusOnNPC(this.targetNPC.npcType);
    }
}
