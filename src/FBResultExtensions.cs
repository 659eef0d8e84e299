/*
 * Turns the JSON text of Facebook results into game objects: a user profile, a friend list and a
 * list of app requests. Each reader deserializes FBResult.Text with MiniJSON and expects a JSON
 * object at the top. ReadFriends and ReadRequests build one object per element of the "data" array
 * through the private fill helpers. ReadRequests also acts on FacebookManager while reading: it
 * deletes unusable requests, rebuilds the refund user's pending voucher list and attaches the
 * remaining requests to matching friends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Facebook.MiniJSON;

public static class FBResultExtensions
{
	/// <summary>
	/// Precondition: result.Text holds a JSON object. Missing keys fall back to empty strings, age
	/// 0 and gender false.
	/// </summary>
	public static FBUser ReadUser(this FBResult result)
	{
        var user = (Json.Deserialize(result.Text) as Dictionary<string, object>);
        
        var playerName = user.ContainsKey("name") ? (string)user["name"] : string.Empty;
        var profileID = user.ContainsKey("id") ? (string)user["id"] : string.Empty;
        // Takes everything after the first three characters of the locale, e.g. "en_US" gives
        // "US". A locale shorter than three characters throws.
        var country = user.ContainsKey("locale") ? ((string)user["locale"]).Substring(3) : string.Empty;
        var age = 0;
        if (user.ContainsKey("birthday"))
            age = TimeData.LocalTime.Year - DateTime.Parse((string)user["birthday"], CultureInfo.InvariantCulture).Year;
        var email = user.ContainsKey("email") ? (string)user["email"] : string.Empty;
        // True only for the exact value "male". Any other value or a missing key gives false.
        var gender = user.ContainsKey("gender") ? (string)user["gender"] == "male" : false;
        return new FBUser(playerName, profileID, email, country, age, gender);
	}

	/// <summary>
	/// Returns null when the response has no "data" key, and an empty list when "data" is an empty
	/// array. Every element must be a JSON object.
	/// </summary>
	public static List<FBUser> ReadFriends(this FBResult result)
	{
        var friends = new List<FBUser>();
        object callResult;
        
        var dict = Json.Deserialize(result.Text) as Dictionary<string, object>;
        if (!dict.TryGetValue("data", out callResult))
            return null;

        var listOfFriends = (List<object>)callResult;
        
        foreach (var friend in listOfFriends)
            friends.Add(FillFBUserInfo((Dictionary<string, object>) friend));

        return friends;
	}

    /// <summary>
    /// "name" and "id" are required, and the indexer throws KeyNotFoundException when either is
    /// absent. "installed" and "picture" are optional.
    /// </summary>
    private static FBUser FillFBUserInfo(Dictionary<string, object> friend)
    {
        var fbPlayerName = (string)friend["name"];
        var fbPlayerID = (string)friend["id"];
        var isInstalled = false;
        if (friend.ContainsKey("installed"))
            isInstalled = (bool) friend["installed"];
        // The picture URL is read from the nested path picture.data.url.
        var picture =  friend.ContainsKey("picture") ? (((friend["picture"] as Dictionary<string, object>)["data"] as Dictionary<string, object>)["url"]).ToString() : string.Empty;
        return new FBUser(fbPlayerName, fbPlayerID, isInstalled, picture);
    }

    /// <summary>
    /// Returns null when "data" is missing, before the pending list is touched. Otherwise a
    /// non-null request is deleted, kept as a voucher, attached to the sending friend, or dropped
    /// when the sender is not among all friends.
    /// </summary>
    public static List<FBRequest> ReadRequests(this FBResult result)
    {
        var requests = new List<FBRequest>();
        object callResult;
        var dict = Json.Deserialize(result.Text) as Dictionary<string, object>;
        
        if (!dict.TryGetValue("data", out callResult))
            return null;
        
        var listOfRequests = (List<object>)callResult;
        
        // The refund user's pending list is rebuilt from this response, so earlier voucher
        // requests that are not listed again are removed.
        Manager<FacebookManager>.Instance.RefundsUser.PendingRequests.Clear();
        foreach (var friend in listOfRequests.FindAll(r => r!=null))
        {
            var requestEntries = friend as Dictionary<string, object>;
            var fbRequest = FillRequestInfo(requestEntries);
            // A request whose payload FillRequestInfo rejected is deleted by its raw id.
            if (fbRequest == null && requestEntries.ContainsKey("id"))
            {
                Manager<FacebookManager>.Instance.DeleteRequest(requestEntries["id"].ToString());
                continue;
            }

            // Invites carry no "data" field; they are deleted and never returned.
            if (fbRequest.IsInvite)
            {
                Manager<FacebookManager>.Instance.DeleteRequest(fbRequest);
                continue;
            }

            // Voucher requests skip the friend lookup and go both to the pending list and to the
            // result.
            if (fbRequest.ObjectType == FBRequest.ObjectTypes.Voucher)
            {
                Manager<FacebookManager>.Instance.RefundsUser.PendingRequests.Add(fbRequest);
                requests.Add(fbRequest);
                continue;
            }
            
            // Other requests are kept only when a friend with a matching profile ID exists.
            // Otherwise they are dropped without being deleted.
            var fbFriend = Manager<FacebookManager>.Instance.GetFriends(FacebookManager.FindFriendsType.All).Find(u => u.ProfileID == fbRequest.FromID);
            if (fbFriend != null)
            {
                fbFriend.AddRequest(fbRequest);
                requests.Add(fbRequest);
            }
        }

        return requests;
    }

    /// <summary>
    /// Fields stay unset when their keys are absent. "application" and "from" are nested objects
    /// read field by field.
    /// </summary>
    private static FBRequest FillRequestInfo(Dictionary<string, object> request)
    {
        var fbRequest = new FBRequest();
        
        object callResult;
        
        if (request.TryGetValue("id", out callResult))
            fbRequest.ID = (string) callResult;
        
        if (request.TryGetValue("application", out callResult))
        {
            var application = (Dictionary<string, object>)callResult;
            if (application.TryGetValue("name", out callResult))
                fbRequest.ApplicationName = (string) callResult;
            if (application.TryGetValue("namespace", out callResult))
                fbRequest.ApplicationNamespace = (string) callResult;
            if (application.TryGetValue("id", out callResult))
                fbRequest.ApplicationID = (string) callResult;
        }
        
        if (request.TryGetValue("from", out callResult))
        {
            var from = (Dictionary<string, object>)callResult;
            if (from.TryGetValue("name", out callResult))
                fbRequest.FromName = (string) callResult;
            if (from.TryGetValue("id", out callResult))
                fbRequest.FromID = (string) callResult;
        }
        
        // "data" is a string holding a second JSON document, so it is deserialized again. The raw
        // string is kept in Data.
        if (request.TryGetValue("data", out callResult))
        {
            var deserializeObject = Json.Deserialize((string)callResult) as Dictionary<string, object>;
            // When IsEmpty holds for the decoded payload, null is returned, and ReadRequests
            // handles that by deleting the request.
            if (deserializeObject.IsEmpty())
                return null;
            fbRequest.Data = (string) callResult;
            var data = deserializeObject as Dictionary<string, object>;
            if (data.TryGetValue("requestType", out callResult))
                fbRequest.RequestType = (FBRequest.RequestTypes) int.Parse((string) callResult);
            if (data.TryGetValue("requestObjectType", out callResult))
                fbRequest.ObjectType = (FBRequest.ObjectTypes) int.Parse((string) callResult);
            if (data.TryGetValue("item", out callResult))
                fbRequest.Item = (string) callResult;
            if (data.TryGetValue("amount", out callResult))
                fbRequest.Amount = int.Parse((string) callResult);
            if (data.TryGetValue("voucher", out callResult))
                fbRequest.Voucher = (string) callResult;
        }
        else
        {
            // A request with no payload at all is marked as an invite.
            fbRequest.IsInvite = true;
        }
        
        if (request.TryGetValue("message", out callResult))
            fbRequest.Message = (string) callResult;
        
        if (request.TryGetValue("created_time", out callResult))
            fbRequest.CreatedTime = (string) callResult;
        
        return fbRequest;
    }
}
