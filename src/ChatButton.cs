/*
 * Chat entry button whose floater child marks unread messages. It recounts them each time it is
 * enabled or refreshed.
 */
using UnityEngine;

public class ChatButton : UIObject {
	#region Initialization

	public override void InitializeBase() {
		base.InitializeBase();

		cachedTransforms.Add("Floater", CachedTransform.FindChild("Floater"));
	}

	public override void Enable() {
		base.Enable();
		Refresh();
	}

	public override void Refresh() {
		int numberOfNewMessages = 0;
		// Sums NewMessages over all chat rooms. The floater shows only when IsPositive holds for
		// the total.
		Manager<ChatManager>.Instance.ChatRooms.HandleAction(r => numberOfNewMessages += r.NewMessages);

		cachedTransforms["Floater"].gameObject.SetActive(numberOfNewMessages.IsPositive());
	}

	#endregion

	public void OpenChat() {
		Manager<MenuManager>.Instance.InventoryPopup.StartTab = InventoryPopup.TabPaths.ChatTab;
	}
}
