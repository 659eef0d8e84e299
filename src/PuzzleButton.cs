/*
 * Puzzle piece button that removes itself with an animation. Remove proceeds only when no
 * animation is running and PuzzlePopup accepts the removal. It then plays the unlock animation on
 * the first child, waits for it to end, emits a burst particle, and disables itself. The coroutine
 * field marks a removal in progress, and HandleComplete stops the animation and clears that state.
 */
using System.Collections;
using UnityEngine;

public class PuzzleButton : UIObject
{
	#region Variable(s)

	private Coroutine coroutine;
	private AnimateObject animateObject;

	#endregion

	#region Methods

	public void UpdateActive(bool enable)
	{
		if(enable)
		{
			Enable();
		}
		else
		{
			Disable();
		}
	}

	public void Remove()
	{
		// The null check short-circuits, so the popup is not asked again while an animation is
		// running.
		if(coroutine == null && ((PuzzlePopup)Manager<MenuManager>.Instance.Get<Popup>("PuzzlePopup")).RemovePuzzleButton(this))
		{
			coroutine = StartCoroutine(HandleAnimation());
		}
	}

	public IEnumerator HandleAnimation()
	{
		animateObject = GameResources.InitAnimation("puzzlepieceunlock", AnimateObject.AnimationMode.DestroyAnimation, transform.GetChild(0).gameObject);

		while(animateObject.IsPlaying)
		{
			// Yields once per frame until the unlock animation stops.
			yield return 0;
		}

		GameResources.CreateParticle("UI_BURST", null, transform.GetChild(0).position, ParticleHandler.ParticleMode.None);

		HandleComplete(true);

		yield break;
	}

	public void HandleComplete(bool forceFinish = false)
	{
		// Acts only when forced or while a removal coroutine is recorded. Otherwise the call does
		// nothing.
		if(forceFinish || coroutine != null)
		{
			coroutine = null;
			animateObject.StopAnimation(false);
			animateObject = null;
			Disable();
		}
	}

	#endregion
}
