/*
 * Holds one build's settings as a Unity asset: target platform, store, feature toggles, debug
 * switches, camera zoom values and optional save-data overrides. Instance loads the asset from
 * Resources once and caches it in a static field. Callers then read settings through its read-only
 * properties. The zoom properties seed their runtime values lazily from the serialized zooming
 * vector, and VersionCode derives an integer from the versionNumber text.
 */
using System.Text.RegularExpressions;
using System;
using UnityEngine;
using System.Collections.Generic;

public class BuildProfile : ScriptableObject {

	private const int subversionStartRevision = 4200;
	private const int majorRevision = 2;
	private static BuildProfile instance;

	[SerializeField] private int subversionRevision = 4200;
	[SerializeField] private bool macAppStoreValidation;
	[SerializeField] private string versionNumber;
	[SerializeField] private Vector3 zooming = new Vector3(1f, 1f, 1f);
	[SerializeField] private int steamAppId;
	[SerializeField] private StoreType storeVersion = StoreType.AppStore;
	[SerializeField] private string profileGuid;
	[SerializeField] private string profileName;
	[SerializeField]  private string productName = "Castaway Paradise";
	[SerializeField] private BuildPlatform platform = BuildPlatform.iOS;
	/// <summary>
	/// These are not serialized, so both zoom values exist only at runtime and are seeded from
	/// zooming.z on first read.
	/// </summary>
	private float currentZooming = 0f;
	private float targetZooming = 0f;
	[SerializeField] private InputSystem.PreferredInputDevice inputSupported = InputSystem.PreferredInputDevice.Controller;
	[SerializeField] private bool persistantConnection;
	[SerializeField] private int columnID;
	[SerializeField] private BuildType buildVersion;
	[SerializeField] private string uid = string.Empty;
	[SerializeField] private bool facebookActive;
	[SerializeField] private bool leaderboardsActive;
	[SerializeField] private bool speedupsActive;
	[SerializeField] private bool pearlsActive;
	[SerializeField] private bool handleData;
	[SerializeField] private bool loadLastData;
	[SerializeField] private bool startTutorial;
	[SerializeField] private bool handleDebugging;
	[SerializeField] private bool allPacksUnlocked;
	[SerializeField] private bool staminaEnabled;
	[SerializeField] private bool instantEvolve;
	[SerializeField] private bool structuresUnlocked;
	[SerializeField] private bool structuresUpgraded;
	[SerializeField] private bool cheatsEnabled;
	[SerializeField] private bool advertisementsEnabled;
	[SerializeField] private bool alwaysProfitAtTheStockMarket;
	[SerializeField] private bool fiveSecondBanking;
	[SerializeField] private TextAsset overrideSaveSlot1;
	[SerializeField] private TextAsset overrideSaveSlot2;
	[SerializeField] private TextAsset overrideSaveSlot3;

	/// <summary>
	/// Only stores the name; every other field keeps its declared initializer.
	/// </summary>
	public BuildProfile(string profileName) {
		this.profileName = profileName;
	}

	private static Dictionary<string, int> aio;

	/// <summary>
	/// Reads every value from Instance rather than from this object, so the map reflects the loaded
	/// asset whichever profile it is called on; the enums are stored by name, e.g. "iOS".
	/// </summary>
	public Dictionary<string, object> GetVersionData() {
		Dictionary<string, object> result = new Dictionary<string, object>();
		result.Add("platform", Instance.platform.ToString());
		result.Add("storeVersion", Instance.storeVersion.ToString());
		result.Add("buildVersion", Instance.buildVersion.ToString());
		result.Add("uid", Instance.uid);
		return result;
	}

	public static BuildProfile Instance {
		get {
			// Loads on first access and caches the result; if no asset exists at that Resources
			// path, Load returns null and the next access tries again.
			if(instance == null) {
				instance = Resources.Load<BuildProfile>("BuildPlayer/BuildProfile");
			}
			return instance;
		}
	}

	public bool MacAppStoreValidation {
		get {
			return macAppStoreValidation;
		}
		set {
			if(macAppStoreValidation != value) {
				macAppStoreValidation = value;
			}
		}
	}

	public int SubversionRevision {
		get {
			return subversionRevision;
		}
	}

	public string VersionNumber {
		get {
			return versionNumber;
		}
	}

	public int SteamAppId {
		get {
			return steamAppId;
		}
	}

	public string ProfileGuid {
		get {
			return profileGuid;
		}
	}

	public string ProfileName {
		get {
			return profileName;
		}
	}

	public Vector3 Zooming {
		get {
			// A zero vector is replaced with (1,1,1) and written back, so this getter never
			// returns zero.
			if(this.zooming == Vector3.zero) {
				this.zooming = Vector3.one;
			}	
			return this.zooming;
		}
	}

	public float CurrentZooming {
		get {
			// Reseeds from zooming.z whenever IsNeutral holds for the stored value; it reads the
			// serialized field, not Zooming, so the zero-to-one substitution above is not applied
			// here.
			if(currentZooming.IsNeutral()) {
				currentZooming = zooming.z;
			}
			return currentZooming;
		}
		set { currentZooming = value; }
	}

	public float TargetZooming {
		get {
			// Same lazy seeding as CurrentZooming, held in its own field so the two values can be
			// set independently.
			if(targetZooming.IsNeutral()) {
				targetZooming = zooming.z;
			}
			return targetZooming;
		}
		set { targetZooming = value;	}
	}

	public bool PersistantConnection {
		get { return persistantConnection; }
	}

	public int ColumnID {
		get { return columnID; }
	}

	public StoreType StoreVersion {
		get {
			return storeVersion;
		}
	}

	public string ProductName {
		get {
			return productName;
		}
	}

	public BuildType BuildVersion {
		get {
			return buildVersion;
		}
	}


	public BuildPlatform Platform {
		get {
			return platform;
		}
	}

	public InputSystem.PreferredInputDevice SupportedInput {
		get {
			return inputSupported;
		}
	}

	public bool IsTouchInteractionAllowed() {
		// A bit test on the input flags: true when the Touch bit is set, whatever other devices
		// are set alongside it.
		return (SupportedInput & InputSystem.PreferredInputDevice.Touch) != 0;
	}

	public enum BuildPlatform { Android, iOS, Mac, Windows, Web, XboxOne, Playstation4 }
	public enum BuildType { Development, Production }
	/// <summary>
	/// Flag values are distinct powers of two so stores can be combined, e.g. AppStore | Steam is
	/// 17.
	/// </summary>
	[FlagsAttribute] public enum StoreType {  AppStore = 1, Amazon = 2, GooglePlay = 4 , FacebookCanvas = 8, Steam = 16, XboxMarketplace = 32, PlaystationStore = 64 };

	public string Uid {
		get {
			return uid;
		}
	}

	public bool FacebookActive {
		get {
			return facebookActive;
		}
	}

	public bool LeaderboardsActive {
		get {
			return leaderboardsActive;
		}
	}

	public bool SpeedupsActive {
		get {
			return speedupsActive;
		}
	}

	public bool PearlsActive {
		get {
			return pearlsActive;
		}
	}

	public bool HandleSaveData {
		get {
			return handleData;
		}
	}

	public bool LoadLastData {
		get {
			return loadLastData;
		}
	}

	public bool StartTutorial {
		get {
			return startTutorial;
		}
	}

	public bool HandleDebugging {
		get {
			return handleDebugging;
		}
	}

	public bool AllPacksUnlocked {
		get {
			return allPacksUnlocked;
		}
	}

	public bool StaminaEnabled {
		get {
			return staminaEnabled;
		}
	}

	public bool InstantEvolve {
		get {
			return instantEvolve;
		}
	}

	public bool StructuresUnlocked {
		get {
			return structuresUnlocked;
		}
	}

	public bool StructuresUpgraded {
		get {
			return structuresUpgraded;
		}
	}

	public bool CheatsEnabled {
		get {
			return cheatsEnabled;
		}
	}

	public bool AdvertisementsEnabled {
		get {
			return advertisementsEnabled;
		}
	}

	public bool AlwaysProfitAtTheStockMarket {
		get {
			return alwaysProfitAtTheStockMarket;
		}
	}

	public bool FiveSecondBanking {
		get {
			return fiveSecondBanking;
		}
	}

	public TextAsset OverrideSaveSlot1 {
		get {
			return overrideSaveSlot1;
		}
	}

	public TextAsset OverrideSaveSlot2 {
		get {
			return overrideSaveSlot2;
		}
	}

	public TextAsset OverrideSaveSlot3 {
		get {
			return overrideSaveSlot3;
		}
	}

	public TextAsset OverrideSaveSlot(string saveId) {
		// Case-sensitive match on the three save identifiers; any other id, including different
		// casing, yields null, as does a slot with no asset assigned.
		switch(saveId) {
			case "SaveData":
			return overrideSaveSlot1;
			case "SaveData2":
			return overrideSaveSlot2;
			case "SaveData3":
			return overrideSaveSlot3;
			default:
			return null;
    	}
	}

	public int VersionCode {
		get {
			// Strips every non-digit and parses the rest, e.g. "1.2.3" becomes "123" and so 123;
			// if nothing is left or the digits exceed int range, TryParse fails and 0 is returned.
			Regex pattern = new Regex("[^0-9]");
			int v = 0;
			int.TryParse(pattern.Replace(versionNumber, string.Empty), out v);
			return v;
		}
	}
}
