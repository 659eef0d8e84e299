/*
 * Lets the player buy shares in the selected stock market with gems, sell all of them back, and
 * view the market's price graph. InitializeBase caches the child transforms and labels once.
 * Enable picks the market named by StockManager.SelectedMarket and shows either the buy panel or
 * the sell panel, depending on whether any shares are owned. A coroutine then refreshes the
 * labels, graph mesh, pen and baseline on a timer until Disable stops it. amount is the pending
 * buy quantity; IncAmount and DecAmount adjust it, and it is reset after each sale.
 */
using System.Collections;
using UnityEngine;

public class StockMarketPopup:Popup
{
	/// <summary>
	/// The profit label uses the first colour for zero or positive profit and the second for a
	/// loss.
	/// </summary>
	[SerializeField]
	private Color profitColor=new Color(90f/255f, 190f/255f, 0f);

	[SerializeField]
	private Color lossColor=new Color(1f, 35f/255f, 0f);

	private StockMarket stockMarket;

	private UILabel priceLabel;

	private UILabel amountLabel;

	private UILabel profitLabel;

	private UILabel purchasePriceLabel;

	private UILabel sellingPriceLabel;

	private LocalizedObject marketLocalizedObject;

	private LocalizedObject totalLocalizedObject;

	private LocalizedObject sellContentLocalizedObject;

	private UILabel graphicsAverageValue;

	private UILabel graphicsMaxValue;

	private UILabel graphicsMinValue;

	private int amount;

	/// <summary>
	/// Resting heights of the pen and baseline, read once in InitializeBase; later positions are
	/// offsets from these values, so repeated updates do not add up.
	/// </summary>
	private float penStartHeight;

	private float baselineStartHeight;

	private Button buyStockButton;

	public override void InitializeBase()
	{
		base.InitializeBase();
		cachedTransforms.Add("PopupBackGround", cachedTransforms["PopupPanel"].FindChild("Content/PopupBackground"));
		cachedTransforms.Add("BuyStockContent", cachedTransforms["PopupPanel"].FindChild("Content/BuyStockContent"));
		cachedTransforms.Add("SellStockContent", cachedTransforms["PopupPanel"].FindChild("Content/SellStockContent"));
		cachedTransforms.Add("StockPriceLabel", cachedTransforms["BuyStockContent"].FindChild("BuyInfo/Price/Title"));
		cachedTransforms.Add("StockMarketLabel", cachedTransforms["PopupBackGround"].FindChild("Top/Title"));
		cachedTransforms.Add("StockMarketAmount", cachedTransforms["BuyStockContent"].FindChild("BuyInfo/BuyAmount/Title"));
		cachedTransforms.Add("StockMarketProfit", cachedTransforms["SellStockContent"].FindChild("SellInfo/Price/Title"));
		cachedTransforms.Add("StockMarketPurchasePrice", cachedTransforms["SellStockContent"].FindChild("SellInfo/SellStats/Prices/Title1"));
		cachedTransforms.Add("StockMarketSellingPrice", cachedTransforms["SellStockContent"].FindChild("SellInfo/SellStats/Prices/Title2"));
		cachedTransforms.Add("StockMarketTotal", cachedTransforms["SellStockContent"].FindChild("SellInfo/Background/Body/Title"));
		cachedTransforms.Add("StockMarketSellContent", cachedTransforms["SellStockContent"].FindChild("SellInfo/Background/Title/Title"));
		cachedTransforms.Add("StockGraphicsAverageValue", cachedTransforms["PopupBackGround"].FindChild("Center/CenterPanel/Values/AverageValue"));
		cachedTransforms.Add("StockGraphicsMaxValue", cachedTransforms["PopupBackGround"].FindChild("Center/CenterPanel/Values/MaxValue"));
		cachedTransforms.Add("StockGraphicsMinValue", cachedTransforms["PopupBackGround"].FindChild("Center/CenterPanel/Values/MinValue"));
		cachedTransforms.Add("StockMarketIcon", cachedTransforms["PopupBackGround"].FindChild("Top/Icon"));
		cachedTransforms.Add("GraphicsPen", cachedTransforms["PopupBackGround"].FindChild("Center/CenterPanel/StockHistory/pen"));
		cachedTransforms.Add("GraphVisual", cachedTransforms["PopupBackGround"].FindChild("Center/CenterPanel/StockHistory/GraphVisual"));
		cachedTransforms.Add("BaseLine", cachedTransforms["PopupBackGround"].FindChild("Center/CenterPanel/StockHistory/baseline"));
		priceLabel=cachedTransforms["StockPriceLabel"].GetComponent<UILabel>();
		amountLabel=cachedTransforms["StockMarketAmount"].GetComponent<UILabel>();
		profitLabel=cachedTransforms["StockMarketProfit"].GetComponent<UILabel>();
		purchasePriceLabel=cachedTransforms["StockMarketPurchasePrice"].GetComponent<UILabel>();
		sellingPriceLabel=cachedTransforms["StockMarketSellingPrice"].GetComponent<UILabel>();
		marketLocalizedObject=cachedTransforms["StockMarketLabel"].GetComponent<LocalizedObject>();
		totalLocalizedObject=cachedTransforms["StockMarketTotal"].GetComponent<LocalizedObject>();
		sellContentLocalizedObject=cachedTransforms["StockMarketSellContent"].GetComponent<LocalizedObject>();
		buyStockButton=cachedTransforms["BuyStockContent"].FindChild("BuyInfo/BuyButton").GetComponent<Button>();
		graphicsAverageValue=cachedTransforms["StockGraphicsAverageValue"].GetComponent<UILabel>();
		graphicsMaxValue=cachedTransforms["StockGraphicsMaxValue"].GetComponent<UILabel>();
		graphicsMinValue=cachedTransforms["StockGraphicsMinValue"].GetComponent<UILabel>();
		penStartHeight=cachedTransforms["GraphicsPen"].localPosition.y;
		baselineStartHeight=cachedTransforms["BaseLine"].localPosition.y;
	}

	public override void Enable()
	{
		base.Enable();
		amount=0;
		stockMarket=Manager<StockManager>.Instance.GetStockMarketByID(Manager<StockManager>.Instance.SelectedMarket);
		SetStockIcon(stockMarket.Name);
		// Owning any shares shows the sell panel, otherwise the buy panel; only one of the two is
		// active at a time.
		bool ownsShares=Manager<StockManager>.Instance.GetStockByID(stockMarket.ID).Amount.IsPositive();
		cachedTransforms["BuyStockContent"].gameObject.SetActive(!ownsShares);
		cachedTransforms["SellStockContent"].gameObject.SetActive(ownsShares);
		StartCoroutine("UpdateStockInfo");
	}

	public override void Disable()
	{
		base.Disable();
		StopCoroutine("UpdateStockInfo");
	}

	public void IncAmount()
	{
		Stock stockByID=Manager<StockManager>.Instance.GetStockByID(stockMarket.ID);
		// If the shares owned already reach the cap, room is zero or less and the amount is pinned
		// there.
		int room=stockByID.MaxOwnedStocks-stockByID.Amount;
		// Example: with a cap of 10, 7 owned and amount at 3, amount becomes 4 and is then cut
		// back to the room of 3.
		amount++;
		amount=Mathf.Min(amount, room);
		UpdateAmount();
	}

	public void DecAmount()
	{
		amount--;
		amount=Mathf.Max(amount, 0);
		UpdateAmount();
	}

	public void BuyStocks()
	{
		// Nothing happens with no pending amount; UpdateAmount also disables the buy button in
		// that case.
		if (amount==0)
		{
			return;
		}
		// The cost is the pending amount times the current value, so 4 shares at 25 cost 100 gems.
		int price=amount*stockMarket.CurrentValue;
		PlayerData playerData=Manager<DataManager>.Instance.PlayerData;
		// The shares are added and the panel switches to selling only when HandleTransaction
		// returns true; otherwise nothing changes.
		if (playerData.Currency.Gems.HandleTransaction(price))
		{
			Manager<StockManager>.Instance.GetStockByID(stockMarket.ID).AddStock(amount);
			// The market graph's baseline is recalculated after the stock changes, then the
			// popup's baseline is redrawn from the new average buy price.
			stockMarket.StockGraph.UpdateBaseLine();
			UpdateSellStats();
			UpdateBaseLine();
			cachedTransforms["BuyStockContent"].gameObject.SetActive(false);
			cachedTransforms["SellStockContent"].gameObject.SetActive(true);
			StartCoroutine("UpdateStockInfo");
			HandleData.SaveGame();
		}
	}

	public void SellStocks()
	{
		Stock stockByID=Manager<StockManager>.Instance.GetStockByID(stockMarket.ID);
		// Every owned share is sold at the current value, so 3 shares at 12 pay 36 gems.
		int gems=stockByID.Amount*stockMarket.CurrentValue;
		Manager<StockManager>.Instance.GemsReceivedInSession+=gems;
		PlayerData playerData=Manager<DataManager>.Instance.PlayerData;
		playerData.Currency.Gems.Add(gems);
		// Profit must be computed before RemoveStock, since both formulas read the owned amount.
		// Normally it is (current value minus average buy price) times the amount: an average of
		// 10, a value of 12 and 3 shares give 6. With the build profile's
		// AlwaysProfitAtTheStockMarket set, it is instead 1.2 times the purchase cost, 36 here,
		// whatever the current value.
		int profit=BuildProfile.Instance.AlwaysProfitAtTheStockMarket?(int)((float)stockByID.AverageBuyPrice*(float)stockByID.Amount*1.2f):(stockMarket.CurrentValue-stockByID.AverageBuyPrice)*stockByID.Amount;
		Manager<AchievementsManager>.Instance.HandleStockMarketProfit(profit);
		Manager<DailyChallengeManager>.Instance.UpdateObjectives(DailyChallengeObjective.ObjectiveTypes.StockMarketProfit, DailyChallengeObjective.UpdateTypes.Add, profit);
		stockByID.RemoveStock(stockByID.Amount);
		stockMarket.StockGraph.UpdateBaseLine();
		amount=0;
		UpdateAmount();
		UpdateBaseLine();
		cachedTransforms["BuyStockContent"].gameObject.SetActive(true);
		cachedTransforms["SellStockContent"].gameObject.SetActive(false);
		// The notification carries the running session total, not just the gems from this sale.
		Manager<NotificationManager>.Instance.AddStoryNotification(StoryNotification.NotificationType.StockMarket, Manager<StockManager>.Instance.GemsReceivedInSession);
		HandleData.SaveGame();
	}

	private IEnumerator UpdateStockInfo()
	{
		// The loop runs until StopCoroutine in Disable; UpdateMesh must run before
		// UpdatePenHeight, which reads the mesh that UpdateMesh copies in.
		while (true)
		{
			marketLocalizedObject.UpdateLabel(string.Empty, stockMarket.Name.ToUpper());
			UpdateAmount();
			UpdateSellStats();
			UpdateGraphicsValues();
			UpdateMesh();
			UpdatePenHeight();
			UpdateBaseLine();
			// Example: an UpdateInterval of 4 gives a refresh every 3 seconds.
			yield return new WaitForSeconds(1f+stockMarket.UpdateInterval/2f);
		}
	}

	private void UpdateAmount()
	{
		int price=amount*stockMarket.CurrentValue;
		amountLabel.text=amount.ToString();
		priceLabel.text=price.ToString();
		// The buy button is enabled only while the pending amount is positive.
		buyStockButton.UpdateState(amount.IsPositive()?Button.States.Normal:Button.States.Disabled);
	}

	private void UpdateSellStats()
	{
		Stock stockByID=Manager<StockManager>.Instance.GetStockByID(stockMarket.ID);
		// The purchase price is the average buy price times the shares owned; the selling price
		// uses the current value instead.
		purchasePriceLabel.text=(stockByID.AverageBuyPrice*stockByID.Amount).ToString();
		sellingPriceLabel.text=(stockMarket.CurrentValue*stockByID.Amount).ToString();
		int profit=BuildProfile.Instance.AlwaysProfitAtTheStockMarket?(int)((float)stockByID.AverageBuyPrice*(float)stockByID.Amount*1.2f):(stockMarket.CurrentValue-stockByID.AverageBuyPrice)*stockByID.Amount;
		// The label shows only the size of the profit; its sign picks the PROFIT or LOSS text and
		// the colour, with zero counted as profit.
		profitLabel.text=Mathf.Abs(profit).ToString();
		string key=(profit>=0)?"PROFIT":"LOSS";
		sellContentLocalizedObject.UpdateLabel(string.Empty, sellContentLocalizedObject.GetString(key).ToLower());
		totalLocalizedObject.UpdateLabel(string.Empty, totalLocalizedObject.GetString(key).ToUpper());
		profitLabel.color=((profit>=0)?profitColor:lossColor);
		profitLabel.cachedTransform.parent.GetComponent<CenterContent>().Center();
	}

	private void UpdateGraphicsValues()
	{
		int maxValue=stockMarket.MaxValue;
		int minValue=stockMarket.MinValue;
		// The average uses integer division, so a max of 31 and a min of 10 show 20.
		graphicsAverageValue.text=((maxValue+minValue)/2).ToString();
		graphicsMaxValue.text=maxValue.ToString();
		graphicsMinValue.text=minValue.ToString();
	}

	private void UpdateMesh()
	{
		MeshFilter graphFilter=cachedTransforms["GraphVisual"].GetComponent<MeshFilter>();
		graphFilter.mesh=stockMarket.StockGraph.Visual.GetComponent<MeshFilter>().mesh;
	}

	private void SetStockIcon(string iconName)
	{
		// Only the child whose object name equals the market name is shown; if no child matches,
		// no icon is shown.
		for (int i=0; i<cachedTransforms["StockMarketIcon"].childCount; i++)
		{
			cachedTransforms["StockMarketIcon"].GetChild(i).gameObject.SetActive(cachedTransforms["StockMarketIcon"].GetChild(i).gameObject.name==iconName);
		}
	}

	private void UpdatePenHeight()
	{
		if (stockMarket==null)
		{
			return;
		}
		MeshFilter graphFilter=cachedTransforms["GraphVisual"].GetComponent<MeshFilter>();
		// The pen sits above its resting height by the y of the graph mesh's second-to-last vertex
		// plus the line width.
		cachedTransforms["GraphicsPen"].localPosition=new Vector3(cachedTransforms["GraphicsPen"].localPosition.x, penStartHeight+graphFilter.mesh.vertices[graphFilter.mesh.vertices.Length-2].y+StockGraphVisual.LINE_WIDTH, cachedTransforms["GraphicsPen"].localPosition.z);
	}

	private void UpdateBaseLine()
	{
		// The average buy price is mapped onto a graph 0.9 units high between the market's min and
		// max. Example: a min of 10, a max of 30 and an average of 20 give 0.9 / 20 * 10 = 0.45
		// above the resting height.
		float graphHeight=0.9f;
		int averageBuyPrice=Manager<StockManager>.Instance.GetStockByID(stockMarket.ID).AverageBuyPrice;
		// A zero average buy price hides the baseline and leaves it at its resting height.
		cachedTransforms["BaseLine"].gameObject.SetActive(averageBuyPrice!=0);
		float baseLineHeight=baselineStartHeight;
		if (averageBuyPrice!=0)
		{
			baseLineHeight=baselineStartHeight+graphHeight/(float)(stockMarket.MaxValue-stockMarket.MinValue)*(float)(averageBuyPrice-stockMarket.MinValue);
		}
		cachedTransforms["BaseLine"].localPosition=new Vector3(cachedTransforms["BaseLine"].localPosition.x, baseLineHeight+StockGraphVisual.LINE_WIDTH, cachedTransforms["BaseLine"].localPosition.z);
		MeshFilter baseLineFilter=cachedTransforms["BaseLine"].GetComponent<MeshFilter>();
		// The baseline mesh gets one of two texture regions, one when the current value is below
		// the average buy price and the other otherwise; uvs matches the mesh's UV count, and only
		// its first four entries are set.
		Vector2[] uvs=new Vector2[baseLineFilter.mesh.uv.Length];
		if (stockMarket.CurrentValue<averageBuyPrice)
		{
			uvs[0]=new Vector2(0f, 0.3125f);
			uvs[1]=new Vector2(0.0625f, 0.3125f);
			uvs[2]=new Vector2(0.0625f, 0.25f);
			uvs[3]=new Vector2(0f, 0.25f);
		}
		else
		{
			uvs[0]=new Vector2(0.5f, 0.4375f);
			uvs[1]=new Vector2(0.5625f, 0.4375f);
			uvs[2]=new Vector2(0.5625f, 0.375f);
			uvs[3]=new Vector2(0.5f, 0.375f);
		}
		baseLineFilter.mesh.uv=uvs;
	}
}
