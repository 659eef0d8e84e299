using System;
using UnityEngine;

/// <summary>
/// Whether an item is sold in one month of the year, and whether it is put forward then.
/// </summary>
[Serializable]
public class StoreAvailability
{
    [SerializeField]
    private Date.Months month;
    [SerializeField]
    private bool isAvailable = true;
    [SerializeField]
    private bool forcedAvailable;

    public StoreAvailability()
    {
    }

    public StoreAvailability(Date.Months _month)
    {
        month = _month;
    }

    public Date.Months Month
    {
        get { return month; }
        set { month = value; }
    }

    public bool IsAvailable
    {
        get { return isAvailable; }
        set { isAvailable = value; }
    }

    public bool ForcedAvailable
    {
        get { return forcedAvailable; }
        set { forcedAvailable = value; }
    }

    /// <summary>
    /// Back to the defaults: available, not put forward.
    /// </summary>
    public void Clear()
    {
        isAvailable = true;
        forcedAvailable = false;
    }

    public void CopyData(StoreAvailability originalData)
    {
        month = originalData.Month;
        isAvailable = originalData.IsAvailable;
        forcedAvailable = originalData.ForcedAvailable;
    }
}
