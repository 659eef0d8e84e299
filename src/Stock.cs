using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The player's shares in one stock market: how many, at what average price, and at most how many.
/// </summary>
[Serializable]
public class Stock
{
    [SerializeField]
    private string id = string.Empty;
    [SerializeField]
    private int maxOwnedStocks = 100;

    private int amount;
    private int averageBuyPrice;

    /// <summary>
    /// The ID of the market the shares are in.
    /// </summary>
    public string ID
    {
        get { return id; }
    }

    public int Amount
    {
        get { return amount; }
    }

    public int AverageBuyPrice
    {
        get { return averageBuyPrice; }
    }

    public int MaxOwnedStocks
    {
        get { return maxOwnedStocks; }
    }

    /// <summary>
    /// Buys shares at the market's current value; the average price takes them in.
    /// </summary>
    public void AddStock(int addedAmount)
    {
        if (!addedAmount.IsPositive())
            return;

        int price = Manager<StockManager>.Instance.GetStockMarketByID(id).CurrentValue;
        averageBuyPrice = Mathf.RoundToInt((float)(averageBuyPrice * amount + price * addedAmount) / (amount + addedAmount));
        amount += addedAmount;
    }

    /// <summary>
    /// Sells shares; with none left the average price starts over.
    /// </summary>
    public void RemoveStock(int removedAmount)
    {
        amount = (amount - removedAmount).Min(0);

        if (amount.IsNeutral())
            averageBuyPrice = 0;
    }

    #region Data
    public void SetData(Hashtable data)
    {
        amount = HandleData.StringToInt(0, data.Get("Amount")).Max(maxOwnedStocks);
        averageBuyPrice = HandleData.StringToInt(0, data.Get("AverageBuyPrice"));
    }

    public Hashtable GetData()
    {
        Hashtable data = new Hashtable();
        data.Set("ID", id);
        data.Set("Amount", amount);
        data.Set("AverageBuyPrice", averageBuyPrice);
        return data;
    }
    #endregion
}
