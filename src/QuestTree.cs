using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The quests one NPC gives, in the order they are given (an asset under
/// Resources/Managers/QuestManager).
/// </summary>
public class QuestTree : ScriptableObject
{
    [SerializeField]
    private NPC.NPCType questGiver;
    [SerializeField]
    private List<Quest> quests = new List<Quest>();
    /// <summary>
    /// The NPC opens with the quest instead of offering it among the dialog options.
    /// </summary>
    [SerializeField]
    private bool startImmediately;
    /// <summary>
    /// The quests the NPC makes up once the written ones are done, one a day.
    /// </summary>
    [SerializeField]
    private List<DynamicQuest> dynamicQuests = new List<DynamicQuest>();

    private Quest activeQuest;

    public NPC.NPCType QuestGiver
    {
        get { return questGiver; }
        set { questGiver = value; }
    }

    public List<Quest> Quests
    {
        get { return quests; }
    }

    public List<DynamicQuest> DynamicQuests
    {
        get { return dynamicQuests; }
    }

    public bool StartImmediately
    {
        get { return startImmediately; }
        set { startImmediately = value; }
    }

    /// <summary>
    /// The quest the player has started and not finished; null when none runs.
    /// </summary>
    public Quest ActiveQuest
    {
        get { return activeQuest; }
        set { activeQuest = value; }
    }
}
