using UnityEngine;
using System.Collections;

/// <summary>
/// Plays named animation clips one after another on an object through its Animation component
/// (GameResources.InitAnimation adds it to the object and calls Play), then finishes the object
/// the way the mode says and removes itself.
/// </summary>
public class AnimateObject : MonoBehaviour
{
	/// <summary>
	/// DestroyAnimation: only the animation goes, the object stays. DestroyPlant: the plant is
	/// removed from the world at the end. EvolvePlant and UpgradeStructureComplete: the object
	/// shows its new stage between the first and the second clip; a structure is told at the end
	/// that its animation is done.
	/// </summary>
	public enum AnimationMode
	{
		DestroyAnimation,
		DestroyPlant,
		EvolvePlant,
		UpgradeStructureComplete
	}

	#region Variables

	private string[] animations = new string[0];
	private AnimationMode mode = AnimationMode.DestroyAnimation;
	private Animation targetAnimation;
	private Coroutine coroutine = null;
	private bool isPlaying = false;

	#endregion

	#region Properties

	public bool IsPlaying
	{
		get { return isPlaying; }
	}

	#endregion

	#region AnimateObject

	/// <summary>
	/// Starts the clips after the delay; a non-zero position places the object there first.
	/// </summary>
	public void Play(string[] _animations, AnimationMode _mode, Vector3 position = default(Vector3), float delay = 0f)
	{
		animations = _animations;
		mode = _mode;

		if (position != Vector3.zero)
		{
			transform.position = position;
		}

		targetAnimation = GetComponent<Animation>();
		if (targetAnimation == null)
		{
			targetAnimation = gameObject.AddComponent<Animation>();
		}

		isPlaying = true;
		coroutine = StartCoroutine(HandleAnimation(delay));
	}

	private IEnumerator HandleAnimation(float delay)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}

		for (int i = 0; i < animations.Length; i++)
		{
			// The stage changes while the object is hidden between its end and start clips.
			if (i == 1)
			{
				UpdateStage();
			}

			targetAnimation.Play(animations[i]);
			yield return new WaitForSeconds(targetAnimation[animations[i]].length);
		}

		coroutine = null;
		StopAnimation(true);
	}

	/// <summary>
	/// Ends the animation; only a completed one finishes the object as its mode says.
	/// </summary>
	public void StopAnimation(bool complete)
	{
		if (coroutine != null)
		{
			StopCoroutine(coroutine);
			coroutine = null;
		}

		if (!isPlaying)
		{
			return;
		}

		isPlaying = false;

		if (complete)
		{
			HandleComplete();
		}

		Destroy(this);
	}

	private void UpdateStage()
	{
		Plant plant = GetComponent<Plant>();
		if (mode == AnimationMode.EvolvePlant && plant != null)
		{
			plant.Evolve();
		}
		else if (mode == AnimationMode.UpgradeStructureComplete)
		{
			Entity entity = GetComponent<Entity>();
			if (entity != null)
			{
				entity.UpdateAppearance();
			}
		}
	}

	private void HandleComplete()
	{
		switch (mode)
		{
			case AnimationMode.DestroyPlant:
				// The objectives were counted by the action that started the animation.
				Entity entity = GetComponent<Entity>();
				if (entity != null)
				{
					entity.RemoveObject(true, false);
				}
				else
				{
					Destroy(gameObject);
				}
				break;

			case AnimationMode.UpgradeStructureComplete:
				Structure structure = GetComponent<Structure>();
				if (structure != null && structure.ObjectAnimation == this)
				{
					structure.ObjectAnimation = null;
				}
				break;
		}
	}

	#endregion
}
