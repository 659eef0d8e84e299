/*
 * Builds and reads Facebook Graph results. It wraps JSON in GraphResult, builds an app-request
 * response from a dialog result path, and parses user, friends, requests and URLs from RawResult
 * with MiniJSON. ReadRequests also changes FacebookManager state: it rebuilds
 * RefundsUser.PendingRequests, deletes empty and invite requests, and attaches others to matching
 * friends. It therefore depends on the friends list already being loaded.
 */
using UnityEngine;

using System;
using System.Linq;
using System.Collections.Generic;

using Facebook.Unity;
using FacebookMiniJSON = Facebook.MiniJSON;

public static class IGraphResultExtensions {
	public static IGraphResult GetResultFromJson(object jsonObject, string error = null) {
		// A null jsonObject gives a GraphResult with null raw text; otherwise its ToString output
		// becomes the raw result.
		GraphResult result = new GraphResult((jsonObject == null) ? null : jsonObject.ToString(), error);
		return result;
	}
	
	public static IGraphResult CreateAppRequestResponse(bool result, string path) {
		// The literal path canceled yields no parameters; any other path is URL-decoded and split
		// into query parameters.
		Dictionary<string, string> urlParameters = (path == "canceled") ? new Dictionary<string, string>() : path.DecodeUrlString().DecodeQueryParameters();
		
		List<object> receiversIds = new List<object>();
		foreach(KeyValuePair<string, string> parameter in urlParameters) {
			// Keys match by substring, so indexed keys such as to[0] and to[1] all collect
			// recipient ids, and any error_code or error_message key turns result false. Example:
			// request=9&to[0]=11&to[1]=22 with result true serializes to
			// {"succeeded":"true","to":["11","22"]}.
			if(parameter.Key.Contains("to")) {
				receiversIds.Add(parameter.Value);
			}
			else if(parameter.Key.Contains("error_code") || parameter.Key.Contains("error_message")) {
				result = false;
			}
		}

		// The final result alone chooses between succeeded and cancelled, each holding the string
		// true.
		Dictionary<string, object> json = new Dictionary<string, object> {{result ? "succeeded" : "cancelled", "true"}};
		if(receiversIds.Count > 0) {
			json.Add("to", receiversIds);
		}
		
		string responseJSON = FacebookMiniJSON.Json.Serialize(json);		
		
		IGraphResult appRequestResponse = new GraphResult(responseJSON, null);
		
		return appRequestResponse;
	}
	
	public static FBUser ReadUser(this IGraphResult result) {
		Dictionary<string, object> data = MiniJSON.Json.Deserialize(result.RawResult) as Dictionary<string, object>;
		
		string name = data.ContainsKey("name") ? (string)data["name"] : string.Empty;
		string id = data.ContainsKey("id") ? (string)data["id"] : string.Empty;
		// Country is the locale text after its first three characters, so en_US gives US.
		string country = data.ContainsKey("locale") ? ((string)data["locale"]).Substring(3) : string.Empty;
		int age = 0;
		if(data.ContainsKey("birthday")) {
			// Age subtracts calendar years only, so a birthday still ahead this year already
			// counts; parsing uses invariant culture.
			age = TimeData.LocalTime.Year - System.DateTime.Parse((string)data["birthday"], System.Globalization.CultureInfo.InvariantCulture).Year;
		}
		string email = data.ContainsKey("email") ? (string)data["email"] : string.Empty;
		bool isMale = data.ContainsKey("gender") && (string)data["gender"] == "male";
		
		FBUser user = new FBUser(name, id, email, country, age, isMale, true);
		return user;
	}
	
	public static List<FBUser> ReadFriends(this IGraphResult result, int max = 0) {
		List<FBUser> resultFriends = new List<FBUser>();

		object friendsObject;
		
		Dictionary<string, object> data = MiniJSON.Json.Deserialize(result.RawResult) as Dictionary<string, object>;
		// A missing data key returns null rather than an empty list.
		if(!data.TryGetValue("data", out friendsObject)) {
			return null;
		}
		
		List<object> friends = (List<object>)friendsObject;
	
		// max 0 means all friends; a larger max is capped by the i < Count check, so max 5 with 3
		// friends yields 3 users.
		if(max.IsNeutral()) {
			max = friends.Count;
		}
		
		for(int i = 0; i < max; i++) {
			if(i < friends.Count) {
				resultFriends.Add(FillFBUserInfo((Dictionary<string, object>)friends[i]));
			}
		}
		
		return resultFriends;
	}
	
	static FBUser FillFBUserInfo(Dictionary<string, object> friend) {
		// name and id are read with the indexer, which throws KeyNotFoundException when absent;
		// installed and picture are optional.
		string name = (string)friend["name"];
		string id = (string)friend["id"];
		bool isInstalled = false;
		if(friend.ContainsKey("installed")) {
			isInstalled = (bool)friend["installed"];
		}
		
		// The image URL sits at picture.data.url.
		string profileImageUrl = (friend.ContainsKey("picture")) ? ((((Dictionary<string, object>)friend["picture"])["data"] as Dictionary<string, object>)["url"].ToString()) : string.Empty;
		
		return new FBUser(name, id, isInstalled, profileImageUrl);
	}

	public static List<FBRequest> ReadRequests(this IGraphResult result) {
		List<FBRequest> resultRequests = new List<FBRequest>();
		
		object requests;
		
		Dictionary<string, object> data = MiniJSON.Json.Deserialize(result.RawResult) as Dictionary<string, object>;
		if(!data.TryGetValue("data", out requests)) {
			return null;
		}
		
		List<object> requestsObject = (List<object>)requests;
		
		// Cleared first, so afterwards the list holds exactly the vouchers in this response.
		Manager<FacebookManager>.Instance.RefundsUser.PendingRequests.Clear();

		foreach(object request in requestsObject.FindAll(r => r != null)) {
			Dictionary<string, object> requestDictionary = request as Dictionary<string, object>;
			
			FBRequest fbRequest = FillRequestInfo(requestDictionary);
			
			// A request whose data is empty or not a JSON object is deleted by its raw id when
			// present, and never returned.
			if(fbRequest == null) {
				if(requestDictionary.ContainsKey("id"))
					Manager<FacebookManager>.Instance.DeleteRequest(requestDictionary["id"].ToString());
				continue;
			}

			// Requests without a data field are flagged as invites, deleted and not returned.
			if(fbRequest.IsInvite) {
				Manager<FacebookManager>.Instance.DeleteRequest(fbRequest, false);
				continue;
			}
			
			// Vouchers are kept whatever their sender, without consulting friends.
			if(fbRequest.ObjectType == FBRequest.ObjectTypes.Voucher) {
				Manager<FacebookManager>.Instance.RefundsUser.PendingRequests.Add(fbRequest);
				resultRequests.Add(fbRequest);
				continue;
			}

			// Other requests survive only if their sender is in the friends list, so friends must
			// be read first; unmatched requests are dropped but not deleted.
			FBUser fromUser = Manager<FacebookManager>.Instance.GetFriends(FacebookManager.FindFriendsType.All).Find( u => u.ProfileID == fbRequest.FromID);
			if( fromUser != null ) {
				fromUser.AddRequest(fbRequest);					
				resultRequests.Add(fbRequest);					
			}
		}
		
		return resultRequests;
	}
	
	static FBRequest FillRequestInfo(Dictionary<string, object> request) {
		FBRequest resultRequest = new FBRequest();
		object requestInfo;
		
		// Request ID
		if(request.TryGetValue("id", out requestInfo)) {
			resultRequest.ID = (string)requestInfo;
		}
		
		// Application Info
		if(request.TryGetValue("application", out requestInfo)) {
			Dictionary<string, object> appInfo = (Dictionary<string, object>)requestInfo;
			if(appInfo.TryGetValue("name", out requestInfo)) {
				resultRequest.ApplicationName = (string)requestInfo;
			}
			if(appInfo.TryGetValue("namespace", out requestInfo)) {
				resultRequest.ApplicationNamespace = (string)requestInfo;
			}
			if(appInfo.TryGetValue("id", out requestInfo)) {
				resultRequest.ApplicationID = (string)requestInfo;
			}
		}
		
		// From:
		if(request.TryGetValue("from", out requestInfo)) {
			Dictionary<string, object> fromInfo = (Dictionary<string, object>)requestInfo;
			if(fromInfo.TryGetValue("name", out requestInfo)) {
				resultRequest.FromName = (string)requestInfo;
			}
			if(fromInfo.TryGetValue("id", out requestInfo)) {
				resultRequest.FromID = (string)requestInfo;
			}
		}
		
		// Data
		// This contains: RequestType, ObjectType, Item, Amount and Voucher
		if(request.TryGetValue("data", out requestInfo)) {
			// data holds a JSON-encoded string that is parsed again here; its numeric fields are
			// strings converted with int.Parse.
			if((FacebookMiniJSON.Json.Deserialize((string)requestInfo) as Dictionary<string, object>).IsEmpty()) {
				return null;
			}

			resultRequest.Data = (string)requestInfo;
			
			Dictionary<string, object> data = (FacebookMiniJSON.Json.Deserialize((string)requestInfo) as Dictionary<string, object>);
			
			if(data.TryGetValue("requestType", out requestInfo)) {
				resultRequest.RequestType = (FBRequest.RequestTypes)(int.Parse((string)requestInfo));
			}
			
			if(data.TryGetValue("requestObjectType", out requestInfo)) {
				resultRequest.ObjectType = (FBRequest.ObjectTypes)(int.Parse((string)requestInfo));
			}

			if(data.TryGetValue("item", out requestInfo)) {
				resultRequest.Item = (string)requestInfo;
			}

			if(data.TryGetValue("amount", out requestInfo)) {
				resultRequest.Amount = int.Parse((string)requestInfo);
			}

			if(data.TryGetValue("voucher", out requestInfo)) {
				resultRequest.Voucher = (string)requestInfo;
			}
		}
		else {
			resultRequest.IsInvite = true;
		}
		
		// Message
		if(request.TryGetValue("message", out requestInfo)) {
			resultRequest.Message = (string)requestInfo;
		}
		
		// Created Date
		if(request.TryGetValue("created_time", out requestInfo)) {
			resultRequest.CreatedTime = (string)requestInfo;
		}
		return resultRequest;
	}
	
	public static string GetOpenGraphURL(this IGraphResult result) {
		Dictionary<string, object> data = MiniJSON.Json.Deserialize(result.RawResult) as Dictionary<string, object>;
		
		return data.ContainsKey("url") ? (string)data["url"] : string.Empty;
	}
	
	public static string GetPictureURL(this IGraphResult result) {
		Dictionary<string, object> data = MiniJSON.Json.Deserialize(result.RawResult) as Dictionary<string, object>;
		
		// Read from data.url through a Hashtable, yielding an empty string if url is absent there.
		return data.ContainsKey("data") ? data["data"].ToHashtable().Get("url") : string.Empty;
	}
	
	public static string GetPurchaseId(this IGraphResult result) {
		Dictionary<string, object> data = MiniJSON.Json.Deserialize(result.RawResult) as Dictionary<string, object>;
		return data.ContainsKey("lastPurchaseId") ? (string)data["lastPurchaseId"] : string.Empty;
	}
}
