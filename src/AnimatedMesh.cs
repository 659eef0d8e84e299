using UnityEngine;
using System.Collections;

/// <summary>
/// A flying icon: a mesh at "Object" with a label at "Label". Move, Scale and Wobble are
/// coroutines the animation runs side by side; IsPlaying stays true while any of them runs.
/// </summary>
public class AnimatedMesh : AnimatedObject
{
	#region Variables

	private MeshFilter meshFilter = null;
	private UILabel label = null;
	private int playing = 0;

	#endregion

	#region Properties

	public bool IsPlaying
	{
		get
		{
			return playing > 0;
		}
	}

	#endregion

	#region Public Methods

	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("Object", CachedTransform.FindChild("Object"));
		cachedTransforms.Add("Label", CachedTransform.FindChild("Label"));

		meshFilter = cachedTransforms["Object"].GetComponent<MeshFilter>();
		label = cachedTransforms["Label"].GetComponent<UILabel>();
	}

	public void UpdateMesh(Mesh mesh)
	{
		meshFilter.sharedMesh = mesh;
	}

	public void UpdateLabel(string text)
	{
		label.text = text;
	}

	/// <summary>
	/// Moves the icon to the world position over the duration.
	/// </summary>
	public IEnumerator Move(Vector3 targetPosition, float duration, LerpTypes lerpType)
	{
		playing++;

		Vector3 startPosition = CachedTransform.position;
		float elapsed = 0.0f;

		while(elapsed < duration) {
			CachedTransform.position = startPosition + (targetPosition - startPosition) * Evaluate(lerpType, elapsed / duration);
			elapsed += Time.deltaTime;
			yield return null;
		}

		CachedTransform.position = targetPosition;
		playing--;
	}

	/// <summary>
	/// Scales the icon to the local scale over the duration.
	/// </summary>
	public IEnumerator Scale(Vector3 targetScale, float duration, LerpTypes lerpType)
	{
		playing++;

		Vector3 startScale = CachedTransform.localScale;
		float elapsed = 0.0f;

		while(elapsed < duration) {
			CachedTransform.localScale = startScale + (targetScale - startScale) * Evaluate(lerpType, elapsed / duration);
			elapsed += Time.deltaTime;
			yield return null;
		}

		CachedTransform.localScale = targetScale;
		playing--;
	}

	/// <summary>
	/// Swells to the peak scale in the first half of the duration and settles on the end scale in
	/// the second.
	/// </summary>
	public IEnumerator Wobble(Vector3 peakScale, Vector3 endScale, float duration)
	{
		playing++;

		yield return StartCoroutine(Scale(peakScale, duration * 0.5f, LerpTypes.Hermite));
		yield return StartCoroutine(Scale(endScale, duration * 0.5f, LerpTypes.Hermite));

		playing--;
	}

	public override void Clear()
	{
		StopAllCoroutines();
		playing = 0;

		base.Clear();
	}

	#endregion

	#region Private Methods

	/// <summary>
	/// The eased share of the way for t from 0 to 1: Hermite is smoothstep, Berp a damped spring
	/// that overshoots before it settles.
	/// </summary>
	private static float Evaluate(LerpTypes lerpType, float t)
	{
		switch(lerpType) {
		case LerpTypes.Hermite:
			return t * t * (3.0f - 2.0f * t);
		case LerpTypes.Berp:
			return 1.0f - Mathf.Exp(-6.0f * t) * Mathf.Cos(t * Mathf.PI * 2.5f);
		default:
			return t;
		}
	}

	#endregion
}
