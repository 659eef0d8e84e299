/*
 * Central table of gameplay tuning values: currency limits, world geometry, catch ranges, spawn
 * rates, inventory sizes, quest pacing, server and support links, and platform purchase settings.
 * Most entries are const and are compiled into every caller, while the public static fields can be
 * changed at runtime by any code. CATCH_CONE_ANGLE is the only property, choosing an angle from
 * the game's current input mode.
 */
using UnityEngine;
using Console;

public class Constants  {

	/// <summary>
	/// Const values are inlined into callers at compile time, so changing one means rebuilding the
	/// assemblies that use it, unlike the static fields further down.
	/// </summary>
	public const int START_GEMS = 0;
	public const int START_PEARLS = 0;
	public	const int START_SPEEDUPS = 0;
	public const int PEARLS_GEMS_FACTOR = 250;

	public static bool DOUBLE_GEMS_REWARD_ENABLED = true;
	public static bool DOUBLE_PEARLS_REWARD_ENABLED = false;
	public static bool DOUBLE_SPEEDUPS_REWARD_ENABLED = false;

	public const int MAX_GEMS = 0;
	public const int MAX_PEARLS = 0;
	public const int MAX_SPEEDUPS = 25;
	public const int DOUBLE_REWARD_FACTOR = 2;

	public const int WORLD_SIZE_WIDTH = 80;
	public const int WORLD_SIZE_HEIGHT = 80;
	/// <summary>
	/// This is static readonly rather than const because a Vector3 cannot be a compile-time
	/// constant; it is built once when the class is first used.
	/// </summary>
	public static readonly Vector3 WORLD_OFFSET_VECTOR = new Vector3(110f, 0f, 0f);

	public const float CATCH_RANGE = 1.2f;
	public const float CATCH_CONE_ANGLE_MOUSETOUCH = 90f;
	public const float CATCH_CONE_ANGLE_CONTROLLER = 50f;
	public static float CATCH_CONE_ANGLE {
		get {
			// Returns 0 while no GameManager exists; otherwise 90 degrees for touch or mouse and
			// 50 for controller, e.g. a gamepad-only setup gets the narrower 50-degree cone.
			if(Manager<GameManager>.Instance != null) {
				return Manager<GameManager>.Instance.InputSystem.IsTouchOrMouseInteractionAllowed() ? CATCH_CONE_ANGLE_MOUSETOUCH : CATCH_CONE_ANGLE_CONTROLLER;
			}
			return 0f;
		}
	}

	/// <summary>
	/// Height levels rise in order: sea 0, shore 0.02, beach 0.03, ground 0.5, cliff 1.5.
	/// </summary>
	public const float WORLD_SEA_LEVEL = 0f;
	public const float WORLD_SHORE_LEVEL = 0.02f;
	public const float WORLD_BEACH_LEVEL = 0.03f;
	public const float WORLD_GROUND_LEVEL = 0.5f;
	public const float WORLD_CLIFF_LEVEL = 1.5f;
	public const int WORLD_BEACH_LENGTH = 1;
	public const int WORLD_GROUND_LENGTH = 1;
	public const float WORLD_EXTRA_SEA = 0.25f;

	public const float INTERIOR_GROUND_HEIGHT = 0.5f;

	public const float CHARACTER_SKIN_OFFSET = 0.08f;

	public const float DIALOG_EMOTION_DELAY = 0.1f;

	public const float INSECT_FLYING_OFFSET = 0.04f;
	public const float INSECT_CRAWLING_OFFSET = 0.02f;

	public const string DOMAIN = "https://gameserver.example";
	/// <summary>
	/// Built by concatenation at compile time, so it changes along with DOMAIN.
	/// </summary>
	public const string BASE_URL = DOMAIN + "/CP/PHP/";
	public const string OPENGRAPH_BASE_URL = "https://gameserver.example/CP/OG";
	public const string BUNDLE_ID = "com.syrolorgames.castawayparadise.";

	public const float TIME_TILL_NEXT_TELEPORT = 2.5f;

	public const int MAX_INSECTS_ACTIVE = 5;
	public const int MAX_INSECTS_ATTEMPTS_PER_DAY = 99;
	public const int LAST_CHANCE_COST = 5;
	public const int MAX_FISH_ACTIVE = 8;
	public const int MAX_FISH_ATTEMPTS_PER_DAY = 99;



	public const int MAX_ITEMS = 15;
	public const int MAX_QUICK_ITEMS = 15;
	public const int MAX_RESOURCES = 9;
	public const int MAX_STORAGE = 0;
	public const float QUICK_INVENTORY_ITEMS_VISIBLE = 8f;
	/// <summary>
	/// This is float division because 2.5f is a float literal: 15 / 2.5f evaluates to 6f.
	/// </summary>
	public const float QUICK_EQUIPMENT_ITEMS_VISIBLE = MAX_QUICK_ITEMS / 2.5f;


	public const int START_NEW_QUEST_EACH_SECONDS = 30;
	public const int WAIT_TIME_AFTER_QUEST = 0;
	public const int MAX_ACTIVE_QUEST_TREES = 3;
	public const int MAX_OBJECTIVES = 6;
	public const int MAX_ACTIVE_STARTER_PACKS = 1;
	public const int NUMBER_OF_NORMAL_QUESTS = 3;
	public const int NUMBER_OF_DYNAMIC_QUESTS = 1;
	public const int UNIQUE_DYNAMIC_QUESTS_ON_A_ROW = 5;

	public const int UNIQUE_CHITCHATS_ON_A_ROW = 30;
	public const int UNIQUE_CHITCHATS_PER_DAY = 5;

	public const int MAX_BUTTON_FLOATERS = 3;
	public const int MAX_TIMER_FLOATERS = 1;

	public const string SHARE_URL = "http://gamesite.example/";
	public const string APP_URL = "itms-apps://itunes.apple.com/app/idAPP_STORE_ID";
	public const string FACEBOOK_URL = "fb://profile/FACEBOOK_PAGE_ID";
	public const string FACEBOOK_URL_DIRECT = "https://www.facebook.com/CastawayParadise";
	public const string FEEDBACK_URL = "http://support.gamesite.example/";
	public const string DISCLAIMER_URL = "http://support.gamesite.example/customer/portal/articles/1727053-information-about-vip-subscriptions";
	public const string CORRUPT_SAVE_URL = "http://support.gamesite.example/customer/portal/articles/1855683--ios-there-is-a-problem-with-the-save-game";

	public const int NUMBER_OF_RANKS = 10;

	public const int RANDOM_WEED_PER_DAY = 10;
	public const int MAX_RANDOM_WEED_SPAWNED = 15;
	public const int MAX_RANDOM_WEED_AVAILABLE = 40;

	public const int RANDOM_COBWEBS_PER_DAY = 2;
	public const int MAX_RANDOM_COBWEBS_SPAWNED = 5;
	public const int MAX_RANDOM_COBWEBS_PER_ROOM = 5;

	public const int RANDOM_STONES_PER_DAY = 10;
	public const int MAX_RANDOM_STONES_SPAWNED = 10;
	public const int MAX_RANDOM_STONES_AVAILABLE = 25;

	public const int RANDOM_GARBAGE_PER_DAY = 10;
	public const int MAX_RANDOM_GARBAGE_SPAWNED = 10;
	public const int MAX_RANDOM_GARBAGE_AVAILABLE = 20;

	public const int RANDOM_SHELLS_PER_DAY = 5;
	public const int MAX_RANDOM_SHELLS_SPAWNED = 10;
	public const int MAX_RANDOM_SHELLS_AVAILABLE = 11;

	public const int REWARDED_VIDEO_SPEEDUPS = 10;
	public const float ADVERTISEMENT_FALLBACK_TIME = 7f;


	/// <summary>
	/// The mutable static flags and limits from here on can be changed at runtime, and every reader
	/// in the process sees the new value.
	/// </summary>
	public static bool CAPTURE_MODE = false;

	public static bool DYNAMIC_QUESTS_ENABLED = true;

	public static float FACEBOOK_REQUEST_INTERVAL = 60f;

	public static int MAX_SPEED_UPS_PER_DAY = 20;
	public static int MAX_SPEED_UPS_ASKED_PER_DAY = 20;
	public static int MAX_SPEED_UPS_SENT_PER_DAY = 6;
	public static int MAX_RANDOM_INSTALLED_FRIENDS = 4;

	public static int POPUP_BACKGROUND_DOWNSCALE_RATIO = 64;
	public static int POPUP_BACKGROUND_MINIMUM_SIZE = 32;

	public static bool DELETE_SAVEDATA = false;

	public static bool SANDBOX_MODE = false;

	public static int NUMBER_OF_SESSIONS_BEFORE_REVIEW = 3;
	public static int MAX_REVIEW_ATTEMPTS = 1;

	public static int MAX_DIGGING_EVENTS = 2;

	public static string RetrievePurchaseSKU = "com.syrolorgames.castawayparadise.retrievepurchases";

	public static string IAP_Google_Suffix = "_google";

	public static int STEAM_PREMIUM_VIP_REWARD = 15;
	public static float STEAM_TRANSACTION_QUERY_TIME = 3f;
	/// <summary>
	/// Evaluated with float literals, so this is about 0.1667 rather than the 0 an integer 1/6
	/// would give.
	/// </summary>
	public static float STEAM_STAMINA_REGENERATION_FACTOR = (1f / 6f);
}
