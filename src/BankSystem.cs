using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The bank: the player deposits gems on one of the banking deals, and once the deal's time
/// (a Banking time event) has run out the gems come back with interest. Only one deposit runs at
/// a time. The deals are the ones on the banking options prefab.
/// </summary>
public class BankSystem : SavableHashtableSystem
{
	#region Variables
	private const string OPTIONS_PATH = "Data/Bank/BankingOptions";

	[SerializeField] private List<BankData> bankingOptions = new List<BankData>();

	private bool optionsLoaded;
	private int selectedIndex;
	private TimeEvent timeEvent;
	#endregion

	#region Properties
	public List<BankData> BankingOptions
	{
		get
		{
			if (!optionsLoaded)
			{
				optionsLoaded = true;
				BankSystem options = Resources.Load<BankSystem>(OPTIONS_PATH);
				if (options != null)
				{
					bankingOptions = new List<BankData>(options.bankingOptions);
				}
			}
			return bankingOptions;
		}
	}

	/// <summary>
	/// The running deposit's time event; set and cleared by the event itself.
	/// </summary>
	public TimeEvent TimeEvent
	{
		get { return timeEvent; }
		set { timeEvent = value; }
	}

	/// <summary>
	/// The deal of the running (or last) deposit.
	/// </summary>
	public BankData SelectedOption
	{
		get { return BankingOptions[Mathf.Min(selectedIndex, BankingOptions.Count - 1)]; }
	}

	/// <summary>
	/// Gems can be deposited while no deposit runs.
	/// </summary>
	public bool CanStore
	{
		get { return timeEvent == null; }
	}

	/// <summary>
	/// The deposit's time is up, so the gems and interest can be collected.
	/// </summary>
	public bool CanWithdraw
	{
		get { return timeEvent != null && timeEvent.Complete; }
	}

	public string TimeRemaining
	{
		get { return timeEvent != null ? timeEvent.TimeFormatted : string.Empty; }
	}
	#endregion

	#region Functions
	/// <summary>
	/// Starts a deposit on the deal (five seconds long with the profile's FiveSecondBanking); the
	/// gems were paid already.
	/// </summary>
	public void StoreGems(BankData option)
	{
		if (!CanStore)
		{
			return;
		}

		selectedIndex = Mathf.Max(0, BankingOptions.IndexOf(option));
		// A test build's profile can run every deal in five seconds.
		Manager<EventManager>.Instance.AddEvent(TimeData.DateAndTime, BuildProfile.Instance.FiveSecondBanking ? 5 : option.Duration, TimeEvent.TimeEventTypes.Banking, "BANKING");
	}

	/// <summary>
	/// Pays out a finished deposit: the deposit plus interest; the interest counts as banking
	/// profit for the daily challenges.
	/// </summary>
	public void RetrieveGems()
	{
		if (!CanWithdraw)
		{
			return;
		}

		BankData option = SelectedOption;
		Manager<DataManager>.Instance.PlayerData.Currency.Gems.Add(option.Profit);
		Manager<DailyChallengeManager>.Instance.UpdateObjectives(DailyChallengeObjective.ObjectiveTypes.BankingProfit, DailyChallengeObjective.UpdateTypes.Add, option.Profit - option.AmountOfGems, null);

		timeEvent.ManualComplete();
		HandleData.SaveGame();
	}
	#endregion

	#region SaveData
	protected override void SetData()
	{
		selectedIndex = HandleData.StringToInt(0, saveData.Get("SelectedOption"));
	}

	public override void GetData(Hashtable data)
	{
		saveData.SetIf("SelectedOption", selectedIndex, timeEvent != null && selectedIndex > 0);
		base.GetData(data);
	}
	#endregion
}
