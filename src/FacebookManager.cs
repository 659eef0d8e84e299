/*
 * Connects the game to Facebook through the Unity SDK and covers login, the friend list, app
 * requests for gifts, speed-ups and invites, share popups with screenshots, and saving of invite
 * and gift state. Initialize calls FB.Init, whose callback waits for a session and then loads the
 * user and friends. Login queues caller callbacks in static lists and walks the requested
 * permission flags one step at a time before LoginCallback runs the queue. Outgoing requests take
 * the selected friends' pending requests into shared fields, and the send callbacks delete them
 * afterwards. SetData and GetData carry daily counters, gift state and sent invites through
 * saveData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using MiniJSON;

public class FacebookManager : Manager<FacebookManager> {
	#region Enumerators
	/// <summary>
	/// ShowSharePopup reads this: Nothing shows no image, TakeScreenshot captures the screen,
	/// GetScreenshotFromObjectId downloads the graph object's picture, and AssignScreenshot uses
	/// the texture the caller passes in.
	/// </summary>
	public enum ScreenshotType {
		Nothing,
		TakeScreenshot,
		GetScreenshotFromObjectId,
		AssignScreenshot
	}
	
	/// <summary>
	/// Filters for GetFriends: the two pending filters use FBUser.HasRequest and FBUser.HasGift.
	/// </summary>
	public enum FindFriendsType {
		All,
		Installed,
		NotInstalled,
		HasPendingAskRequest,
		HasPendingSendRequest
	}

	/// <summary>
	/// Flags combine, so All equals 3; LoginRequest removes and handles Read before Publish.
	/// </summary>
	[System.Flags]
	public enum RequestPermissionType {
		None		= 0,
		Read		= 1 << 0,
		Publish		= 1 << 1,
		All			= Read | Publish
	}
	#endregion

	#region Setup

	[SerializeField, Tooltip("Should the invite friends button be enabled?")]
	bool inviteEnabled;

	[SerializeField]
	private FBGift sendGifts = new FBGift();

	[SerializeField]
	private FBGift inviteGifts = new FBGift();

	/// <summary>
	/// Keyed by the invited friend's profile ID; the Set calls overwrite, so each friend holds at
	/// most one invite.
	/// </summary>
	Dictionary<string, FBInvite> invites = new Dictionary<string, FBInvite>();
	/// <summary>
	/// Buffer that SetList takes from save data; GetList clears and refills it on every save.
	/// </summary>
	ArrayList invitesList = new ArrayList();
	[SerializeField]
	private int numberOfNamesShown=3;

	[SerializeField]
	private List<FBMessage> fbMessages = new List<FBMessage>();

	private IEnumerable<string> facebookReadPermission = new string[]{"email", "user_birthday", "user_friends"};
	private IEnumerable<string> facebookPostPermission = new string[]{"publish_actions"};	
	
	#endregion
	
	#region Members

	/// <summary>
	/// Picture URLs of the friends in the last invite dialog, in selection order, so that entry i
	/// lines up with sentTo[i] in HandleInviteFriendsRequestSent.
	/// </summary>
	string[] inviteIds;
	/// <summary>
	/// Local flag that IsLoggedIn ORs with the SDK's own session state.
	/// </summary>
	bool isLoggedIn;

	[SerializeField]
	bool hasPublishPermission = false;
	
	List<FBUser> friendsList = new List<FBUser>();

	[SerializeField]
	OpenGraph _openGraph = new OpenGraph();

	FBUser refundsUser = new FBUser("Hanna", string.Empty, false);

	[SerializeField]
	string namespaceId = "castawayparadise";

	[SerializeField]
	string registerRewardVoucherId;

	bool firstTimeLogin;

	bool rewardReceived;

	/// <summary>
	/// Set by Check and cleared by LoginCallback whether or not the login worked.
	/// </summary>
	bool waitingForLoginCallback=false;

	public bool loginCalledFromInit;

	Texture2D lastScreenshot;
	
	int receivedSpeedUpsToday;
	int sentSpeedUpsToday;
	int askedSpeedUpsToday;
	
	/// <summary>
	/// Handle of the polling coroutine; a non-null value makes GetRequests skip starting a second
	/// loop.
	/// </summary>
	Coroutine handleAppRequests;

	FBUser loggedInUser;

	/// <summary>
	/// State shared between a send method and its result callback; a new send replaces it, so each
	/// callback acts on the latest selection.
	/// </summary>
	List<FBUser> friendsBeingHandled;
	List<FBRequest> requestsBeingHandled;

	Texture defaultProfilePicture;

	Dictionary<string, string[]> FeedProperties = new Dictionary<string, string[]>();

	/// <summary>
	/// Static queues: Login appends, LoginCallback and UpdateFriendsCallBack run and empty them,
	/// and a failed login clears both.
	/// </summary>
	static List<System.Action> loggedActionQueue = new List<System.Action>();
	static List<System.Action> retrievedFriendsActionQueue = new List<System.Action>();
	#endregion
	
	#region Properties
	public FBGift SendGifts {
		get {return sendGifts;}
	}

	public FBGift InviteGifts {
		get {return inviteGifts;}
	}

	public Dictionary<string, FBInvite> Invites {
		get {return invites;}
	}

	public bool InviteEnabled {
		get {return inviteEnabled;}
	}

	public int NumberOfNamesShown{
		get{return numberOfNamesShown;}
	}
	
	public bool IsLoggedIn{
		// False whenever the build profile turns Facebook off, even if the SDK holds a session;
		// the setter only changes the local flag.
		get {return BuildProfile.Instance.FacebookActive && (isLoggedIn || FB.IsLoggedIn);}
		set {isLoggedIn=value;}
	}
	
	public bool HasPublishPermission {
		get { return hasPublishPermission; }
		set { hasPublishPermission = value; }
	}

	public string RegisterRewardVoucherId {
		get {return registerRewardVoucherId;}
		set {registerRewardVoucherId=value;}
	}

	public Voucher RegisterRewardVoucher {
		// Searched on every read; null when no voucher has the stored ID.
		get {return Manager<VoucherManager>.Instance.Vouchers.Find(v => v.ID==registerRewardVoucherId);}
	}

	public bool FirstTimeLogin {
		get {return firstTimeLogin;}
		set {firstTimeLogin=true;}
	}

	public bool RewardReceived {
		get {return rewardReceived;}
	}

	public IEnumerable<string> FacebookReadPermission {
		get {return facebookReadPermission;}
		set {facebookReadPermission=value;}
	}

	public IEnumerable<string> FacebookPostPermission {
		get {return facebookPostPermission;}
		set {facebookPostPermission=value;}
	}

	public Texture2D LastScreenshot {
		get {return lastScreenshot;}
		set {lastScreenshot=value;}
	}
	
	public FBUser LoggedInUser {
		get { return loggedInUser; }
	}
	
	public List<FBUser> FriendList {
		get {return friendsList; }
	}
	
	public Texture DefaultProfilePicture {
		get { return defaultProfilePicture; }
	}
	
	public OpenGraph OpenGraph {
		get { return _openGraph; }
	}
	
	public FBUser RefundsUser {
		get { return refundsUser; }
	}
	
	public string NamespaceId {
		get {return namespaceId;}
		set {namespaceId=value;}
	}
	
	public bool CanAskSpeedUps {
		// The counter is reset only by SetData skipping the restore on a new day, so the limit is
		// per calendar day.
		get { return askedSpeedUpsToday < Constants.MAX_SPEED_UPS_ASKED_PER_DAY; }
	}
	
	public bool HasFriends {
		get { return IsLoggedIn && friendsList.IsFilled(); }
	}

	#endregion

	#region Functions

	public FacebookManager() : base() {
	}

	/// <summary>
	/// Gifts and the default picture are set up before the FacebookActive check so they exist even
	/// when Facebook is off; FB.Init later calls OnInitComplete.
	/// </summary>
	public override void Initialize() {
		base.Initialize();

		sendGifts.Initialize();
		inviteGifts.Initialize();

		defaultProfilePicture = (Texture)Resources.Load("Textures/Misc/default", typeof(Texture));
		
		if(!BuildProfile.Instance.FacebookActive) {
			return;
		}

		FB.Init(OnInitComplete, null);
	}

	/// <summary>
	/// Run by AppRequest and InviteRequest before they send; it finishes at once when already
	/// logged in or when Facebook is off, and the callers check IsLoggedIn again afterwards.
	/// </summary>
	IEnumerator Check(){
		if(IsLoggedIn){
			yield break;
		}
		
		if(!BuildProfile.Instance.FacebookActive) {
			yield break;
		}
		
		if(IsLoggedIn)
		{
			waitingForLoginCallback=true;
			Login(RequestPermissionType.All);
			while(waitingForLoginCallback){
				yield return new WaitForSeconds(Time.deltaTime);
			}

			
		}

		yield break;
	}
	
	// Keeps requesting app request data every x seconds
	IEnumerator HandleAppRequests() { 
		bool isFirstTick = true;
		while(isFirstTick || handleAppRequests!=null)
		{
			// Stop the coroutine if the user is not logged in
			if (!IsLoggedIn) { 
				// Clearing the handle lets a later GetRequests start a fresh loop.
				handleAppRequests = null;
				yield break;
			}
		
			UpdateFriends();
			HandleRequests();
			yield return new WaitForSeconds(Constants.FACEBOOK_REQUEST_INTERVAL);
			isFirstTick = false;
		}

		yield break;
	}
	
	public void ShowConnectPopup()  {
		if(IsLoggedIn) {
			return;
		}
		Manager<MenuManager>.Instance.Set<Popup>("FacebookConnectPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Hide);
	}
	#endregion
	
	#region Login
	/// <summary>
	/// Callbacks are queued only when Facebook is active; when it is off they are never stored or
	/// run.
	/// </summary>
	public void Login (RequestPermissionType permissionType, System.Action loggedInCallback=null, System.Action retrievedFriendsCallback=null) {
		
		if(!BuildProfile.Instance.FacebookActive)
		{
			return;
		}

		if(loggedInCallback != null) {loggedActionQueue.Add(loggedInCallback);}
		if(retrievedFriendsCallback != null) {retrievedFriendsActionQueue.Add(retrievedFriendsCallback);}

		LoginRequest(permissionType);
	}

	public void ClearActionQueue() {
		loggedActionQueue.Clear();
		retrievedFriendsActionQueue.Clear();
	}

	void DelayedLoginRequest(RequestPermissionType permissionType)
	{
		StartCoroutine(LoginRequestDelay(permissionType));
	}

	IEnumerator LoginRequestDelay(RequestPermissionType permissionType)
	{
		yield return new WaitForSeconds(1.0f);

		LoginRequest(permissionType);
	}

	/// <summary>
	/// Handles one permission flag per pass and comes back through DelayedLoginRequest, one second
	/// later, until None is left, which calls LoginCallback. For All: Read is removed and the read
	/// login runs; on success Publish is handled next; then None calls LoginCallback. When publish
	/// permission is already held, the call recurses at once without the delay.
	/// </summary>
	void LoginRequest(RequestPermissionType permissionType)
	{
		if (permissionType.HasFlag(RequestPermissionType.Read)) {
			// The flag is removed before the asynchronous login so the lambda captures only the
			// steps that remain.
			permissionType = permissionType & ~RequestPermissionType.Read;
			if (!FB.IsLoggedIn) {
				FB.LogInWithReadPermissions(facebookReadPermission,
				(ILoginResult result) =>
				{
					if (FB.IsLoggedIn) {
						DelayedLoginRequest(permissionType);
					}
					else {
						// A failed or cancelled login drops the queued callbacks so they don't
						// fire on some later login.
						ClearActionQueue();
					}
				});
			}
			else {
				DelayedLoginRequest(permissionType);
			}
		} else if (permissionType.HasFlag(RequestPermissionType.Publish)) {
			permissionType = permissionType & ~RequestPermissionType.Publish;
			if (!HasPublishPermission) {
				// Given two continuations: the first moves on to the remaining flags, the second
				// asks for the publish permissions first and then moves on.
				this.OpenGraph.CheckPublishPermission(() => 
				{
					DelayedLoginRequest(permissionType);
				},
				() => 
				{
					FB.LogInWithPublishPermissions(facebookPostPermission,
					(ILoginResult result) =>
					{
						if (FB.IsLoggedIn) {
							DelayedLoginRequest(permissionType);
						}
						else {
							ClearActionQueue();
						}
					});
				});
			}
			else {
				LoginRequest(permissionType);
			}
		} else if (permissionType == RequestPermissionType.None) {
			LoginCallback(null);
		}
	}
	
	#region Callbacks
	/// <summary>
	/// Static so it can serve as a Graph callback, which is why it reaches state through the
	/// manager instance. Queued actions run only when logged in.
	/// </summary>
	public static void LoginCallback(IGraphResult result)  {
		if (Manager<FacebookManager>.Instance.IsLoggedIn) {
			Manager<FacebookManager>.Instance.OnLoggedIn();

			// Actions are deduplicated by their MethodInfo: two queued lambdas from the same
			// method share a Method, so only the first runs even if their captured values differ.
			List<System.Reflection.MethodInfo> methods = new List<System.Reflection.MethodInfo>();
			
			foreach(System.Action action in loggedActionQueue) {
				if(action != null) {
					if(methods.Contains(action.Method)) {continue;}
					action.Invoke();
					methods.Add(action.Method);
				}
			}

			loggedActionQueue.Clear();
		}

		// Cleared whatever the outcome so that Check's wait loop can end.
		Manager<FacebookManager>.Instance.waitingForLoginCallback=false;
	}
	
	/// <summary>
	/// Acts only in development builds. Resetting InitCallbackCalled lets OnInitComplete run its
	/// login wait again.
	/// </summary>
	public void Logout() {	
		if (BuildProfile.Instance.BuildVersion==BuildProfile.BuildType.Development && IsLoggedIn) {
			if (handleAppRequests!=null) {
				StopCoroutine("HandleAppRequests");
			}
			isLoggedIn = false;
			
			FB.LogOut();
			
			InitCallbackCalled = false;
		}
	}

	/// <summary>
	/// Reading this has side effects: the first read marks the reward received and, when the
	/// voucher exists, grants it and loads it into the popup. Later reads return false, and the
	/// flag is set even when no voucher is found.
	/// </summary>
	public bool HasLoginReward {
		get { 
			if (rewardReceived) {
				return false;
			}
			
			rewardReceived=true;
			
			Voucher voucher = RegisterRewardVoucher;
			if (voucher != null) {
				voucher.HandleReward();

				((VoucherRedeemedPopup)Manager<MenuManager>.Instance.Get<Popup>("VoucherRedeemedPopup")).Voucher = voucher;

				return true;
			}

			return false;
		}
	}
	
	/// <summary>
	/// When the game isn't ready yet, the reward is deferred by setting firstTimeLogin, and request
	/// polling starts only once the game is ready.
	/// </summary>
	public void OnLoggedIn() {
		
		if (Manager<MenuManager>.Instance.Get<Popup>("FacebookConnectPopup").Enabled) {
			Manager<MenuManager>.Instance.Get<Popup>("FacebookConnectPopup").Close();
		}
		
		if (Manager<GameManager>.Instance.GameIsReady) {
			if (HasLoginReward) {
				Manager<MenuManager>.Instance.Set<Popup>("VoucherRedeemedPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Hide);
			}
		}else {firstTimeLogin = true;}

		Manager<NotificationManager>.Instance.RegisterPushNotifications();

		LoadUserData();
		
		if (Manager<GameManager>.Instance.GameIsReady) {
			GetRequests(true, true);
		}
	}
	
	/// <summary>
	/// Both fetches are asynchronous; fromInit is only recorded in loginCalledFromInit for other
	/// code to read.
	/// </summary>
	void LoadUserData(bool fromInit=false) {
		loginCalledFromInit = fromInit;
		UpdateLoggedInUser();
		UpdateFriends();
	}

	void PostScreenshotCallback(IGraphResult result) {
		OpenGraph.HandleCallbackError("PostScreenshotCallback", result);
	}
	
	/// <summary>
	/// Makes OnInitComplete run only once until Logout resets it.
	/// </summary>
	bool InitCallbackCalled = false;
	public void OnInitComplete() {
		
		if(InitCallbackCalled) {return;}
		
		StartCoroutine(WaitForFacebookLogin(1f));

		InitCallbackCalled = true;
	}
	#endregion


	
	/// <summary>
	/// Waits up to waitTime seconds, one frame at a time, for a session. If one appears it checks
	/// the token with a "me" call. An error of type OAuthException logs the user out, and any error
	/// hands control to StartGameTransition. With no session the transition is told at once.
	/// </summary>
	public IEnumerator WaitForFacebookLogin(float waitTime=1f) {
		float startTime = Time.time;
		while(!IsLoggedIn && Time.time-startTime < waitTime) {yield return 0;}

		if(IsLoggedIn) {
			OpenGraph.RequireAuth = false;
			OpenGraph.Get("me",
				delegate (IGraphResult result) {
				
				//If an OAuth error occurs, log the user out
				Dictionary<string, object> dictionary = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
				if (dictionary != null && dictionary.ContainsKey("error")) {
					object dictDictionary;
					if (
						(dictionary["error"] is Dictionary<string, object>) && (dictionary["error"] as Dictionary<string, object>).TryGetValue("type", out dictDictionary) && 
						(string)dictDictionary == "OAuthException"
						) {
						FB.LogOut();
					}
					
					if (Manager<MenuManager>.Instance.Transitions.Exists("StartGameTransition")) {
						((StartGameTransition)Manager<MenuManager>.Instance.Get<Transition>("StartGameTransition")).HandleFacebookLogin();
					}
					
					return;
				}
				
				LoadUserData(true);
				Manager<NotificationManager>.Instance.RegisterPushNotifications();
				
			},
				new string[0]);

			// Restored as soon as Get returns, not when its callback fires.
			OpenGraph.RequireAuth = true;
		}else {
			if (Manager<MenuManager>.Instance.Transitions.Exists("StartGameTransition")) {
				((StartGameTransition)Manager<MenuManager>.Instance.Get<Transition>("StartGameTransition")).HandleFacebookLogin();
			}
		}
	}
	
	/// <summary>
	/// Ends only when the local isLoggedIn field is set through the IsLoggedIn setter; an SDK
	/// session alone doesn't end the wait.
	/// </summary>
	public IEnumerator HandleWebplayer() {
		
		LoadUserData(true);

		while(!isLoggedIn) {
			yield return 0;
		}
	}

	/// <summary>
	/// Does nothing while the ask popup is open; at the daily limit it shows a feedback message
	/// instead of the popup.
	/// </summary>
	public void AskForSpeedUps() {
		if (Manager<MenuManager>.Instance.Get<Popup>("FacebookAskForSpeedUpsPopup").Enabled) {
			return;
		}

		if (!CanAskSpeedUps) {
			((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(FeedbackMessage.MessageTypes.SpeedUpsLimitReached);
			Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable);
		}else {
			((FacebookAskForSpeedUpsPopup)Manager<MenuManager>.Instance.Get<Popup>("FacebookAskForSpeedUpsPopup")).UpdateInformation();
			Manager<MenuManager>.Instance.Set<Popup>("FacebookAskForSpeedUpsPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable);
		}
	}

	public void SendGift(Item item, GiftButton.Sources source) {
		((FacebookSendGiftPopup)Manager<MenuManager>.Instance.Get<Popup>("FacebookSendGiftPopup")).UpdateInformation(item, source);
		Manager<MenuManager>.Instance.Set<Popup>("FacebookSendGiftPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Hide);
	}

	#region Requests
	/// <summary>
	/// Moves each selected friend's pending received requests into requestsBeingHandled and off the
	/// friend, so the social UI stops showing them. Returns the recipients' profile IDs, or null
	/// for an empty selection.
	/// </summary>
	List<string> HandleBaseRequest(List<FBUser> selectedFriends) {
		if (selectedFriends.IsEmpty()) {return null;}

		friendsBeingHandled = selectedFriends;
		requestsBeingHandled = new List<FBRequest>();
		
		List<string> to = new List<string>();
		
		foreach (FBUser friend in selectedFriends) {
			List<FBRequest> requests = friend.GetPendingReceivedRequests();
			foreach (FBRequest request in requests) {
				requestsBeingHandled.Add(request);
				friend.PendingRequests.Remove(request);
			}
			
			to.Add(friend.ProfileID);
		}

		UpdateSocialInterface();

		return to;
	}

	public void HandleStartOfGameRequest(List<FBUser> selectedFriends) {
		// Marked before the request is sent, so from here on GetData saves the sent flag instead
		// of the gift data.
		sendGifts.IsSent=true;

		List<string> to = HandleBaseRequest(selectedFriends);
		
		if (to.IsFilled()) {
			StartCoroutine(AppRequest(FBRequest.RequestTypes.Send, sendGifts.TargetObjectType, sendGifts.TargetId, sendGifts.TargetAmount, to.ToArray(), HandleBaseRequestSent));
		}
		
		HandleData.SaveGame();
	}

	/// <summary>
	/// IDs and picture URLs are gathered in the same order so that inviteIds can be paired with the
	/// result later.
	/// </summary>
	public void HandleInviteFriendsRequest(List<FBUser> selectedFriends) {
		friendsBeingHandled = selectedFriends;
		
		List<string> to = new List<string>();
		List<string> urls = new List<string>();
		
		foreach (FBUser friend in selectedFriends) {
			to.Add(friend.ProfileID);
			urls.Add(friend.PictureUrl);
		}
		
		if (to.IsFilled()) {
			StartCoroutine(InviteRequest(to.ToArray(), HandleInviteFriendsRequestSent, urls.ToArray()));
		}
		
		HandleData.SaveGame();
	}
	
	public IEnumerator InviteRequest(string[] to = null, FacebookDelegate<IAppRequestResult> callback = null, string[] urls=null) {
		yield return StartCoroutine(Check());

		if(!IsLoggedIn) {
			yield break;
		}
		
		inviteIds = urls;
		
		string message = "Like Animal Crossing? Play Castaway Paradise! It's free!";
		FB.AppRequest(message, to, null, null, null, string.Empty, string.Empty, callback);

	}

	public void HandleInviteFriendsRequestSent(IAppRequestResult result) {
		// A failure is either an SDK error string or an error_code key in the raw JSON.
		if (!string.IsNullOrEmpty(result.Error) || Prime31.Json.decode(result.RawResult).ToHashtable().ContainsKey("error_code")) {
			Debug.LogError(string.Format("[HandleInviteFriendsRequestSentFailed] {0}", result.Error));
			return;
		}else {
			if (!string.IsNullOrEmpty(result.RawResult) && !result.Cancelled) {
				Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable);

				Hashtable resultTable = Facebook.MiniJSON.Json.Deserialize(result.RawResult).ToHashtable();
				List<string> sentTo = null;
				// Recipients come either as one comma-separated "to" value or as indexed keys; for
				// example "to[0]"="11" and "to[1]"="22" give ["11","22"], and the loop stops at
				// the first missing index.
				if (resultTable.ContainsKey("to")) {
					sentTo = new List<string>(resultTable["to"].ToString().Split(','));
				}else {
					sentTo = new List<string>();
					int index=0;
					do{
						string key = string.Format("to[{0}]", index);
						if(resultTable.ContainsKey(key)) {
							sentTo.Add(resultTable[key].ToString());
							index++;
						}else {
							break;
						}
					}while(true);
				}
			
				Manager<DailyChallengeManager>.Instance.UpdateObjectives(DailyChallengeObjective.ObjectiveTypes.Invite, DailyChallengeObjective.UpdateTypes.Add, sentTo.Count);
				
				// Pairs sentTo[i] with inviteIds[i], so it relies on the result listing recipients
				// in selection order.
				for (int i=0; i<sentTo.Count; i++) {
					string userId = sentTo[i];
					invites.Set(userId, new FBInvite(userId, inviteGifts.TargetObjectType, inviteGifts.TargetAmount, inviteGifts.TargetId, inviteIds[i]));
				}
				
				if (Manager<MenuManager>.Instance.Get<Popup>("FacebookInviteFriendsPopup").Enabled) {
					((FacebookInviteFriendsPopup)Manager<MenuManager>.Instance.Get<Popup>("FacebookInviteFriendsPopup")).UpdateFriends();
				}
				
				HandleData.SaveGame();
			}
			
			//Delete request so the user wont receive it for the speed up
			requestsBeingHandled.HandleAction((FBRequest r) => DeleteRequest(r));
		}
	}

	public void HandleSendItemRequest(List<FBUser> selectedFriends, string itemId) {
		List<string> to = HandleBaseRequest(selectedFriends);
		
		if (to.IsFilled()) {
			StartCoroutine(AppRequest(FBRequest.RequestTypes.Send, FBRequest.ObjectTypes.Item, itemId, 1, to.ToArray(), HandleSendItemRequestSent));
		}
	}
	
	public void HandleSendSpeedUpsRequest(List<FBUser> selectedFriends) {
		List<string> to = HandleBaseRequest(selectedFriends);
		
		if (to.IsFilled()) {
			StartCoroutine(AppRequest(FBRequest.RequestTypes.Send, FBRequest.ObjectTypes.SpeedUp, string.Empty, 1, to.ToArray(), HandleBaseRequestSent));
		}
	}

	/// <summary>
	/// On error the requests taken by HandleBaseRequest stay off the friends locally and aren't
	/// deleted.
	/// </summary>
	public void HandleBaseRequestSent(IAppRequestResult result) {

		if (!string.IsNullOrEmpty(result.Error)) {
			Debug.LogError(string.Format("[HandlePendingReceivedRequestCallBackFailed] {0}", result.Error));
			return;
		}else {

			requestsBeingHandled.HandleAction((FBRequest r) => DeleteRequest(r));
		}
	}

	public void HandleSendItemRequestSent(IAppRequestResult result) {

		if (!string.IsNullOrEmpty(result.Error) || string.IsNullOrEmpty(result.RawResult) || result.Cancelled) {
			((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(FeedbackMessage.MessageTypes.SendGiftFailed);
			Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable);

			Debug.LogError(string.Format("[HandleItemSentFailed] {0}", result.Error));
			return;
		}else {

			((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(FeedbackMessage.MessageTypes.SendGiftSuccessful);
			Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable);

			((FacebookSendGiftPopup)Manager<MenuManager>.Instance.Get<Popup>("FacebookSendGiftPopup")).RemoveItem();

			// Reopens the popup that was showing before, once, and then forgets it.
			if (Manager<MenuManager>.Instance.Popups.Previous != null) {
				Manager<MenuManager>.Instance.Set<Popup>(Manager<MenuManager>.Instance.Popups.Previous.GetType().ToString(), MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Show);
				Manager<MenuManager>.Instance.Popups.Previous = null;
			}
			
			//Delete request so the user wont receive it again
			requestsBeingHandled.HandleAction((FBRequest r) => DeleteRequest(r));
		}
	}
	
	/// <summary>
	/// Invite requests exist only locally, built from the invites dictionary, so they are removed
	/// by FromID. The other types are deleted through the Graph API, and updateRequests fetches the
	/// requests again afterwards.
	/// </summary>
	public void DeleteRequest(FBRequest request, bool updateRequests=false) {
		switch(request.RequestType) {
			case FBRequest.RequestTypes.Invite:
				invites.Remove(request.FromID);
				break;
			default:
				if (!updateRequests) {
					DeleteRequest(request.ID);
				}else {
					DeleteRequest(request.ID, DeleteRequestsCallBack);
				}
				break;
		}
	}

	public void DeleteRequest(string id, FacebookDelegate<IGraphResult> callback = null)  {
		if(callback == null) {
			FB.API(id, HttpMethod.DELETE, null);
		}else {
			FB.API(id, HttpMethod.DELETE, callback);
		}
	}

	public void DeleteRequestsCallBack(IGraphResult result)  {
		if(result.Error != null) {
			Debug.LogError("[DeleteRequestsCallback] " + result.Error);
			return;
		}else {
			HandleRequests();
		}
	}

	/// <summary>
	/// Enum values go into the JSON data payload as integer strings, and item is left out when
	/// empty. For Send with SpeedUp and amount 2 the message is "Have 2 speed up(s)!"; any type
	/// pair not listed sends an empty message.
	/// </summary>
	public IEnumerator AppRequest(FBRequest.RequestTypes requestType, FBRequest.ObjectTypes requestObjectType, string item="", int amount=1, string[] to = null, FacebookDelegate<IAppRequestResult> callback = null)  {
		yield return StartCoroutine(Check());

		if(!IsLoggedIn) {
			yield break;
		}
		
		string message = string.Empty;
		
		Dictionary<string, string> data = new Dictionary<string, string>();
		data.Add("requestType", ((int)requestType).ToString());
		data.Add("requestObjectType", ((int)requestObjectType).ToString());
		if(!string.IsNullOrEmpty(item)) {
			data.Add("item", item);
		}
		data.Add("amount", amount.ToString());
		
		switch(requestType) {
			case FBRequest.RequestTypes.Ask:
				switch(requestObjectType) {
					case FBRequest.ObjectTypes.SpeedUp:
						message = "Help me out by sending me a speed up";
						break;
				}
				break;
			case FBRequest.RequestTypes.Send:
				switch(requestObjectType) {
					case FBRequest.ObjectTypes.SpeedUp:
						message = string.Format("Have {0} speed up(s)!", amount);
						break;
					case FBRequest.ObjectTypes.Pearls:
						message = string.Format("Have {0} pearl(s)!", amount);
						break;
					case FBRequest.ObjectTypes.Gems:
						message = string.Format("Have {0} gem(s)!", amount);
						break;
					case FBRequest.ObjectTypes.Item:
						message = string.Format("Here, take one {0}!", Manager<GameManager>.Instance.ItemSystem.Resources.Objects[item].Component.LocalizedDisplayName);
						break;
				}
				break;
		}

		FB.AppRequest(message, to, null, null, null, Facebook.MiniJSON.Json.Serialize(data), string.Empty, callback);
	}

	/// <summary>
	/// Formats the localized template with objects, or returns an empty string when no message has
	/// that id.
	/// </summary>
	public string GetMessage(string id, params object[] objects) {
		FBMessage message = fbMessages.Find(m => m.ID == id);
		return message!=null ? string.Format(message.LocalizedMessage, objects) : string.Empty;
	}
		
	public void GetInvitableFriends(FacebookDelegate<IGraphResult> callback)  {
		FB.API("/v2.4/me/invitable_friends", HttpMethod.GET, callback);
	}
	
	/// <summary>
	/// A continuous call starts the polling loop only when none is running; if one is running it
	/// falls to the else branch and does a single fetch.
	/// </summary>
	public void GetRequests(bool continuesly, bool checkLoggedIn=false) {
		if (continuesly && handleAppRequests==null) {
			if(!checkLoggedIn || IsLoggedIn) {
				handleAppRequests = StartCoroutine("HandleAppRequests");
			}
		}else {
			if(!checkLoggedIn || IsLoggedIn) {
				HandleRequests();
			}
		}
	}

	public void HandleRequests()  {
		FB.API("/v2.4/me/apprequests", HttpMethod.GET, GetRequestsCallback);
	}

	/// <summary>
	/// The social UI is refreshed only when the result holds at least one request.
	/// </summary>
	public void GetRequestsCallback(IGraphResult result)  {
		if(result.Error != null) {
			Debug.LogError("[GetRequestsCallback] " + result.Error);
			return;
		}else {
			if (result.ReadRequests().IsFilled()) {
				UpdateSocialInterface();
			}
		}
	}
	#endregion

	/// <summary>
	/// Waits for the end of the frame so ReadPixels reads a fully rendered screen; the capture is
	/// full-screen RGB24 with no mipmaps, and Apply uploads it to the texture.
	/// </summary>
	public IEnumerator MakeScreenshot() {
		yield return new WaitForEndOfFrame();
		
		int width = Screen.width;
		int height = Screen.height;
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();
		
		lastScreenshot = tex;


		yield return true;
	}
	
	/// <summary>
	/// Closes closePopup and stops when Facebook is off or the intro tutorial runs. A fresh
	/// screenshot is taken before closePopup is closed, so it is captured while still open.
	/// </summary>
	public IEnumerator ShowSharePopup(OpenGraph.GraphAction graphAction, string objectId, ScreenshotType createScreenshot, Popup closePopup, Texture2D screenshot=null) {
		if(!BuildProfile.Instance.FacebookActive) {
			if(closePopup != null) {	
				closePopup.Close();
			}
			yield break;
		}
		
		if (Manager<TutorialManager>.Instance.IntroTutorial) {
			if (closePopup!=null) {
				closePopup.Close();
			}
			
			yield break;
		}
		
		if (createScreenshot == ScreenshotType.AssignScreenshot) {
			lastScreenshot = screenshot;
		}

		if (createScreenshot == ScreenshotType.TakeScreenshot) {
			yield return StartCoroutine(GetScreenshot());
		}
		
		if(closePopup != null) {	
			closePopup.Close();
		}
		
		OpenGraphData graphData = OpenGraph.FindGraphDataById(objectId);
		
		if (graphData == null) {
			Debug.LogError(string.Format("OpenGraph Object with id [{0}] not found.", objectId));
			yield break;
		}	
		
		if (createScreenshot == ScreenshotType.GetScreenshotFromObjectId) {
			// The wait is ended by GetGraphImageCallback on error or by DownloadImage once the
			// picture has loaded.
			waitingForImageCallback = true;
			OpenGraph.RequireAuth = false;
			// With redirect=false the picture endpoint answers with data holding the image URL
			// instead of the image, and GetPictureURL reads that URL.
			string url = string.Format("{0}/picture?redirect=false&type=normal", graphData.NodeId);
			OpenGraph.Get(url, GetGraphImageCallback);	
			OpenGraph.RequireAuth = true;
		
			while(waitingForImageCallback) {
				yield return null;
			}
		}
		
		((ShareMessagePopup)Manager<MenuManager>.Instance.Get<Popup>("ShareMessagePopup")).UpdateInformation(graphAction, graphData, createScreenshot != ScreenshotType.Nothing ? lastScreenshot : null, createScreenshot == ScreenshotType.TakeScreenshot || createScreenshot == ScreenshotType.AssignScreenshot);
		Manager<MenuManager>.Instance.Set<Popup>("ShareMessagePopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable);
	}

	#region Callbacks
	/// <summary>
	/// Overload that takes a texture directly; it stores it and ends the wait.
	/// </summary>
	void GetGraphImageCallback(Texture2D obj) {
		lastScreenshot = obj;
		
		waitingForImageCallback = false;
	}

	bool waitingForImageCallback;
	/// <summary>
	/// On error the screenshot is cleared so the share popup gets no image.
	/// </summary>
	void GetGraphImageCallback(IGraphResult result) {
		if(!OpenGraph.HandleCallbackError("GetGraphImageCallback", result)) {
			StartCoroutine(DownloadImage(result.GetPictureURL()));    
		}else {
			lastScreenshot = null;
			
			waitingForImageCallback = false;
		}
	}
	
	IEnumerator DownloadImage(string url) {
		WWW www = new WWW(url);
		yield return www;
		
		lastScreenshot = www.texture;
		
		waitingForImageCallback = false;
	}
	#endregion

	/// <summary>
	/// With no texture given it captures the screen; otherwise it uses the texture as is.
	/// </summary>
	public IEnumerator GetScreenshot(Texture2D screenshot=null) {
		lastScreenshot = screenshot;
		
		if(lastScreenshot == null) {
			yield return StartCoroutine(MakeScreenshot());
		}
	}
	
	void UpdateLoggedInUser()  {
		FB.API("/v2.4/me/?fields=id,name,email,birthday,gender,locale,picture", HttpMethod.GET, UpdateLoggedInUserCallBack);
    }
	
	/// <summary>
	/// On error loggedInUser keeps its earlier value and no registration happens.
	/// </summary>
	public void UpdateLoggedInUserCallBack(IGraphResult result) {
		if(result.Error != null) {
			return;	
		}else {
			loggedInUser = result.ReadUser();
			StartCoroutine(Manager<ConnectionManager>.Instance.RegisterFBUser());	
		}
	}
	
	void UpdateFriends() {
		FB.API("/v2.4/me/friends?fields=id,name,installed,picture", HttpMethod.GET, UpdateFriendsCallBack);
	}
	
	/// <summary>
	/// Replaces the friend list with the fetched one. For each friend holding a saved invite but no
	/// Invite request, one is added from the invite so the social UI can show it. Queued callbacks
	/// then run and retrievedFriends is set; on error neither happens.
	/// </summary>
	public void UpdateFriendsCallBack(IGraphResult result) {
		if(result.Error != null) {
			return;
		}else {
			friendsList = result.ReadFriends();
			
			//check if new invite has been answered
			foreach (FBUser friend in friendsList) {
				if (invites.ContainsKey(friend.ProfileID)) {
					FBRequest sameRequest = friend.PendingRequests.Find(r => r.RequestType == FBRequest.RequestTypes.Invite);
					if (sameRequest == null) {
						friend.PendingRequests.Add(invites[friend.ProfileID].CreateRequest(friend));
						UpdateSocialInterface();
					}
				}
			}
			
			foreach(System.Action action in retrievedFriendsActionQueue) {
				if(action != null) {
					action.Invoke();
				}
			}

			retrievedFriendsActionQueue.Clear();
			retrievedFriends = true;
		}
	}

	/// <summary>
	/// All returns the live list itself, while the other filters return new lists; an unknown value
	/// returns null.
	/// </summary>
	public List<FBUser> GetFriends(FindFriendsType findType) {
		switch(findType) {
		case FindFriendsType.All:
				return friendsList;
		case FindFriendsType.Installed:
				return friendsList.FindAll(u=>u.Installed);
		case FindFriendsType.NotInstalled:
				return friendsList.FindAll(u=>!u.Installed);
		case FindFriendsType.HasPendingAskRequest:
				return friendsList.FindAll(u=>u.HasRequest());
		case FindFriendsType.HasPendingSendRequest:
				return friendsList.FindAll(u=>u.HasGift());
		default:
				return null;
		}
	}
	#endregion

	#region Un/Register Speed Ups
	public void AskForSpeedUps(List<FBUser> selectedFriends) {
		if (selectedFriends.IsEmpty()) {
			return;
		}
	
		friendsBeingHandled = selectedFriends;
		
		List<string> to = new List<string>();
		
		foreach (FBUser friend in selectedFriends) {
			to.Add(friend.ProfileID);
		}	
	
		StartCoroutine(AppRequest(FBRequest.RequestTypes.Ask, FBRequest.ObjectTypes.SpeedUp, string.Empty, 1, to.ToArray(), AskForSpeedUpsCallback));
	}
		
	public void AskForSpeedUpsCallback(IAppRequestResult result) {
		if(result.Error != null) {
			Debug.LogError("[AskForSpeedUpsCallback] " + result.Error);
			return;
		}else {
			// Counts the selected friends, not the recipients named in the result.
			askedSpeedUpsToday += friendsBeingHandled.Count;
		}
	}
	#endregion

	#region HandleFriendsData
	/// <summary>
	/// Daily counters and gift state are restored only when the last load was today; otherwise they
	/// keep their defaults, which resets them each day. The reward flag and sent invites are always
	/// restored.
	/// </summary>
	protected override void SetData() {
		if (TimeData.IsToday(HandleData.LastLoadDate)) {
			askedSpeedUpsToday = HandleData.StringToInt(0, Manager<FacebookManager>.saveData.Get("AskedSpeedUpsToday"));
			
			if (Manager<FacebookManager>.saveData.ContainsKey("StartOfGameGift")) {
				sendGifts.IsSent = HandleData.StringToBool(false, Manager<FacebookManager>.saveData.Get("StartOfGameGiftSent"));
				
				// Gift data is saved only while unsent, so it is restored only in that case.
				if (!sendGifts.IsSent) {
					sendGifts.Initialize(Manager<FacebookManager>.saveData.GetHashtable("StartOfGameGift"));
				}
			}
			
			if (Manager<FacebookManager>.saveData.ContainsKey("InviteFriendsGift")) {
				inviteGifts.Initialize(Manager<FacebookManager>.saveData.GetHashtable("InviteFriendsGift"));
			}
		}

		rewardReceived = HandleData.StringToBool(false, Manager<FacebookManager>.saveData.Get("RewardReceived"));

		SetList(Manager<FacebookManager>.saveData.GetArrayList("InvitesSent"));
	}
	
	/// <summary>
	/// Set overwrites by UserId, so duplicate saved entries collapse to the last one.
	/// </summary>
	void SetList(ArrayList invitesList) {
		this.invitesList = invitesList;
			
		foreach (object invite in invitesList) {
			FBInvite fbInvite = new FBInvite(invite.ToHashtable());
			invites.Set<string, FBInvite>(fbInvite.UserId, fbInvite);
		}
	}


	/// <summary>
	/// SetIf writes only when its condition holds; for example a count of 0 isn't written, and
	/// SetData reads a missing value back as 0.
	/// </summary>
	public override void GetData(Hashtable data) {
		Manager<FacebookManager>.saveData.SetIf("AskedSpeedUpsToday", askedSpeedUpsToday, askedSpeedUpsToday > 0);
		
		Manager<FacebookManager>.saveData.SetIf("RewardReceived", rewardReceived, rewardReceived);

		Manager<FacebookManager>.saveData.SetIf("StartOfGameGiftSent", sendGifts.IsSent, sendGifts.IsSent);
		Manager<FacebookManager>.saveData.SetIf("StartOfGameGift", sendGifts.GetData(), !sendGifts.IsSent);

		Manager<FacebookManager>.saveData.Set("InviteFriendsGift", inviteGifts.GetData());

		Manager<FacebookManager>.saveData.Set("InvitesSent", GetList());

		base.GetData(data);
	}

	/// <summary>
	/// The shared buffer is cleared first so that repeated saves don't duplicate entries.
	/// </summary>
	ArrayList GetList() {
		invitesList.Clear();
		foreach (FBInvite invite in invites.Values) {
			invitesList.Add(invite.GetData());
		}

		return invitesList;
	}
	#endregion

	#region Other
	public void UpdateSocialInterface() {
		Manager<MenuManager>.Instance.InGameMenu.UpdateSocial(GetFriends(FindFriendsType.HasPendingAskRequest), GetFriends(FindFriendsType.HasPendingSendRequest));
	}
	#endregion

	/// <summary>
	/// Counts down by deltaTime and ends early once friends have arrived; with the default 0.3
	/// seconds at 60 frames per second it waits about 18 frames at most.
	/// </summary>
	public IEnumerator WaitForFriendsRetrieved(float maxWaitTime = 0.3f) {
		float waitTime = maxWaitTime;
		
		while (waitTime > 0) {
			waitTime -= Time.deltaTime;
			
			if (!retrievedFriends) {
				yield return null;
			}else {
				yield break;
			}
		}
	}

	/// <summary>
	/// Set after the first friend fetch succeeds.
	/// </summary>
	bool retrievedFriends;

}
