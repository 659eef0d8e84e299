using UnityEngine;

/// <summary>
/// The NPC stands where it is and only turns to look at the player nearby. Used while talking and
/// while the world map is open.
/// </summary>
public class NPCBehaviourIdleHold : NPCBehaviour
{
	public NPCBehaviourIdleHold(NPC _npc) : base(_npc, NPC.BehaviourType.IdleHold) { }

	public override void StartBehaviour()
	{
		npc.ResetNavigation(true);
	}

	public override void UpdateBehaviour()
	{
		npc.LookAtPlayer();
	}
}
