/*
 * Looks up a voucher by its exact code and refuses it with a feedback message when it is missing,
 * already redeemed, expired or not yet active. Otherwise it hands out the reward, marks the
 * voucher redeemed, shows the redeemed popup and saves. Only the redeemed state persists: the IDs
 * of redeemed vouchers go into a "Redeemed" list, and SetData flags each voucher whose ID appears
 * there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Vouchers: rewards redeemed once, by a code or for registering with Facebook.
/// </summary>
public class VoucherManager : Manager<VoucherManager>
{
	#region Fields
	[SerializeField] private List<Voucher> vouchers = new List<Voucher>();
	#endregion

	#region Properties
	public List<Voucher> Vouchers { get { return vouchers; } }
	#endregion

	#region Methods
	/// <summary>
	/// Redeems the voucher with the code once, while it runs; the feedback message tells why a
	/// code is refused.
	/// </summary>
	public void RedeemVoucher(string code)
	{
		// The match is exact and case-sensitive, and VouchersTab trims and upper-cases typed
		// codes, so only upper-case IDs can be reached from there.
		Voucher voucher = vouchers.Find(v => v.ID == code);
		FeedbackMessage.MessageTypes? refusal = null;

		// The first check that fails decides the message, so a redeemed voucher that has also
		// expired is reported as redeemed.
		if (voucher == null)
			refusal = FeedbackMessage.MessageTypes.VoucherNotFound;
		else if (voucher.IsRedeemed)
			refusal = FeedbackMessage.MessageTypes.VoucherRedeemed;
		else if (voucher.IsExpired)
			refusal = FeedbackMessage.MessageTypes.VoucherExpired;
		else if (!voucher.IsActive)
			refusal = FeedbackMessage.MessageTypes.VoucherInactive;

		if (refusal != null)
		{
			((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(refusal.Value);
			Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);
			return;
		}

		voucher.HandleReward();
		voucher.IsRedeemed = true;

		((VoucherRedeemedPopup)Manager<MenuManager>.Instance.Get<Popup>("VoucherRedeemedPopup")).Voucher = voucher;
		Manager<MenuManager>.Instance.Set<Popup>("VoucherRedeemedPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Hide);

		// Saving right away keeps the redemption even if the game stops before its next save.
		HandleData.SaveGame();
	}
	#endregion

	#region SaveData
	protected override void SetData()
	{
		ArrayList redeemed = Manager<VoucherManager>.saveData.GetArrayList("Redeemed");
		vouchers.HandleAction(v => redeemed.Contains(v.ID), v => v.IsRedeemed = true);
	}

	public override void GetData(Hashtable data)
	{
		ArrayList redeemed = new ArrayList();
		vouchers.HandleAction(v => v.IsRedeemed, v => redeemed.Add(v.ID));

		Manager<VoucherManager>.saveData.SetIf("Redeemed", redeemed, redeemed.Count > 0);
		base.GetData(data);
	}
	#endregion
}
