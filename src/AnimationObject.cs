using UnityEngine;
using System.Collections;

/// <summary>
/// The base pooled animation. StartAnimation marks it Occupied, and completion disables it, which
/// frees it and resets its state.
/// </summary>
public class AnimationObject : UIObject
{
	#region Variables

	protected AnimationObjects.AnimationTypes type = AnimationObjects.AnimationTypes.XP;
	protected Coroutine coroutine = null;
	protected bool complete = false;

	#endregion

	#region Properties

	public AnimationObjects.AnimationTypes Type
	{
		get
		{
			return type;
		}
	}

	public bool Complete
	{
		get
		{
			return complete;
		}
	}

	#endregion

	#region Public Methods

	public virtual void Initialize(AnimationObjects.AnimationTypes _type)
	{
		this.type = _type;
	}

	public override void Disable()
	{
		base.Disable();

		// Disable is the single place that returns the object to the pool, so any path that ends
		// an animation goes through it.
		occupationState = OccupationStates.Free;
		coroutine = null;
		complete = false;
	}

	/// <summary>
	/// The occupied state is set before the coroutine starts, so an animation that completes
	/// without yielding is freed by Disable and stays free.
	/// </summary>
	public virtual void StartAnimation()
	{
		occupationState = OccupationStates.Occupied;
		coroutine = StartCoroutine(HandleAnimation());
	}

	public virtual IEnumerator HandleAnimation()
	{
		HandleComplete();

		yield break;
	}

	protected virtual void HandleComplete()
	{
		Disable();
	}

	public override void Clear()
	{
		base.Clear();

		HandleComplete();
	}

#endregion
}
