// Stand-in for Facebook.Unity.FB (Facebook SDK for Unity): no account can sign in here, so a login is cancelled (a line in the log) and Graph calls answer that nobody is logged in.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity {
	public static class FB {
		#region Replies
		const string CancelledReply = "{\"cancelled\":true}";
		const string NoSessionError = "An active access token must be used to query information about the current user.";
		const string NoSessionReply = "{\"error\":{\"message\":\"" + NoSessionError + "\",\"type\":\"OAuthException\",\"code\":2500}}";
		#endregion

		#region Session
		/// <summary>
		/// No session is ever opened here.
		/// </summary>
		public static bool IsLoggedIn {
			get { return false; }
		}

		/// <summary>
		/// The SDK is ready at once; the completion callback runs straight away.
		/// </summary>
		public static void Init(Action onInitComplete, Action<bool> onHideUnity) {
			if (onInitComplete != null) {
				onInitComplete();
			}
		}

		/// <summary>
		/// The login dialog is closed without signing in: the callback gets a cancelled result.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) {
			Debug.Log("[Facebook] login dialog closed without signing in");
			if (callback != null) {
				callback(new LoginResult(CancelledReply, null));
			}
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) {
			Debug.Log("[Facebook] login dialog closed without signing in");
			if (callback != null) {
				callback(new LoginResult(CancelledReply, null));
			}
		}

		public static void LogOut() {
		}
		#endregion

		#region Graph
		/// <summary>
		/// Without an access token the Graph API refuses every call with an OAuth error.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null) {
			if (callback != null) {
				callback(new GraphResult(NoSessionReply, NoSessionError));
			}
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData) {
			API(query, method, callback, (IDictionary<string, string>)null);
		}
		#endregion

		#region Dialogs
		/// <summary>
		/// The request dialog is closed without sending anything: the callback gets a cancelled result.
		/// </summary>
		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null) {
			if (callback != null) {
				callback(new AppRequestResult(CancelledReply, null));
			}
		}
		#endregion
	}
}
