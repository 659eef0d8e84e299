using System;
using UnityEngine;

/// <summary>
/// A reward redeemed once with its code (its ID), only between its dates when it has them.
/// </summary>
[Serializable]
public class Voucher
{
    [SerializeField]
    private string id = string.Empty;
    [SerializeField]
    private bool hasDates;
    [SerializeField]
    private Date startDate = new Date();
    [SerializeField]
    private Date endDate = new Date();
    [SerializeField]
    private Reward reward = new Reward();

    private bool isRedeemed;

    public string ID
    {
        get { return id; }
    }

    public Reward Reward
    {
        get { return reward; }
    }

    public bool IsRedeemed
    {
        get { return isRedeemed; }
        set { isRedeemed = value; }
    }

    /// <summary>
    /// The end date has passed.
    /// </summary>
    public bool IsExpired
    {
        get { return hasDates && !TimeData.IsLowerDate(TimeData.Date, endDate); }
    }

    /// <summary>
    /// Today lies between the dates (always, without dates).
    /// </summary>
    public bool IsActive
    {
        get { return !hasDates || (TimeData.IsHigherDate(TimeData.Date, startDate) && TimeData.IsLowerDate(TimeData.Date, endDate)); }
    }

    public void HandleReward()
    {
        reward.HandleReward(false);
    }
}
