/*
 * Flies an XP icon from above the player into the in-game XP bar, then fills the bar by the gained
 * XP. Initialize finds the bar's target child once and places the burst particle there, so it must
 * run before StartAnimation. StartAnimation takes the XP values, reuses or borrows an AnimatedMesh
 * from the animated-object pool, labels it and shows the XP bar. HandleAnimation lifts the icon,
 * moves and shrinks it into the target, and wobbles it with a burst and sound. It then clears the
 * mesh, runs HandleXP and completes.
 */
using UnityEngine;
using System.Collections;

public class XPAnimation : AnimationObject
{
	#region Inspector Variables

	[SerializeField]
	protected Vector3 xpIconEulerAngles = new Vector3(0.0f, 180.0f, 0.0f);

	[SerializeField]
	protected Mesh xpIconMesh = null;

	[SerializeField]
	protected Mesh xpWobbleMesh = null;

	[SerializeField]
	protected UIObject.ObjectTypes targetObjectType = UIObject.ObjectTypes.Menu;

	[SerializeField]
	protected string targetObject = string.Empty;

	[SerializeField]
	protected string targetPath = string.Empty;

	[SerializeField]
	protected string targetPositionPath = string.Empty;

	[SerializeField]
	protected Vector3 targetBeginScale = Vector3.one;

	[SerializeField]
	protected Vector3 targetEndScale = new Vector3(0.5f, 0.5f, 1.0f);

	[SerializeField]
	protected Vector3 verticalOffsetInside = new Vector3(0.0f, 1.0f, 0.0f);

	[SerializeField]
	protected Vector3 verticalOffsetOutside = new Vector3(0.0f, 1.0f, 0.0f);

	[SerializeField]
	protected Vector3 movementOffsetInside = new Vector3(0.0f, 0.5f, 0.0f);

	[SerializeField]
	protected Vector3 movementOffsetOutside = new Vector3(0.0f, 1.0f, 0.0f);

	[SerializeField]
	protected float startWobbleLerpTime = 0.35f;

	[SerializeField]
	protected float waitTimeAfterWobble = 0.5f;

	[SerializeField]
	protected float moveLerpSpeed = 10.0f;

	[SerializeField]
	protected float endWobbleLerpTime = 0.25f;

	[SerializeField]
	protected float wobbleFactor = 1.4f;

	[SerializeField]
	protected float xpFillLerpTime = 0.5f;

	#endregion

	#region Variables

	protected int currentXP = 0;
	protected int addedXP = 0;
	protected AnimatedMesh animatedMesh = null;
	protected Transform targetTransform = null;
	protected Vector3 playerPosition = Vector3.zero;
	protected Vector3 targetPosition = Vector3.zero;
	protected ParticleHandler burstParticle = null;

	#endregion

	#region Public Methods

	public override void Initialize(AnimationObjects.AnimationTypes _type)
	{
		base.Initialize(_type);

		SetTransform();
		SetBurst();
	}

	private void SetTransform()
	{
		// The lookup runs only once, and later calls keep the cached transform.
		if(targetTransform == null) {
			UIObject xpBar = Manager<MenuManager>.Instance.Get(targetObjectType, targetObject);
			targetTransform = xpBar.CachedTransform.FindChild(targetPath);
			targetPosition = targetTransform.position;
		}
	}

	private void SetBurst()
	{
		// The burst is created once and reattached and reset on later calls. StopParticle then
		// stops and detaches it, leaving it at the target until HandleAnimation emits it.
		if(burstParticle == null) {
			burstParticle = GameResources.CreateParticle("UI_BURST", targetTransform, Vector3.zero, ParticleHandler.ParticleMode.None).GetComponent<ParticleHandler>();
		} else {
			burstParticle.CachedTransform.parent = targetTransform;
			burstParticle.CachedTransform.ResetLocal();
		}

		StopParticle();
	}

	#endregion

	#region AnimationObject Overrides

	public virtual void StartAnimation(int _currentXP, int _addedXP)
	{
		this.currentXP = _currentXP;
		this.addedXP = _addedXP;

		playerPosition = Manager<GameManager>.Instance.Player.CachedTransform.position + (Manager<GameManager>.Instance.Player.Outside ? verticalOffsetOutside : verticalOffsetInside);
		
		// An occupied mesh is left alone, and a new one is requested from the pool at the player
		// position instead.
		if(animatedMesh == null || animatedMesh.IsOccupied) {
			animatedMesh = Manager<MenuManager>.Instance.AnimationObjects.AnimatedObjects.GetAnimation(AnimatedObjects.AnimationTypes.AnimatedMesh, playerPosition) as AnimatedMesh;
		} else {
			animatedMesh.Initialize(AnimatedObjects.AnimationTypes.AnimatedMesh, playerPosition);
		}

		animatedMesh.UpdateMesh(xpIconMesh);
		animatedMesh.UpdateLabel("+" + addedXP);
		animatedMesh.CachedTransforms["Object"].localEulerAngles = xpIconEulerAngles;

		Manager<MenuManager>.Instance.InGameMenu.XPBar.Enable();

		StartAnimation();
	}

	public override IEnumerator HandleAnimation()
	{
		yield return new WaitForSeconds(0.075f);

		if(animatedMesh.CachedTransform.localScale != targetBeginScale) {
			StartCoroutine(animatedMesh.Scale(targetBeginScale, startWobbleLerpTime, LerpTypes.Berp));
		}

		// The rise target is a game-world point, so GetPosition maps it into animation camera
		// space before the move.
		StartCoroutine(animatedMesh.Move(animatedMesh.GetPosition(playerPosition + (Manager<GameManager>.Instance.Player.Outside ? movementOffsetOutside : movementOffsetInside)), startWobbleLerpTime, LerpTypes.Berp));

		while(animatedMesh.IsPlaying) {
			yield return new WaitForSeconds(Time.deltaTime);
		}

		yield return new WaitForSeconds(waitTimeAfterWobble);

		animatedMesh.UpdateLabel(string.Empty);

		// The target is read again so the flight ends at its current position rather than the one
		// cached in Initialize.
		targetPosition = targetTransform.position;

		// Flight time is the 2D distance divided by moveLerpSpeed, ignoring z. For example, 5
		// units at the default speed of 10 take 0.5 seconds. Move and scale share that duration,
		// so both end together.
		float duration = Vector2.Distance((Vector2)animatedMesh.CachedTransform.position, (Vector2)targetPosition) / moveLerpSpeed;

		StartCoroutine(animatedMesh.Move(targetPosition, duration, LerpTypes.Hermite));
		StartCoroutine(animatedMesh.Scale(targetEndScale, duration, LerpTypes.Linear));

		while(animatedMesh.IsPlaying) {
			yield return new WaitForSeconds(Time.deltaTime);
		}

		animatedMesh.StopParticle();

		// The bar is set to the pre-gain XP before the wobble, so the HandleXP fill starts from
		// where the icon lands.
		Manager<MenuManager>.Instance.InGameMenu.XPBar.UpdateBar(Manager<LevelManager>.Instance.XPPercentage(currentXP));

		animatedMesh.UpdateMesh(xpWobbleMesh);
		animatedMesh.CachedTransforms["Object"].localEulerAngles = xpIconEulerAngles;

		// Wobble is given a peak of wobbleFactor times the end scale, which is (0.7,0.7,1.4) by
		// default, and the end scale as its rest.
		StartCoroutine(animatedMesh.Wobble(targetEndScale * wobbleFactor, targetEndScale, endWobbleLerpTime));
		burstParticle.HandleMode(ParticleHandler.ParticleMode.Emit);
		
		Manager<AudioManager>.Instance.Play("xp-item-purchase-burst");

		while(animatedMesh.IsPlaying) {
			yield return new WaitForSeconds(Time.deltaTime);
		}

		animatedMesh.Clear();

		yield return StartCoroutine(HandleXP());

		// During a tutorial chain the bar stays visible for 3 more seconds. It then hides only if
		// the chain is still active and no other animation of this type is running.
		if(Manager<TutorialManager>.Instance.TutorialChainActive) {
			yield return new WaitForSeconds(3.0f);

			if(Manager<TutorialManager>.Instance.TutorialChainActive && Manager<MenuManager>.Instance.AnimationObjects.AnimationsActiveOfType(type, this).IsEmpty()) {
				Manager<MenuManager>.Instance.InGameMenu.XPBar.Disable();
			}
		}
		
		HandleComplete();
	}

	private IEnumerator HandleXP()
	{
		int targetXP = currentXP + addedXP;

		float startPercentage = Manager<LevelManager>.Instance.XPPercentage(currentXP);
		float targetPercentage = Manager<LevelManager>.Instance.XPPercentage(targetXP);
		float difference = targetPercentage - startPercentage;

		float elapsed = 0.0f;

		while(elapsed < xpFillLerpTime) {
			Manager<MenuManager>.Instance.InGameMenu.XPBar.UpdateBar(startPercentage + (difference * Mathf.Lerp(0.0f, 1.0f, elapsed / xpFillLerpTime)));
			elapsed += Time.deltaTime;
			yield return new WaitForSeconds(Time.deltaTime);

			Popup currentPopup = Manager<MenuManager>.Instance.Get<Popup>("LevelUpPopup");

			// The fill pauses while a popup is active and the level-up popup is enabled. On the
			// first paused frame it resets to an empty bar and reads targetXP's percentage again,
			// so after a level-up the bar refills from 0 once the popup closes.
			while(Manager<MenuManager>.Instance.PopupActive && currentPopup.Enabled) {
				if(elapsed > 0.0f) {
					elapsed = 0.0f;
					startPercentage = 0.0f;
					targetPercentage = Manager<LevelManager>.Instance.XPPercentage(targetXP);
					difference = targetPercentage - startPercentage;

				}
				
				yield return new WaitForSeconds(Time.deltaTime);
			}
		}

		currentXP = targetXP;

		// 0 makes the bar read the level manager's own percentage once the fill ends.
		Manager<MenuManager>.Instance.InGameMenu.XPBar.UpdateBar(0.0f);
	}

	public override void Clear()
	{
		// Base Clear completes and disables this object, and the burst is then stopped and the
		// borrowed mesh cleared.
		base.Clear();

		StopParticle();

		animatedMesh.Clear();
	}

	public void StopParticle()
	{
		if(burstParticle != null && burstParticle.CachedTransform.parent != null) {
			burstParticle.HandleMode(ParticleHandler.ParticleMode.Stop);
			burstParticle.CachedTransform.parent = null;
		}
	}

	#endregion
}
