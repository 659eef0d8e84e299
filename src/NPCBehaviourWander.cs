using UnityEngine;

/// <summary>
/// The NPC walks to a random free tile near where it started wandering, then idles again. It
/// stops when the player comes close, or gives up on a walk that takes too long.
/// </summary>
public class NPCBehaviourWander : NPCBehaviour
{
	private const int RANGE = 3;
	private const float MAX_WALK_TIME = 8f;

	private float endTime;

	public NPCBehaviourWander(NPC _npc) : base(_npc, NPC.BehaviourType.Wander) { }

	public override void StartBehaviour()
	{
		endTime = Time.time + MAX_WALK_TIME;

		int layer = npc.WorldLayer;
		for (int tries = 0; tries < 10; tries++)
		{
			int x = npc.DataPositionX + Random.Range(-RANGE, RANGE + 1);
			int z = npc.DataPositionZ + Random.Range(-RANGE, RANGE + 1);

			if (ObjectSystem<Entity>.IsFreeTile(x, z, layer))
			{
				npc.SetNavigating(ObjectSystem<Entity>.GridToWorld(x, z, layer));
				return;
			}
		}
	}

	public override void UpdateBehaviour()
	{
		if (npc.NearPlayer || npc.Mode != Character.Modes.Navigating || Time.time >= endTime)
		{
			npc.SetBehaviour(NPC.BehaviourType.IdleWander);
		}
	}

	public override void StopBehaviour()
	{
		npc.ResetNavigation(true);
	}
}
