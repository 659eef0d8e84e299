/*
 * Presents one bank deposit offer and carries out the deposit. Initialize fills the labels from a
 * BankData. StoreGems charges the gems, hands the offer to the bank system, opens the bank popup,
 * saves and schedules a completion notification.
 */
using UnityEngine;

public class BankOption : UIObject {
	private BankData option;

	#region Accessors

		public BankData Option { get { return option; } }

	#endregion

	/// <summary>
	/// Must run before the other methods, because it calls InitializeBase itself. Rent is a
	/// multiplier: a Rent of 1.25 gives 125 - 100 = 25 and the label "+25%".
	/// </summary>
	public void Initialize(BankData _option) {
		InitializeBase();
		option = _option;

		CachedTransform.FindChild("ProfitInfo/ProfitContent/ProfitLabel").GetComponent<UILabel>().text = option.Profit.ToString();
		CachedTransform.FindChild("DealInfo/TimeInfo/Label").GetComponent<UILabel>().text = string.Format("{0} {1}", option.MostSignificantTime, option.MostSignificantTimescale);
		CachedTransform.FindChild("DealInfo/TimeInfo").GetComponent<CenterContent>().Center();
		CachedTransform.FindChild("DealInfo/PercentageLabel").GetComponent<UILabel>().text = string.Format("+{0}%", Mathf.RoundToInt((option.Rent * 100) - 100));
		CachedTransform.FindChild("DealInfo/DepositButton/Price").GetComponent<UILabel>().text = option.AmountOfGems.ToString();
	}

	public void StoreGems() {
		// Returns at once when the currency transaction reports failure, so nothing is stored,
		// saved or scheduled.
		if (!Manager<DataManager>.Instance.PlayerData.Currency.HandleTransaction(Currency.Types.Gems, option.AmountOfGems)) { return; }

		Manager<GameManager>.Instance.BankSystem.StoreGems(option);

		Manager<MenuManager>.Instance.Set<Popup>("BankPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);

		HandleData.SaveGame();

		Manager<NotificationManager>.Instance.AddScheduleNotification(ScheduledNotification.NotificationType.BankingComplete, option.Duration, true);
	}

	public void UpdateOption() {
		CachedTransform.FindChild("ProfitInfo/ProfitContent").GetComponent<CenterContent>().Center();
	}
}
