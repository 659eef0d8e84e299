using System;
using UnityEngine;

/// <summary>
/// A season, active between its dates each year; while it is, its variants of meshes and
/// materials are used.
/// </summary>
[Serializable]
public class SeasonEvent
{
    public enum Seasons
    {
        Spring,
        Summer,
        Autumn,
        Winter
    }

    [SerializeField]
    private Seasons season;
    [SerializeField]
    private Date startDate = new Date();
    [SerializeField]
    private Date endDate = new Date();

    public Seasons Season
    {
        get { return season; }
    }

    /// <summary>
    /// Today lies between the dates, whatever the year.
    /// </summary>
    public bool IsActive
    {
        get { return TimeData.IsWithinDates(startDate, endDate, true); }
    }
}
