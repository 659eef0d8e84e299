using System.Collections;

/// <summary>
/// An invite the player sent to a friend, kept locally with the gift it promises. Once the friend
/// plays, it becomes a pending invite request on that friend.
/// </summary>
public class FBInvite
{
	private string userId;
	private FBRequest.ObjectTypes objectType;
	private int amount;
	private string item;
	private string inviteId;

	public FBInvite(string userId, FBRequest.ObjectTypes objectType, int amount, string item, string inviteId)
	{
		this.userId = userId;
		this.objectType = objectType;
		this.amount = amount;
		this.item = item;
		this.inviteId = inviteId;
	}

	public FBInvite(Hashtable data)
	{
		userId = data.Get("UserId");
		objectType = (FBRequest.ObjectTypes)HandleData.StringToInt(0, data.Get("ObjectType"));
		amount = HandleData.StringToInt(1, data.Get("Amount"));
		item = data.Get("Item");
		inviteId = data.Get("InviteId");
	}

	public string UserId { get { return userId; } }

	/// <summary>
	/// The invite as a request from the friend, carrying the promised gift.
	/// </summary>
	public FBRequest CreateRequest(FBUser friend)
	{
		FBRequest request = new FBRequest();
		request.ID = inviteId;
		request.FromID = friend.ProfileID;
		request.FromName = friend.DisplayName;
		request.RequestType = FBRequest.RequestTypes.Invite;
		request.IsInvite = true;
		request.ObjectType = objectType;
		request.Item = item;
		request.Amount = amount;
		return request;
	}

	public Hashtable GetData()
	{
		Hashtable data = new Hashtable();
		data.Add("UserId", userId);
		data.Add("ObjectType", (int)objectType);
		data.Add("Amount", amount);
		data.Add("Item", item);
		data.Add("InviteId", inviteId ?? string.Empty);
		return data;
	}
}
