using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the player is given: XP, gems, pearls, speed-ups and items. Without pearls in the build,
/// pearls are given as gems (250 gems a pearl).
/// </summary>
[Serializable]
public class Reward
{
    /// <summary>
    /// Stacks of one item.
    /// </summary>
    [Serializable]
    public class RewardedItem
    {
        [SerializeField]
        private string id = string.Empty;
        [SerializeField]
        private int stacks = 1;

        public RewardedItem()
        {
        }

        public RewardedItem(string _id, int _stacks)
        {
            id = _id;
            stacks = _stacks;
        }

        public string ID
        {
            get { return id; }
        }

        public int Stacks
        {
            get { return stacks; }
            set { stacks = value; }
        }
    }

    [SerializeField]
    private int xpReward;
    [SerializeField]
    private int gemReward;
    [SerializeField]
    private int pearlReward;
    [SerializeField]
    private int speedUpReward;
    [SerializeField]
    private List<RewardedItem> rewardedItems = new List<RewardedItem>();
    /// <summary>
    /// How many times the amounts are shown (and given) where a reward is doubled.
    /// </summary>
    [SerializeField]
    private int gemRewardMultiplier = 1;
    [SerializeField]
    private int pearlRewardMultiplier = 1;
    [SerializeField]
    private int speedUpsRewardMultiplier = 1;

    public Reward()
    {
    }

    public Reward(Reward originalReward)
    {
        xpReward = originalReward.XPReward;
        gemReward = originalReward.GemReward;
        pearlReward = originalReward.PearlReward;
        speedUpReward = originalReward.SpeedUpReward;
        gemRewardMultiplier = originalReward.GemRewardMultiplier;
        pearlRewardMultiplier = originalReward.PearlRewardMultiplier;
        speedUpsRewardMultiplier = originalReward.SpeedUpsRewardMultiplier;
        originalReward.RewardedItems.ForEach(i => rewardedItems.Add(new RewardedItem(i.ID, i.Stacks)));
    }

    #region Properties
    public int XPReward
    {
        get { return xpReward; }
        set { xpReward = value; }
    }

    public int GemReward
    {
        get { return gemReward; }
        set { gemReward = value; }
    }

    public int PearlReward
    {
        get { return pearlReward; }
        set { pearlReward = value; }
    }

    public int SpeedUpReward
    {
        get { return speedUpReward; }
        set { speedUpReward = value; }
    }

    public List<RewardedItem> RewardedItems
    {
        get { return rewardedItems; }
    }

    public int ItemCount
    {
        get { return rewardedItems.Count; }
    }

    public int GemRewardMultiplier
    {
        get { return gemRewardMultiplier; }
        set { gemRewardMultiplier = value; }
    }

    public int PearlRewardMultiplier
    {
        get { return pearlRewardMultiplier; }
        set { pearlRewardMultiplier = value; }
    }

    public int SpeedUpsRewardMultiplier
    {
        get { return speedUpsRewardMultiplier; }
        set { speedUpsRewardMultiplier = value; }
    }

    /// <summary>
    /// The gems given: without pearls in the build the pearls are added as gems.
    /// </summary>
    public int GemRewardProcessed
    {
        get { return BuildProfile.Instance.PearlsActive ? gemReward : gemReward + pearlReward * Constants.PEARLS_GEMS_FACTOR; }
    }

    public bool GemRewardExists
    {
        get { return GemRewardProcessed.IsPositive(); }
    }

    public bool PearlRewardExists
    {
        get { return BuildProfile.Instance.PearlsActive && pearlReward.IsPositive(); }
    }

    public bool SpeedUpRewardExists
    {
        get { return speedUpReward.IsPositive(); }
    }

    public bool HasReward
    {
        get { return xpReward.IsPositive() || GemRewardExists || PearlRewardExists || SpeedUpRewardExists || rewardedItems.IsFilled(); }
    }
    #endregion

    #region Functions
    /// <summary>
    /// Adds stacks of the item; stacks of an item already in the reward are added to it.
    /// </summary>
    public void AddItem(string id, int stacks)
    {
        RewardedItem rewardedItem = rewardedItems.Find(i => i.ID == id);

        if (rewardedItem != null)
            rewardedItem.Stacks += stacks;
        else
            rewardedItems.Add(new RewardedItem(id, stacks));
    }

    /// <summary>
    /// Gives everything to the player. Items go to their collections; silent leaves out the
    /// message when they do not fit.
    /// </summary>
    public void HandleReward(bool silent = false)
    {
        if (xpReward.IsPositive())
            Manager<LevelManager>.Instance.AddXP(xpReward);

        if (GemRewardExists)
            Manager<DataManager>.Instance.PlayerData.Currency.Add(Currency.Types.Gems, GemRewardProcessed * gemRewardMultiplier);

        if (PearlRewardExists)
            Manager<DataManager>.Instance.PlayerData.Currency.Add(Currency.Types.Pearls, pearlReward * pearlRewardMultiplier);

        if (SpeedUpRewardExists)
            Manager<DataManager>.Instance.PlayerData.Currency.Add(Currency.Types.SpeedUps, speedUpReward * speedUpsRewardMultiplier);

        foreach (RewardedItem rewardedItem in rewardedItems)
            Manager<GameManager>.Instance.ItemSystem.CreateStoredItem(rewardedItem.ID, rewardedItem.Stacks, silent: silent);
    }

    public void Clear()
    {
        xpReward = 0;
        gemReward = 0;
        pearlReward = 0;
        speedUpReward = 0;
        rewardedItems.Clear();
    }
    #endregion
}
