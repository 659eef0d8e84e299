using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One level: the XP it takes past the previous level, the reward for finishing it and the items
/// it unlocks.
/// </summary>
[Serializable]
public class LevelData {
	[SerializeField]
	private int requiredXP = 100;
	[SerializeField]
	private Reward reward = new Reward();
	[SerializeField]
	private List<Item> unlocks = new List<Item>();

	public LevelData() {
	}

	public int RequiredXP {
		get { return requiredXP; }
		set { requiredXP = value; }
	}

	public Reward Reward {
		get { return reward; }
	}

	public List<Item> Unlocks {
		get { return unlocks; }
	}
}
