using UnityEngine;

/// <summary>
/// The NPC idles for a random time between its minimum and maximum idle time (looking at the
/// player nearby), then wanders off, unless the player is close.
/// </summary>
public class NPCBehaviourIdleWander : NPCBehaviour
{
	private float endTime;

	public NPCBehaviourIdleWander(NPC _npc) : base(_npc, NPC.BehaviourType.IdleWander) { }

	public override void StartBehaviour()
	{
		npc.ResetNavigation(true);
		endTime = Time.time + Random.Range(npc.MinIdleTime, npc.MaxIdleTime);
	}

	public override void UpdateBehaviour()
	{
		npc.LookAtPlayer();

		if (Time.time >= endTime && !npc.NearPlayer)
		{
			npc.SetBehaviour(NPC.BehaviourType.Wander);
		}
	}
}
