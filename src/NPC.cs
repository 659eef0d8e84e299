/*
 * Runs a non-player character. Awake sets its speeds, finds its home world, builds one instance of
 * each behaviour, starts in IdleHold, then creates its dialog and face objects. Each frame, Update
 * measures the squared distance to the player, keeps the player's colliding lists in step with
 * proximity, and ticks the current behaviour unless forced navigation runs. Talking moves the
 * player into place, swaps the camera and opens the dialog menu; stopping reverses this and
 * resumes wandering. Dialog state and the last quest date go through the save hashtable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NPC : Character {
	public enum NPCRole {
		Main = 0,
		Side = 1,
		Crafter = 2
	}
	public enum NPCType {
		Moose = 0,
		Goat = 1,
		Baboon = 2,
		Duck = 3,
		Squirrel = 4,
		Llama = 5,
		Weasel = 6,
		Bulldog = 7,
		PigFemale = 8,
		RacoonFemale = 9,
		GeckoFemale = 10,
		GeckoMale = 11,
		Puffin = 12,
		Platypus = 13,
		Corgi = 14,
		PigMale = 15,
		RacoonMale = 16,
		Sway = 17,
		Merlin = 18,
		None = -1
	}
	public enum BehaviourType {
		IdleHold = 0,
		IdleWander = 1,
		Wander = 2,
	}
	public enum FacialAnimations {
		Neutral = 0,
		Angry = 1,
		Excited = 2,
		Raging = 3,
		Sad = 4,
		Sleepy = 5
	}
	[SerializeField] private NPCRole role = NPCRole.Side;
	[SerializeField] private bool repeatIntroduction;
	private Dictionary<FacialAnimations, GameObject> faceObjects = new Dictionary<FacialAnimations, GameObject>();
	/// <summary>
	/// Maps an emotion animation name to the face shown for it; names not listed fall back to the
	/// neutral face in UpdateFaceAnimation.
	/// </summary>
	private Dictionary<string, FacialAnimations> animationEmotions = new Dictionary<string, FacialAnimations>() {
		{"angry", FacialAnimations.Angry},
		{"angrystomp", FacialAnimations.Raging},
		{"curious", FacialAnimations.Neutral},
		{"happy", FacialAnimations.Neutral},
		{"happyclap", FacialAnimations.Excited},
		{"happywave", FacialAnimations.Excited},
		{"sad", FacialAnimations.Sad},
		{"scared", FacialAnimations.Sad},
		{"sleepy", FacialAnimations.Sleepy},
		{"stubborn", FacialAnimations.Angry},
		{"wave", FacialAnimations.Neutral}
	};
	[HideInInspector] public string InGameName = "defaultName";
	private string npcTypeString = string.Empty;
	public World3D.Worlds HomeWorldType;
	public NPCType npcType;
	private Dialog dialog;
	private World3D homeWorld;
	
	private string lastQuestDate = string.Empty;
	public string LastQuestDate {
		get {
			return lastQuestDate;
		}
		set {
			lastQuestDate = value;
		}
	}
	
	/// <summary>
	/// Holds the value AlwaysShowFloater had on the previous SetnearPlayer call, so switching the
	/// public flag on or off can be detected.
	/// </summary>
	private bool _alwaysShowFloater;
	public bool AlwaysShowFloater;
	
	private QuestTree dialogQuestTree;
	public QuestTree DialogQuestTree {
		get {
			return dialogQuestTree;
		}
		set {
			dialogQuestTree = value;
		}
	}
	
	private NPCBehaviour currentBehaviour;
	private Dictionary<BehaviourType, NPCBehaviour> behaviours;
	/// <summary>
	/// Squared distance to the player, refreshed each Update; it is compared with squared
	/// thresholds and paces the off-screen check.
	/// </summary>
	private float distanceFromPlayer;
	
	private bool isUpdatingBehaviour = true;
	public bool IsUpdatingBehaviour {
		get {
			return isUpdatingBehaviour;
		}
		set {
			isUpdatingBehaviour = value;
		}
	}
	
	private bool ignoreInteraction;
	public bool IgnoreInteraction {
		get {
			return ignoreInteraction;
		}
		set {
			ignoreInteraction = value;
		}
	}
	
	#region looking at player
	/// <summary>
	/// Delays turning toward a player who has just come near; LookAtPlayer sets its limit on each
	/// approach.
	/// </summary>
	private Timer lookAtTimer;
	private bool wasNearPlayer;
	private bool nearPlayer;
	public bool NearPlayer {
		get {
			return nearPlayer;
		}
	}
	private bool isInInteractionDistance;
	
	private Vector3 lookAtPlayerPosition;
	private float interactWithPlayer = 5f;
	/// <summary>
	/// Compared with a squared distance, so 5 means a radius of about 2.24 units.
	/// </summary>
	private float lookAtPlayerDistanceSquared = 5f;
	private float lookAtPlayerDelay = 0.5f;
	/// <summary>
	/// Seconds since the last look within which a returning player is faced without the delay.
	/// </summary>
	private float lookAtPlayerRememberLength = 3f;
	/// <summary>
	/// Seconds after which the stored player position is dropped and sampled again.
	/// </summary>
	private float lookAtPlayerUpdateTime = 2f;
	private float lookAtPlayerPreviousTime;
	#endregion looking at player
	
	#region idle wandering
	[SerializeField] private float minIdleTime = 1f;
	public float MinIdleTime {
		get {
			return minIdleTime;
		}
	}
	[SerializeField] private float maxIdleTime = 5f;
	public float MaxIdleTime {
		get {
			return maxIdleTime;
		}
	}
	#endregion idle wandering
	
	public bool ignorePlayer;
	[SerializeField] private bool alwaysIdle;
	[SerializeField] private GameObject questHeadPrefab;
	[SerializeField] private GameObject popupPrefab;
	private Transform popupObject;
	public Transform PopupObject {
		get {
			// Instantiated from popupPrefab on first access and reused afterwards.
			if (popupObject == null) {
				popupObject = Instantiate(popupPrefab).transform;
			}
			return popupObject;
		}
	}
	
	[SerializeField] private Vector3 screenPos;
	[SerializeField] private List<string> requiredUnlockIDs = new List<string>();
	/// <summary>
	/// True when no IDs are required; otherwise true as soon as any one listed structure exists and
	/// has left its first stage.
	/// </summary>
	public bool IsUnlocked {
		get {
			if (requiredUnlockIDs.IsEmpty()) {
				return true;
			}
			foreach (string id in requiredUnlockIDs) {
				Structure structure = Manager <GameManager>.Instance.StructureSystem.Objects.Find(s => s.ID == id);
				if (structure != null && !structure.FirstStage) {
					return true;
				}
			}
			return false;
		}
	}
	
	[SerializeField] private bool canSell;
	public bool CanSell {
		get {
			return canSell;
		}
		set {
			canSell = value;
		}
	}
	
	public string LocalizedDisplayName {
		get {
			// Caches the upper-case type name, so Corgi becomes CORGI, and uses it as the lookup
			// key together with InGameName.
			if (string.IsNullOrEmpty(npcTypeString)) {
				npcTypeString = npcType.ToString().ToUpper();
			}
			return Manager <LocalizationManager>.Instance.FindLocalizedObject("UI/Elements", "NPCElements", npcTypeString, InGameName);
		}
	}
	
	private bool outOfScreen;
	public bool OutOfScreen {
		get {
			return outOfScreen;
		}
	}
	
	public bool IsReachable {
		get {
			// Weasel and Platypus are never reachable; other types are reachable only if their
			// home world is World3D.Worlds.World.
			return npcType != NPCType.Weasel && npcType != NPCType.Platypus && HomeWorldType == World3D.Worlds.World;
		}
	}
	
	public Dialog Dialog {
		get {
			return dialog;
		}
	}
	
	public World3D HomeWorld {
		get {
			return homeWorld;
		}
	}
	
	public NPCRole Role {
		get {
			return role;
		}
	}
	
	public bool RepeatIntroduction {
		get {
			return repeatIntroduction;
		}
	}
	
	public GameObject QuestHeadPrefab {
		get {
			return questHeadPrefab;
		}
	}
	
	/// <summary>
	/// Order matters here: npc and lookAtTimer are set before base.Awake, the behaviours must exist
	/// before IdleHold starts, and dialog must exist before SetBehaviour checks it for the
	/// Platypus.
	/// </summary>
	protected override void Awake() {
		baseSpeed = 1f;
		runStart = 1.25f;
		maxSpeed = 1.75f;
		
		lookAtTimer = new Timer(0.5f);
		homeWorld = Manager <GameManager>.Instance.WorldSystem.FindWorld3D(HomeWorldType);
		npc = this;
		
		base.Awake();
		StartCoroutine(CheckIfOutOfScreen());
		
		behaviours = new Dictionary<BehaviourType, NPCBehaviour>
		{
			{BehaviourType.IdleHold, new NPCBehaviourIdleHold(this)},
			{BehaviourType.IdleWander, new NPCBehaviourIdleWander(this)},
			{BehaviourType.Wander, new NPCBehaviourWander(this)},
		};
		
		currentBehaviour = behaviours[BehaviourType.IdleHold];
		currentBehaviour.StartBehaviour();
		
		InitializeDialog ();
		InitializeFacialAnimations();
	}
	
	public void InitializeDialog() {
		dialog = new Dialog(this);
	}

	public void InitializeFacialAnimations() {
		foreach (FacialAnimations anim in Enum.GetValues (typeof(FacialAnimations))) {
			// Each enum value needs a child named head_ plus its lower-case name under the rig's
			// head bone; Dictionary.Add throws if the same value is added twice.
			faceObjects.Add (anim, cachedTransform.FindChild (string.Format ("PlayerRIGPelvis/PlayerRIGSpine/PlayerRIGChest/PlayerRIGNeck/PlayerRIGHead/head_{0}", anim.ToString().ToLower())).gameObject);
		}
	}
	
	private void Start() {
		// Always-idle NPCs get an obstacle collider and are turned 180 degrees around Y.
		if (alwaysIdle) {
			MakeObstacleColliderForMe(default(Vector3), false);
			cachedTransform.eulerAngles = new Vector3(0f, 180f, 0f);
		}
	}
	
	public void SetBehaviour(BehaviourType behaviour) {
		// Ignored for always-idle NPCs, while behaviour updates are paused, and for the Platypus
		// until its dialog has introduced it; asking for the behaviour already running does
		// nothing.
		if (alwaysIdle || !isUpdatingBehaviour || (npcType == NPCType.Platypus && !dialog.HasIntroduced)) {
			return;
		}
		if (currentBehaviour.ThisBehaviourType != behaviour) {
			currentBehaviour.StopBehaviour();
			currentBehaviour = behaviours[behaviour];
			currentBehaviour.StartBehaviour();
			ResetAnimation(true);
		}
	}
	
	public void StartAfterTutorial() {
		ActivateNPC(true);
	}
	
	public void ActivateNPC(bool isActive) {
		gameObject.SetActive(isActive);
		if (isActive) {
			StartCoroutine(CheckIfOutOfScreen());
		}
	}
	
	IEnumerator CheckIfOutOfScreen() {
		while (enabled) {
			outOfScreen = Manager <GameManager>.Instance.CameraSystem.GameCamera.isWorldPointOutsideScreen(cachedTransform.position);
			// The interval grows with squared distance: 200 gives 4 seconds, anything under 50
			// gives 1 and anything over 500 gives 10.
			yield return new WaitForSeconds(Mathf.Clamp(distanceFromPlayer / 50f, 1f, 10f));
		}
	}
	
	public override string GetID() {
		return npcType.ToString();
	}
	
	protected override void Update() {
		base.Update();
		// While the world map is open, the NPC is held idle and the rest of the frame is skipped.
		if (Manager <MenuManager>.Instance.WorldMapMenu.Enabled) {
			SetBehaviour(BehaviourType.IdleHold);
			return;
		}
		distanceFromPlayer = (Manager <GameManager>.Instance.Player.CachedTransform.position - cachedTransform.position).sqrMagnitude;
		SetnearPlayer();
		// Floater positions follow the NPC only while it is navigating.
		if (mode == Modes.Navigating) {
			FloaterData.UpdateFloaterPositions();
		}
		if (HandlePath.CurrentSettings == null || !HandlePath.CurrentSettings.ForcedNavigation) {
			currentBehaviour.UpdateBehaviour();
		}
	}
	
	protected override void Talk() {
		SetBehaviour(BehaviourType.IdleHold);
		StartCoroutine(TalkTransition());
		// IsTalking is set immediately, although the dialog menu opens only at the end of
		// TalkTransition.
		Manager <GameManager>.Instance.Player.IsTalking = true;
		base.Talk();
	}
	
	protected override void StopTalking() {
		StartCoroutine(StopTalkingTransition());
		Manager <GameManager>.Instance.Player.IsTalking = false;
		base.StopTalking();
	}
	
	protected override void UpdateNavigation() {
		base.UpdateNavigation();
	}
	
	public override void ResetAnimation(bool setIdle = true) {
		base.ResetAnimation(true);
		// The talk animation and face are kept only while the dialog menu is open on this NPC's
		// own dialog.
		if (Manager <MenuManager>.Instance.Get<Menu>("DialogMenu").Enabled && ((DialogMenu) Manager <MenuManager>.Instance.Menus.Current).Dialog.NPC == this) {
			animationComponent.Current = "talk";
			UpdateFaceAnimation("talk");
		}
		else{
			animationComponent.Current = "idle";
			UpdateFaceAnimation("idle");
		}
		UpdateEmotionParticle();
	}
	
	/// <summary>
	/// Walks the player into place, then waits for the camera follow to reach the player unless the
	/// intro tutorial runs. It snaps and disables the follow, turns the player to the NPC and
	/// starts the talk camera transition. Any held item is unequipped, with a wait until it is gone
	/// plus 0.4 seconds, before the dialog menu opens.
	/// </summary>
	IEnumerator TalkTransition() {
		Manager <GameManager>.Instance.Player.IsMovingInTalkTransition = true;
		yield return StartCoroutine(MoveBeforeTalking(Manager <GameManager>.Instance.Player, this));
		if (!Manager <TutorialManager>.Instance.IntroTutorial) {
			while (Manager <GameManager>.Instance.CameraSystem.GameCameraFollow.DistanceToPlayer > 0f) {
				yield return null;
			}
		}
		Manager <GameManager>.Instance.Player.IsMovingInTalkTransition = false;
		Manager <GameManager>.Instance.CameraSystem.GameCameraFollow.SnapCameraFollow(false);
		Manager <GameManager>.Instance.Player.LookAtPoint(cachedTransform.position);
		Manager <GameManager>.Instance.CameraSystem.GameCameraFollow.enabled = false;
		// The transition index depends on whether this NPC's world is on layer 0.
		Manager <GameManager>.Instance.CameraSystem.StartTransitionFollowTarget(Manager <GameManager>.Instance.CameraSystem.Transitions[this.World3D.Layer == 0 ? 2 : 8], Manager <GameManager>.Instance.Player.CachedTransform);
		if (Manager <GameManager>.Instance.Player.EquipedItem != null) {
			// The unequipped item is remembered so StopTalkingTransition can equip it again.
			Manager <GameManager>.Instance.Player.DisabledEquipment = Manager <GameManager>.Instance.Player.EquipedItem;
			Manager <GameManager>.Instance.Player.DisabledEquipment.Unequip();
			while (Manager <GameManager>.Instance.Player.EquipedItem != null) {
				yield return new WaitForSeconds(Time.deltaTime);
			}
			yield return new WaitForSeconds(0.4f);
		}
		((DialogMenu) Manager <MenuManager>.Instance.Get<Menu>("DialogMenu")).Dialog = dialog;
		Manager <MenuManager>.Instance.Set<Menu>("DialogMenu");
	}
	
	public override float StartEmotionAnimation(string emotionName) {
		UpdateFaceAnimation(emotionName);
		return base.StartEmotionAnimation(emotionName);
	}

	public void UpdateFaceAnimation(string emotionName) {
		// For example, happyclap shows the Excited face, while the unlisted talk and idle show
		// Neutral; exactly one face object stays active.
		GameObject currentObject = animationEmotions.ContainsKey(emotionName) ? faceObjects[animationEmotions[emotionName]] : faceObjects[FacialAnimations.Neutral];
		foreach(GameObject face in faceObjects.Values) {
			face.gameObject.SetActive(face == currentObject);
		}
	}
	
	IEnumerator StopTalkingTransition() {
		SetIdle(false);
		StartEmotionAnimation("idle");
		UpdateEmotionParticle();
		Manager <GameManager>.Instance.Player.StartEmotionAnimation("idle");
		Manager <GameManager>.Instance.Player.SetIdle(false);
		Manager <GameManager>.Instance.Player.UpdateEmotionParticle();
		Manager <GameManager>.Instance.CameraSystem.StartTransitionFollowTarget(Manager <GameManager>.Instance.CameraSystem.Transitions[this.World3D.Layer == 0 ? 3 : 9], Manager <GameManager>.Instance.Player.CachedTransform);
		// Waits the full length of the transition just started before returning to the in-game
		// menu.
		yield return new WaitForSeconds(Manager <GameManager>.Instance.CameraSystem.CurrentTransition.TotalTime);
		Manager <MenuManager>.Instance.Set<Menu>("InGameMenu");
		// Equipment is given back only when Outside; otherwise it stays in DisabledEquipment.
		if (Outside && Manager <GameManager>.Instance.Player.DisabledEquipment != null) {
			Manager <GameManager>.Instance.Player.DisabledEquipment.Equip(false);
			Manager <GameManager>.Instance.Player.DisabledEquipment = null;
		}
		Manager <GameManager>.Instance.CameraSystem.GameCameraFollow.enabled = true;
		Manager <GameManager>.Instance.CameraSystem.GameCameraFollow.ResetFoV();
		ResetAnimation(true);
		SetBehaviour(BehaviourType.IdleWander);
		Manager <GameManager>.Instance.Player.UpdateEmotionParticle();
		Manager <TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.FinishedTalking, npcType);
	}
	
	public void LookAtPlayer() {
		// On approach the timer starts with no delay if the player was seen within
		// lookAtPlayerRememberLength seconds, otherwise with lookAtPlayerDelay.
		if (nearPlayer) {
			if (!lookAtTimer.Started) {
				if ((Time.time - lookAtPlayerPreviousTime) < lookAtPlayerRememberLength) {
					lookAtTimer.Limit = 0f;
				}
				else{
					lookAtTimer.Limit = lookAtPlayerDelay;
				}
				lookAtTimer.Start(true);
				lookAtPlayerPreviousTime = Time.time;
			}
		}
		if (lookAtTimer.Complete()) {
			if (nearPlayer) {
				// A zero vector marks that no position is stored, so the player's position is
				// sampled and then held for lookAtPlayerUpdateTime seconds before being sampled
				// again.
				if (lookAtPlayerPosition == Vector3.zero) {
					lookAtPlayerPosition = Manager <GameManager>.Instance.Player.CachedTransform.position;
				}
				RotateTowardsPoint(lookAtPlayerPosition, rotationSpeed, 0f);
				if ((Time.time - lookAtPlayerPreviousTime) > lookAtPlayerUpdateTime) {
					lookAtPlayerPosition = Vector3.zero;
					lookAtPlayerPreviousTime = Time.time;
				}
			}
			else{
				// Leaving range stops the timer so the next approach restarts it.
				lookAtTimer.Stop(false);
			}
		}
	}
	
	private void SetnearPlayer() {
		if (Manager <GameManager>.Instance.Player != null) {
			wasNearPlayer = nearPlayer;
			nearPlayer = distanceFromPlayer < lookAtPlayerDistanceSquared;
			
			// Adds this NPC to the player's colliding lists on entering range or when
			// AlwaysShowFloater has just been switched on, and removes it on leaving range or when
			// the flag has just been switched off; while the flag stays on, range changes do
			// nothing.
			if ((nearPlayer && !wasNearPlayer && !_alwaysShowFloater) || (!_alwaysShowFloater && AlwaysShowFloater)) {
				Manager <GameManager>.Instance.Player.CollidingEntities.SafelyAdd(this);
				Manager <GameManager>.Instance.Player.CollidingNPCs.SafelyAdd(this);
			}
			else if ((!nearPlayer && wasNearPlayer && !_alwaysShowFloater) || (_alwaysShowFloater && !AlwaysShowFloater)) {
				Manager <GameManager>.Instance.Player.CollidingEntities.SafelyRemove(this);
				Manager <GameManager>.Instance.Player.CollidingNPCs.SafelyRemove(this);
			}
			
			_alwaysShowFloater = AlwaysShowFloater;
		}
	}
	
	protected override void SetData() {
		// Relies on dialog already existing, which Awake creates.
		dialog.SetData (saveData.GetHashtable ("DialogData"));
		lastQuestDate = saveData.Get ("QuestDate");
	}

	public override Hashtable GetData() {
		Hashtable dialogHash = dialog.GetData ();
		saveData.Set("Type", (int) npcType);
		// Dialog data and the quest date are written only when non-empty, while the type is always
		// stored as its integer value.
		saveData.SetIf ("DialogData", dialogHash, dialogHash.IsFilled ());
		saveData.SetIf ("QuestDate", lastQuestDate, !string.IsNullOrEmpty (lastQuestDate));
		return saveData;
	}
}
