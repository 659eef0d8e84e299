using System;
using UnityEngine;

/// <summary>
/// One banking deal: gems deposited for a time, paid back with interest (Rent 1.2 gives +20%).
/// </summary>
[Serializable]
public class BankData
{
    [SerializeField]
    private int amountOfGems = 100;
    /// <summary>
    /// The time the gems stay in the bank, in seconds.
    /// </summary>
    [SerializeField]
    private int duration = 86400;
    [SerializeField]
    private float rent = 1.2f;

    public int AmountOfGems
    {
        get { return amountOfGems; }
    }

    public int Duration
    {
        get { return duration; }
    }

    public float Rent
    {
        get { return rent; }
    }

    /// <summary>
    /// The gems paid back at the end: the deposit with its interest.
    /// </summary>
    public int Profit
    {
        get { return Mathf.RoundToInt(amountOfGems * rent); }
    }

    /// <summary>
    /// The duration in its largest whole unit: days, else hours, else minutes.
    /// </summary>
    public int MostSignificantTime
    {
        get
        {
            if (duration >= ScConstValues.numSecondsInDay)
                return duration / ScConstValues.numSecondsInDay;
            if (duration >= ScConstValues.numSecondsInHour)
                return duration / ScConstValues.numSecondsInHour;
            return duration / ScConstValues.numSecondsInMinute;
        }
    }

    /// <summary>
    /// The unit of MostSignificantTime, e.g. "days" or "hour".
    /// </summary>
    public string MostSignificantTimescale
    {
        get
        {
            string unit = duration >= ScConstValues.numSecondsInDay ? "day" : duration >= ScConstValues.numSecondsInHour ? "hour" : "minute";
            return MostSignificantTime == 1 ? unit : unit.Pluralize();
        }
    }
}
