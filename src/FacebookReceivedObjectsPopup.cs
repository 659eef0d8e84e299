using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The gifts friends sent (and refunds owed) waiting for the player: a row a gift, and a collect
/// button that hands them all out and deletes the requests.
/// </summary>
public class FacebookReceivedObjectsPopup : Popup
{
	#region Inspector Variables

	[SerializeField]
	private GameObject rewardLabelPrefab;

	#endregion

	#region Variables

	private List<FBRequest> requests = new List<FBRequest>();
	private List<UILabel> rewardLabels = new List<UILabel>();

	#endregion

	#region Initialization

	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("Rewards", cachedTransforms["PopupPanel"].FindChild("Content/ScrollView/Rewards"));
	}

	#endregion

	#region Rewards

	/// <summary>
	/// Gathers the gifts of the friends and the refunds; false when there is nothing to collect,
	/// and the popup is then not opened.
	/// </summary>
	public bool UpdateRewards(List<FBUser> fbUsers)
	{
		requests.Clear();

		if (fbUsers != null)
		{
			fbUsers.HandleAction(u => requests.AddRange(u.GetPendingGifts()));
		}

		requests.AddRange(Manager<FacebookManager>.Instance.RefundsUser.PendingRequests);

		if (requests.IsEmpty())
		{
			return false;
		}

		while (rewardLabels.Count < requests.Count)
		{
			GameObject label = (GameObject)Instantiate(rewardLabelPrefab);
			label.transform.SetParent(cachedTransforms["Rewards"], false);
			rewardLabels.Add(label.GetComponent<UILabel>());
		}

		for (int i = 0; i < rewardLabels.Count; i++)
		{
			rewardLabels[i].gameObject.SetActive(i < requests.Count);

			if (i < requests.Count)
			{
				rewardLabels[i].name = string.Format("{0:000}_Reward", i);
				rewardLabels[i].text = string.Format("{0}: {1} x{2}", requests[i].FromName, requests[i].ObjectType == FBRequest.ObjectTypes.Item ? requests[i].Item : requests[i].ObjectType.ToString(), requests[i].Amount);
			}
		}

		cachedTransforms["Rewards"].GetComponent<UIGrid>().Reposition();

		return true;
	}

	/// <summary>
	/// Hands out every gift and deletes its request, so it is not received twice.
	/// </summary>
	public void Collect()
	{
		foreach (FBRequest request in requests)
		{
			switch (request.ObjectType)
			{
			case FBRequest.ObjectTypes.SpeedUp:
				Manager<DataManager>.Instance.PlayerData.Currency.Add(Currency.Types.SpeedUps, request.Amount);
				break;
			case FBRequest.ObjectTypes.Gems:
				Manager<DataManager>.Instance.PlayerData.Currency.Add(Currency.Types.Gems, request.Amount);
				break;
			case FBRequest.ObjectTypes.Pearls:
				Manager<DataManager>.Instance.PlayerData.Currency.Add(Currency.Types.Pearls, request.Amount);
				break;
			case FBRequest.ObjectTypes.Item:
				Manager<GameManager>.Instance.ItemSystem.CreateStoredItem(request.Item, request.Amount, true);
				break;
			}

			Manager<FacebookManager>.Instance.DeleteRequest(request, true);
		}

		Manager<FacebookManager>.Instance.RefundsUser.PendingRequests.Clear();
		requests.Clear();

		HandleData.SaveGame();
		Close();
	}

	#endregion
}
