using UnityEngine;
using System.Collections;

/// <summary>
/// The iris used when entering or leaving a building: the "Circle" child shrinks until the screen
/// is covered, holds while the player is moved to TargetWorld, then opens again.
/// </summary>
public class CircleTransition : Transition
{
	#region Inspector Variables

	[SerializeField]
	private float closeTime = 0.6f;

	[SerializeField]
	private float holdTime = 0.4f;

	[SerializeField]
	private float openTime = 0.6f;

	[SerializeField]
	private Vector3 openScale = new Vector3(30.0f, 30.0f, 1.0f);

	#endregion

	#region Variables

	private World3D.Worlds targetWorld = World3D.Worlds.World;

	#endregion

	#region Properties

	/// <summary>
	/// The world the player arrives in behind the closed circle.
	/// </summary>
	public World3D.Worlds TargetWorld
	{
		get
		{
			return targetWorld;
		}
		set
		{
			targetWorld = value;
		}
	}

	#endregion

	#region Transition Overrides

	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("Circle", CachedTransform.FindChild("Circle"));
	}

	/// <summary>
	/// The circle starts as soon as it is set.
	/// </summary>
	public override void Enable()
	{
		base.Enable();

		cachedTransforms["Circle"].localScale = openScale;
		StartTransition();
	}

	public override IEnumerator HandleTransition()
	{
		yield return StartCoroutine(ScaleCircle(openScale, Vector3.zero, closeTime));
		yield return new WaitForSeconds(holdTime);
		yield return StartCoroutine(ScaleCircle(Vector3.zero, openScale, openTime));

		HandleComplete();
	}

	#endregion

	#region Private Methods

	private IEnumerator ScaleCircle(Vector3 from, Vector3 to, float duration)
	{
		float elapsed = 0.0f;

		while(elapsed < duration) {
			cachedTransforms["Circle"].localScale = Vector3.Lerp(from, to, elapsed / duration);
			elapsed += Time.deltaTime;
			yield return null;
		}

		cachedTransforms["Circle"].localScale = to;
	}

	#endregion
}
