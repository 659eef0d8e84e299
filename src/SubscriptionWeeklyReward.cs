using System;
using UnityEngine;

/// <summary>
/// One weekly reward of a subscriber, and what its icon highlights: one part of the reward
/// (Single) or two (Double), each a currency, the XP or an item.
/// </summary>
[Serializable]
public class SubscriptionWeeklyReward
{
    public enum HighlightTypes
    {
        Single,
        Double
    }

    public enum HighlightableObjectTypes
    {
        Gems,
        Pearls,
        SpeedUps,
        XP,
        Item
    }

    [SerializeField]
    private Reward reward = new Reward();
    [SerializeField]
    private HighlightTypes highlightType;
    [SerializeField]
    private HighlightableObjectTypes leftHighlight;
    [SerializeField]
    private HighlightableObjectTypes rightHighlight;
    /// <summary>
    /// The item shown when a highlight is an item.
    /// </summary>
    [SerializeField]
    private string leftItemHighlight = string.Empty;
    [SerializeField]
    private string rightItemHighlight = string.Empty;

    public Reward Reward
    {
        get { return reward; }
    }

    public HighlightTypes HighlightType
    {
        get { return highlightType; }
    }

    /// <summary>
    /// The highlight of a single reward, or the left one of two.
    /// </summary>
    public HighlightableObjectTypes LeftHighlight
    {
        get { return leftHighlight; }
    }

    public HighlightableObjectTypes RightHighlight
    {
        get { return rightHighlight; }
    }

    public string LeftItemHighlight
    {
        get { return leftItemHighlight; }
    }

    public string RightItemHighlight
    {
        get { return rightItemHighlight; }
    }
}
