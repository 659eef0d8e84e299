using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The stock markets (whose share value moves over time) and the shares the player owns in each;
/// the market the player opened is the selected one.
/// </summary>
public class StockManager : Manager<StockManager>
{
	#region Fields
	[SerializeField] private List<StockMarket> stockMarkets = new List<StockMarket>();
	[SerializeField] private List<Stock> stocks = new List<Stock>();

	private string selectedMarket = string.Empty;
	private int gemsReceivedInSession;
	#endregion

	#region Properties
	/// <summary>
	/// The ID of the market the stock market popup shows; the first market until one is chosen.
	/// </summary>
	public string SelectedMarket { get { return string.IsNullOrEmpty(selectedMarket) && stockMarkets.IsFilled() ? stockMarkets[0].ID : selectedMarket; } set { selectedMarket = value; } }

	/// <summary>
	/// Gems earned by selling shares this session, told in the story notification.
	/// </summary>
	public int GemsReceivedInSession { get { return gemsReceivedInSession; } set { gemsReceivedInSession = value; } }
	#endregion

	#region Methods
	public StockMarket GetStockMarketByID(string id)
	{
		return stockMarkets.Find(m => m.ID == id);
	}

	/// <summary>
	/// The player's shares in the market with this ID.
	/// </summary>
	public Stock GetStockByID(string id)
	{
		return stocks.Find(s => s.ID == id);
	}

	/// <summary>
	/// A new game owns no shares.
	/// </summary>
	public override void NewGame()
	{
		base.NewGame();

		stocks.HandleAction(s => s.Amount.IsPositive(), s => s.RemoveStock(s.Amount));
		gemsReceivedInSession = 0;
	}
	#endregion

	#region SaveData
	protected override void SetData()
	{
		foreach (object entry in Manager<StockManager>.saveData.GetArrayList("Stocks"))
		{
			Hashtable stockData = entry.ToHashtable();
			Stock stock = GetStockByID(stockData.Get("ID"));

			if (stock != null)
				stock.SetData(stockData);
		}
	}

	public override void GetData(Hashtable data)
	{
		ArrayList stockList = new ArrayList();
		stocks.HandleAction(s => s.Amount.IsPositive(), s => stockList.Add(s.GetData()));

		Manager<StockManager>.saveData.Set("Stocks", stockList);
		base.GetData(data);
	}
	#endregion
}
