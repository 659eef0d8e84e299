using UnityEngine;
using System.Collections;

/// <summary>
/// A screen effect between game states. Enabling resets it; Complete turns true when its
/// HandleTransition ends, and the transition then stays MenuManager's current one until another
/// is set, so waiting callers can read it.
/// </summary>
public class Transition : UIObject
{
	#region Variables

	protected bool complete = false;
	protected Coroutine coroutine = null;

	#endregion

	#region Properties

	public bool Complete
	{
		get
		{
			return complete;
		}
	}

	#endregion

	#region Public Methods

	public override void Enable()
	{
		complete = false;

		base.Enable();
	}

	public virtual void StartTransition()
	{
		complete = false;
		coroutine = StartCoroutine(HandleTransition());
	}

	public virtual IEnumerator HandleTransition()
	{
		HandleComplete();

		yield break;
	}

	#endregion

	#region Protected Methods

	protected virtual void HandleComplete()
	{
		complete = true;
		coroutine = null;

		Disable();
	}

	#endregion
}
