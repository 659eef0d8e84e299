/*
 * Sets chit-chat challenge targets. IsAvailable sums the chit-chats left on introduced NPCs into
 * availableChitChats, and GetAmount later reads that total, so IsAvailable must run first.
 */
using System;
using UnityEngine;

public class DynamicDailyChallengeObjectiveChitChat : DynamicDailyChallengeObjective
{
	private int availableChitChats;

	public override bool IsAvailable
	{
		get
		{
			// The total is reset because the loop only adds to the field.
			this.availableChitChats = 0;
			Manager<GameManager>.Instance.NPCList.HandleAction((NPC npc) => npc.Dialog.Introduced, delegate(NPC npc)
			{
				this.availableChitChats += npc.Dialog.ChitChatsLeft;
			});
			return this.availableChitChats >= this.specificAmountRange[0].Min(this.specificRoundFactor);
		}
	}

	protected override int GetAmount(int[] array, int roundFactor)
	{
		// The roll is snapped to a multiple of roundFactor. For example, 7 with factor 5 gives
		// round(1.4) = 1, which becomes 5.
		return (Mathf.RoundToInt((float)UnityEngine.Random.Range(array[0], array[1].Max(this.availableChitChats)) / (float)roundFactor) * roundFactor).Min(roundFactor);
	}
}
