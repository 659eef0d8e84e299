/*
 * Builds ploughing objectives that are available whenever ploughing equipment is usable, with an
 * amount either read from saved data or rolled from amountRange.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class DynamicObjectivePlough : DynamicObjective
{
	[SerializeField]
	private int[] amountRange = new int[] { 1, 10 };

	// JSON

	public int[] AmountRange { get { return amountRange; } set { amountRange = value; } }

	public override bool IsAvailable(NPC.NPCType npcType = NPC.NPCType.None)
	{
		// The base availability check is not called, so npcType has no effect here.
		return IsEquipmentUsable(ItemEquipmentData.Actions.Ploughing);
	}

	// Create

	public override Objective CreateObjective(Hashtable data = null)
	{
		objective = base.CreateObjective(data);

		// With the default {1, 10} the roll is 1 to 9, because the integer upper bound is
		// exclusive.
		objective.Amount = data != null ? HandleData.StringToInt(0, data.Get("Amount")) : UnityEngine.Random.Range(amountRange[0], amountRange[1]);

		return objective;
	}

	// XML - JSON

	public override Hashtable GetData()
	{
		saveData.Set("Amount", objective.Amount);

		return base.GetData();
	}
}
