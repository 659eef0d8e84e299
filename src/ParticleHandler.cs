using UnityEngine;
using System.Collections;

/// <summary>
/// Drives the particle emitters of an effect object: None leaves it idle, Emit starts emitting,
/// Stop ends the emission after the given time and Destroy removes the effect after it.
/// </summary>
public class ParticleHandler : MonoBehaviour
{
	#region Enumerations

	public enum ParticleMode
	{
		None,
		Emit,
		Stop,
		Destroy
	}

	#endregion

	#region Variables

	private Transform cachedTransform = null;

	#endregion

	#region Properties

	public Transform CachedTransform
	{
		get
		{
			if(cachedTransform == null) {
				cachedTransform = transform;
			}

			return cachedTransform;
		}
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// Applies the mode after the delay; for Stop and Destroy the effect emits for the given time
	/// first.
	/// </summary>
	public void HandleMode(ParticleMode _mode, float time = 0.0f, float delay = 0.0f)
	{
		StopAllCoroutines();

		if(time > 0.0f || delay > 0.0f) {
			StartCoroutine(HandleModeDelayed(_mode, time, delay));
		} else {
			ApplyMode(_mode);
		}
	}

	#endregion

	#region Private Methods

	private IEnumerator HandleModeDelayed(ParticleMode _mode, float time, float delay)
	{
		if(delay > 0.0f) {
			yield return new WaitForSeconds(delay);
		}

		if(_mode == ParticleMode.Stop || _mode == ParticleMode.Destroy) {
			SetEmit(true);

			if(time > 0.0f) {
				yield return new WaitForSeconds(time);
			}
		}

		ApplyMode(_mode);
	}

	private void ApplyMode(ParticleMode _mode)
	{
		switch(_mode) {
		case ParticleMode.Emit:
			SetEmit(true);
			break;
		case ParticleMode.Stop:
			SetEmit(false);
			break;
		case ParticleMode.Destroy:
			SetEmit(false);
			Destroy(gameObject);
			break;
		}
	}

	private void SetEmit(bool emit)
	{
		foreach(ParticleEmitter emitter in GetComponentsInChildren<ParticleEmitter>(true)) {
			emitter.emit = emit;
		}
	}

	#endregion
}
