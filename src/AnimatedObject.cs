/*
 * Places a pooled object in the animation camera's view and ties a sparkle particle to it while it
 * is occupied. Initialize marks it occupied, enables it, attaches the sparkle and maps the start
 * position from the game camera into animation camera space. Clear stops and detaches the sparkle,
 * then frees and disables the object so it can be handed out again.
 */
using UnityEngine;

public class AnimatedObject : UIObject
{
	#region Variables

	protected AnimatedObjects.AnimationTypes type = AnimatedObjects.AnimationTypes.AnimatedMesh;
	protected ParticleHandler uiSparkle = null;

	#endregion

	#region Properties

	public AnimatedObjects.AnimationTypes Type
	{
		get
		{
			return type;
		}
	}

	#endregion

	#region Public Methods

	public virtual void Initialize(AnimatedObjects.AnimationTypes _type, Vector3 _startPosition, Vector3 _startEulerAngles = default(Vector3), Vector3 _startScale = default(Vector3), bool _isWorldTransform = true, bool _createSparkle = true)
	{
		this.type = _type;
		this.occupationState = OccupationStates.Occupied;

		Enable();

		// A new sparkle is created in mode None and does not emit on this first call, while a
		// reused one is reattached under this object and set to Emit.
		if(uiSparkle == null && _createSparkle) {
			uiSparkle = GameResources.CreateParticle("UI_SPARKLE", CachedTransform, Vector3.zero, ParticleHandler.ParticleMode.None).GetComponent<ParticleHandler>();
		} else if(_createSparkle) {
			uiSparkle.CachedTransform.parent = CachedTransform;
			uiSparkle.CachedTransform.ResetLocal();
			uiSparkle.HandleMode(ParticleHandler.ParticleMode.Emit);
		}

		CachedTransform.position = GetPosition(_startPosition, _isWorldTransform);
		CachedTransform.localEulerAngles = _startEulerAngles;
		// An omitted scale defaults to zero, so the object starts at zero size until something
		// scales it up.
		CachedTransform.localScale = _startScale;
	}

	public Vector3 GetPosition(Vector3 _startPosition, bool _isWorldTransform = true)
	{
		if(_isWorldTransform) {
			// The viewport point keeps the game camera's depth in z, and the animation camera uses
			// that depth before z is flattened to 0.
			Vector3 sPos = Manager<GameManager>.Instance.CameraSystem.GameCamera.WorldToViewportPoint(_startPosition);
			_startPosition = Manager<MenuManager>.Instance.AnimationObjects.AnimationCamera.ViewportToWorldPoint(sPos);
			_startPosition.z = 0.0f;
		}
		
		return _startPosition;
	}

	public override void Clear()
	{
		base.Clear();

		StopParticle();

		this.occupationState = OccupationStates.Free;
		Disable();
	}

	public void StopParticle()
	{
		if(uiSparkle != null && uiSparkle.CachedTransform.parent != null) {
			uiSparkle.HandleMode(ParticleHandler.ParticleMode.Stop);
			uiSparkle.CachedTransform.parent = null;
		}
	}

	#endregion
}
