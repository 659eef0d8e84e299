/*
 * Shows a localized feedback popup chosen from MessageTypes and, when the player continues or
 * closes it, runs a follow-up action for some types. UpdateMessage has to run before the popup is
 * used: it stores the type that Continue and Close switch on, and uses the enum name as the
 * localization key. One group of types localizes title, message (with format arguments) and button
 * separately. ReadCollectable turns all three localizers off, and every other type hands the key
 * to the base string overload.
 */
using UnityEngine;

public class FeedbackMessage : Message
{
	public enum MessageTypes
	{
		ItemBought,
		InventoryFull,
		SiloFull,
		NotEnoughGems,
		NotEnoughPearls,
		NotEnoughSpeedUps,
		PurchaseSuccessfulGems,
		PurchaseSuccessfulPearls,
		PurchaseFailed,
		About,
		FirstiOSNotification,
		SecondiOSNotification,
		iOSAnalyticsInformation,
		AlreadyBoughtClothing,
		FirstTimeNoStamina,
		FirstTimeNoWater,
		NoConnection,
		NoDropLocation,
		VoucherInactive,
		VoucherExpired,
		VoucherRedeemed,
		VoucherNotFound,
		VoucherIncomplete,
		Shared,
		FBRequestReceived,
		SpeedUpsLimitReached,
		ItemTransferred,
		AlreadyBoughtEquipment,
		SendGiftSuccessful,
		SendGiftFailed,
		ItemTransferredForQuest,
		IrcConnectionError,
		IrcChannelError,
		IrcChannelFull,
		IrcNicknameError,
		InviteFriendsSingle,
		InviteFriendsMultiple,
		InviteFriendsOverflow,
		InviteFriendsNoFriends,
		FacebookSendNoFriends,
		Controls,
		NotEnoughGemsPremium,
		BecomeVIPPlatypus,
		DownloadPlatypusDLC,
		PurchaseSuccessfulSpeedups,
		ReadCollectable,
		ExchangeSuccessfulGems,
		ExchangeSuccessfulPearls
	}
	
	/// <summary>
	/// Stays InventoryFull until UpdateMessage sets it, and Continue and Close read whatever value
	/// is current.
	/// </summary>
	private MessageTypes messageType = MessageTypes.InventoryFull;
	
	public MessageTypes MessageType {

		get {

			return messageType;
		}
	}
	
	public override void InitializeBase()
	{
		base.InitializeBase();
									
		// Both lookups use the same child of the "PopupPanel" entry, which must be present in
		// cachedTransforms after the base call.
		buttonLabel = cachedTransforms["PopupPanel"].FindChild("Content/ContinueButton/Title").GetComponent<UILabel>();
		buttonLocalizedObject = cachedTransforms["PopupPanel"].FindChild("Content/ContinueButton/Title").GetComponent<LocalizedObject>();
	}
	
	public void UpdateMessage(MessageTypes _messageType, params object[] objects)
	{
		messageType = _messageType;
		
		// The enum name is the key, so SiloFull looks up "SiloFull".
		string messageKey = messageType.ToString();
		
		// These are re-enabled on every call because an earlier ReadCollectable call on this
		// instance leaves them disabled.
		titleLocalizedObject.enabled = true;
		messageLocalizedObject.enabled = true;
		buttonLocalizedObject.enabled = true;
		
		switch (messageType) {
			case MessageTypes.SiloFull:
			case MessageTypes.PurchaseSuccessfulGems:
			case MessageTypes.PurchaseSuccessfulPearls:
			case MessageTypes.About:
			case MessageTypes.InviteFriendsSingle:
			case MessageTypes.InviteFriendsMultiple:
			case MessageTypes.InviteFriendsOverflow:
			case MessageTypes.FirstTimeNoStamina:
			case MessageTypes.FirstTimeNoWater:
			case MessageTypes.PurchaseSuccessfulSpeedups:
				UpdateLocalizedTitle(messageKey);
				// Only this group passes the params arguments on; the default path ignores them.
				UpdateLocalizedMessage(messageKey, objects);
				UpdateLocalizedButton(messageKey);
			break;
			case MessageTypes.ReadCollectable:
				titleLocalizedObject.enabled = false;
				messageLocalizedObject.enabled = false;
				buttonLocalizedObject.enabled = false;
			break;
			default:
				UpdateMessage(messageKey);
			break;
		}
	}
	
	public override void Continue()
	{
		// The base Continue runs first, and the type-specific follow-up comes after it.
		base.Continue();
		
		switch (messageType) {
			case MessageTypes.SiloFull:
				((ResourcePopup)Manager<MenuManager>.Instance.Get<Popup>(typeof(ResourcePopup).Name)).Silo = Manager<GameManager>.Instance.StructureSystem.Objects.Find( s => s.Data.Type == StructureData.Types.Silo );
				Manager<MenuManager>.Instance.Set<Popup>(typeof(ResourcePopup).Name, MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
			break;
			case MessageTypes.NotEnoughGems:
				// Both currency shortages focus the currency section of the inventory popup and
				// show the purchase ad for the matching product type.
				Manager<MenuManager>.Instance.InventoryPopup.FocusCurrency();
				Manager<InAppPurchaseManager>.Instance.ShowHelperAd(InAppPurchase.ProductTypes.Gems);
			break;
			case MessageTypes.NotEnoughPearls:		
				Manager<MenuManager>.Instance.InventoryPopup.FocusCurrency();						
				Manager<InAppPurchaseManager>.Instance.ShowHelperAd(InAppPurchase.ProductTypes.Pearls);
			break;
			case MessageTypes.NotEnoughSpeedUps:
				Manager<FacebookManager>.Instance.AskForSpeedUps();
			break;
			// Breaks UI Special Cases
			case MessageTypes.FacebookSendNoFriends:
				// The invite popup is reopened only once the game reports it is ready.
				if (Manager<GameManager>.Instance.GameIsReady == true)
				{
					((FacebookInviteFriendsPopup)Manager<MenuManager>.Instance.Get<Popup>(typeof(FacebookInviteFriendsPopup).Name)).UpdateInviteInformation(false);
					Manager<MenuManager>.Instance.Set<Popup>(typeof(FacebookInviteFriendsPopup).Name, MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
				}
			break;
			default:
			break;
		}
	}
	
	public override void Close()
	{
		// Unlike Continue, the follow-up runs before base.Close.
		switch (messageType) {
			case MessageTypes.FacebookSendNoFriends:
				if (Manager<GameManager>.Instance.GameIsReady == true)
				{
					((FacebookInviteFriendsPopup)Manager<MenuManager>.Instance.Get<Popup>(typeof(FacebookInviteFriendsPopup).Name)).UpdateInviteInformation(false);
					Manager<MenuManager>.Instance.Set<Popup>(typeof(FacebookInviteFriendsPopup).Name, MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
				}
				else if (Manager<MenuManager>.Instance.Popups.Assigned == true)
					Manager<MenuManager>.Instance.Popups.Current.Close();
			break;
			default:
			break;
		}
		
		base.Close();
	}
}
