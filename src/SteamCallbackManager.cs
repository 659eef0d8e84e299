/*
 * Turns Steamworks callbacks for overlay activation, microtransaction authorization, DLC
 * installation, activation code registration and proof-of-purchase keys into C# events that other
 * code can subscribe to. Start creates the callbacks only when SteamManager reports that Steam is
 * initialized; otherwise none is registered and no event is raised. Each private handler forwards
 * the callback data to its event, and the overlay handler also records whether the overlay is
 * active.
 */
using UnityEngine;
using Steamworks;

public class SteamCallbackManager : SA_Singleton<SteamCallbackManager> 
{
		/// <summary>
		/// The Callback objects are kept in fields so they stay referenced for the life of this
		/// component; Steamworks.NET unregisters a callback once it is collected.
		/// </summary>
		private Callback<GameOverlayActivated_t> overlayCallback;
		private Callback<MicroTxnAuthorizationResponse_t> microTxnAuthorizationCallback;
		private Callback<DlcInstalled_t> dlcInstalledCallback;
		public Callback<RegisterActivationCodeResponse_t> registerActivationCodeResponseCallback;
		public Callback<AppProofOfPurchaseKeyResponse_t> appProofOfPurchaseKeyResponseCallback;
		
		private bool _overlayEnabled = false;
		public bool OverlayEnabled { get { return _overlayEnabled; } }

		private void Start ()
		{
				// If Steam is not initialized when Start runs, the callbacks stay null and
				// OverlayEnabled stays false.
				if(SteamManager.Initialized)
				{
						overlayCallback			= Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivatedCallback);
						microTxnAuthorizationCallback	= Callback<MicroTxnAuthorizationResponse_t>.Create(OnMicroTxnAuthorizationCallback);
						dlcInstalledCallback			= Callback<DlcInstalled_t>.Create(OnDLCInstalledCallback);
						registerActivationCodeResponseCallback = Callback<RegisterActivationCodeResponse_t>.Create(OnRegisterActivationCodeResponseCallback);
						appProofOfPurchaseKeyResponseCallback = Callback<AppProofOfPurchaseKeyResponse_t>.Create(OnAppProofOfPurchaseKeyResponseCallback);
						
						Debug.Log("SteamCallbackManager initialized...");
				}
		}

		public event System.Action<GameOverlayActivated_t> OnGameOverlayActivated;

		private void OnAppProofOfPurchaseKeyResponseCallback (AppProofOfPurchaseKeyResponse_t param)
		{
				// The null check keeps a callback that has no subscribers from throwing.
				if (OnAppProofOfPurchaseKeyResponse != null)
						OnAppProofOfPurchaseKeyResponse (param);
		}

		private void OnRegisterActivationCodeResponseCallback (RegisterActivationCodeResponse_t param)
		{
				if (OnRegisterActivationCodeResponse != null)
						OnRegisterActivationCodeResponse (param);
		}
		
		private void OnDLCInstalledCallback (DlcInstalled_t param)
		{
				if (OnDLCInstalled != null)
						OnDLCInstalled (param);
		}
		
		private void OnMicroTxnAuthorizationCallback (MicroTxnAuthorizationResponse_t param)
		{
				if (OnMicroTxnAuthorization != null)
						OnMicroTxnAuthorization (param);
		}
		
		public event System.Action<MicroTxnAuthorizationResponse_t> OnMicroTxnAuthorization;

		public event System.Action<DlcInstalled_t> OnDLCInstalled;

		public event System.Action<RegisterActivationCodeResponse_t> OnRegisterActivationCodeResponse;

		public event System.Action<AppProofOfPurchaseKeyResponse_t> OnAppProofOfPurchaseKeyResponse;
		
		private void OnGameOverlayActivatedCallback (GameOverlayActivated_t param)
		{
				// Any nonzero m_bActive counts as active: 0 gives false, and 1 gives true. The
				// flag is updated before the event is raised, so subscribers that read
				// OverlayEnabled see the new state.
				_overlayEnabled = param.m_bActive == 0 ? false : true;
				
				if (OnGameOverlayActivated != null)
						OnGameOverlayActivated (param);
		}

}
