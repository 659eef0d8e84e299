using UnityEngine;

/// <summary>
/// One way an NPC spends its time when nobody talks to it; the NPC switches between them with
/// SetBehaviour and updates the current one every frame.
/// </summary>
public class NPCBehaviour
{
	protected NPC npc;
	protected NPC.BehaviourType behaviourType;

	public NPCBehaviour(NPC _npc, NPC.BehaviourType _behaviourType)
	{
		npc = _npc;
		behaviourType = _behaviourType;
	}

	public NPC.BehaviourType ThisBehaviourType
	{
		get { return behaviourType; }
	}

	public virtual void StartBehaviour() { }

	public virtual void UpdateBehaviour() { }

	public virtual void StopBehaviour() { }
}
