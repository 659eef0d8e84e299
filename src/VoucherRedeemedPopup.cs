using UnityEngine;

/// <summary>
/// Shows what a redeemed voucher gave; the reward was handed out when the voucher was redeemed.
/// </summary>
public class VoucherRedeemedPopup : RewardPopup
{
	#region Variables

	private Voucher voucher;

	#endregion

	#region Properties

	public Voucher Voucher
	{
		set
		{
			voucher = value;
		}
	}

	#endregion

	#region Visibility

	public override void Enable()
	{
		base.Enable();

		UpdateRewards(voucher != null ? voucher.Reward : null, true, false);
	}

	#endregion
}
