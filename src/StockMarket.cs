using System;
using UnityEngine;

/// <summary>
/// A stock market whose share value moves between its minimum and maximum: every update interval
/// the value takes a new step, the same for every player at the same time, so it needs no saving.
/// </summary>
[Serializable]
public class StockMarket
{
    /// <summary>
    /// The market's price graph: the line (a scene object) and the base line, the value the graph
    /// is drawn against.
    /// </summary>
    [Serializable]
    public class Graph
    {
        [SerializeField]
        private StockGraphVisual visual;

        private int baseLine;
        private StockMarket market;

        /// <summary>
        /// The line, drawn up to the market's current value.
        /// </summary>
        public StockGraphVisual Visual
        {
            get
            {
                visual.UpdateGraph(market);
                return visual;
            }
        }

        public int BaseLine
        {
            get { return baseLine; }
        }

        public StockMarket Market
        {
            set { market = value; }
        }

        /// <summary>
        /// The market's current value becomes the base line (after buying or selling).
        /// </summary>
        public void UpdateBaseLine()
        {
            baseLine = market.CurrentValue;
        }
    }

    [SerializeField]
    private string id = string.Empty;
    [SerializeField]
    private string name = string.Empty;
    [SerializeField]
    private int minValue = 10;
    [SerializeField]
    private int maxValue = 100;
    /// <summary>
    /// Seconds between two steps of the value.
    /// </summary>
    [SerializeField]
    private int updateInterval = 60;
    /// <summary>
    /// The largest step, as a part of the range.
    /// </summary>
    [SerializeField]
    private float volatility = 0.1f;
    [SerializeField]
    private Graph stockGraph = new Graph();

    public string ID
    {
        get { return id; }
    }

    public string Name
    {
        get { return name; }
    }

    public int MinValue
    {
        get { return minValue; }
    }

    public int MaxValue
    {
        get { return maxValue; }
    }

    public int UpdateInterval
    {
        get { return updateInterval; }
    }

    public Graph StockGraph
    {
        get
        {
            stockGraph.Market = this;
            return stockGraph;
        }
    }

    /// <summary>
    /// The value now: a walk from the middle of the range over the steps of the last day, each
    /// step drawn from the market ID and the step's number, and kept within the range.
    /// </summary>
    public int CurrentValue
    {
        get { return GetValue(0); }
    }

    /// <summary>
    /// The value the given number of steps ago (0: the current value).
    /// </summary>
    public int GetValue(int stepsAgo)
    {
        long step = (long)(TimeData.LocalTime - TimeData.Epoch).TotalSeconds / Math.Max(1, updateInterval) - stepsAgo;
        int steps = Math.Max(1, 86400 / Math.Max(1, updateInterval));
        float value = (minValue + maxValue) * 0.5f;
        int seed = 0;
        foreach (char c in id)
            seed = unchecked(seed * 31 + c);

        for (long s = step - steps + 1; s <= step; s++)
        {
            System.Random random = new System.Random(unchecked(seed * 31 + (int)s));
            value = Mathf.Clamp(value + (float)(random.NextDouble() * 2.0 - 1.0) * volatility * (maxValue - minValue), minValue, maxValue);
        }
        return Mathf.RoundToInt(value);
    }
}
