using UnityEngine;

/// <summary>
/// The voucher view of the settings tab: the player types a voucher code and redeems it.
/// </summary>
public class VouchersTab : UIObject
{
	#region Variables

	private UIInput codeInput;

	#endregion

	#region Initialization

	/// <summary>
	/// The view caches its parts when it is first shown, as the settings tab does not set it up.
	/// </summary>
	protected override void Initialize()
	{
		base.Initialize();
		base.InitializeBase();

		codeInput = CachedTransform.FindChild("Content/Input").GetComponent<UIInput>();
	}

	#endregion

	#region Visibility

	public override void Enable()
	{
		base.Enable();

		codeInput.value = string.Empty;
	}

	#endregion

	#region Vouchers

	/// <summary>
	/// Redeems the typed code; an empty code is reported as incomplete.
	/// </summary>
	public void Redeem()
	{
		string code = codeInput.value.Trim().ToUpper();

		if (string.IsNullOrEmpty(code))
		{
			((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(FeedbackMessage.MessageTypes.VoucherIncomplete);
			Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);
			return;
		}

		Manager<VoucherManager>.Instance.RedeemVoucher(code);
	}

	/// <summary>
	/// Back to the settings.
	/// </summary>
	public void Back()
	{
		Manager<MenuManager>.Instance.InventoryPopup.Tabs[InventoryPopup.TabPaths.SettingsTab].ResetTab();
	}

	#endregion
}
