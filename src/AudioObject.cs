using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One pooled audio source of the AudioManager. It plays a single sound, or works through a queue
/// of sound ids one after the other.
/// </summary>
public class AudioObject : MonoBehaviour
{
	#region Constants
	private const float FadeTime = 0.5f;
	#endregion

	#region Fields
	private AudioSource source;
	private Sound sound;
	private string id;

	private bool queued;
	private bool queueForced;
	private bool queueFadeIn;
	private List<string> queue = new List<string>();

	/// <summary>
	/// Volume change per second while fading; positive fades in, negative fades out.
	/// </summary>
	private float fadeSpeed;
	private bool muted;
	#endregion

	#region Properties
	public AudioSource Source { get { return source; } }
	public Sound Sound { get { return sound; } }
	public string ID { get { return id; } }

	public bool IsPlaying { get { return sound != null; } }

	/// <summary>
	/// A sound effect is silent while the player has the Sound setting off; music follows the
	/// Music setting through Mute and Unmute.
	/// </summary>
	private bool Silent { get { return muted || (sound != null && sound.IsSoundEffect && !Manager<DataManager>.Instance.Options.SoundEnabled); } }

	/// <summary>
	/// Free while nothing plays and no queued sound waits.
	/// </summary>
	public bool Free { get { return sound == null && queue.Count == 0; } }

	public int QueueCount { get { return queue.Count; } }

	/// <summary>
	/// Marked as the AudioManager's queue object; PlayQueue(id) keeps adding to it.
	/// </summary>
	public bool Queued { get { return queued; } }
	#endregion

	#region Initialization
	public void Initialize()
	{
		source = gameObject.AddComponent<AudioSource>();
		source.playOnAwake = false;
	}
	#endregion

	#region Playback
	/// <summary>
	/// A pitch of 0 or less uses the sound's own pitch. Unless forced, a sound effect is skipped
	/// while the maximum number of sound effects already plays.
	/// </summary>
	public void Play(string _id, Sound _sound, bool fadeIn = false, float pitch = 0.0f, bool forced = false)
	{
		if (!forced && _sound.IsSoundEffect && Manager<AudioManager>.Instance.GetSoundEffectsPlaying() >= Manager<AudioManager>.Instance.MaximumPlayingSoundEffects)
			return;

		id = _id;
		sound = _sound;

		source.clip = sound.Clip;
		source.loop = sound.Loop;
		source.pitch = pitch > 0 ? pitch : sound.Pitch;
		source.volume = fadeIn ? 0 : sound.Volume;
		source.mute = Silent;
		fadeSpeed = fadeIn ? sound.Volume / FadeTime : 0;
		source.Play();
	}

	public void AddQueue(string _id, bool fadeIn = false, bool forced = false)
	{
		queue.Add(_id);
		queueFadeIn = fadeIn;
		queueForced = forced;

		if (sound == null)
			PlayNext();
	}

	public void PlayQueue(string[] ids, bool fadeIn = false, bool forced = false)
	{
		foreach (string queuedId in ids)
			AddQueue(queuedId, fadeIn, forced);
	}

	public void MarkSoundAsQueueObject()
	{
		queued = true;
	}

	/// <summary>
	/// Plays the first queued id that has a sound; ids without one are dropped.
	/// </summary>
	private void PlayNext()
	{
		while (queue.Count > 0 && sound == null)
		{
			string nextId = queue[0];
			queue.RemoveAt(0);

			Sound nextSound;
			if (Manager<AudioManager>.Instance.Sounds.TryGetValue(nextId, out nextSound))
				Play(nextId, nextSound, queueFadeIn, 0, queueForced);
		}
	}

	public void Stop(bool fadeOut)
	{
		if (sound == null)
			return;

		if (fadeOut)
			fadeSpeed = -sound.Volume / FadeTime;
		else
			Finish();
	}

	public void Mute()
	{
		muted = true;
		source.mute = true;
	}

	public void Unmute()
	{
		muted = false;
		source.mute = Silent;
	}

	/// <summary>
	/// Frees the source, then starts the next queued sound; the queue mark is dropped once the
	/// queue is empty, so another object can become the queue object.
	/// </summary>
	private void Finish()
	{
		source.Stop();
		sound = null;
		id = null;
		fadeSpeed = 0;

		PlayNext();

		if (sound == null && queue.Count == 0)
			queued = false;
	}
	#endregion

	#region Unity
	private void Update()
	{
		if (sound == null)
			return;

		if (fadeSpeed != 0)
		{
			source.volume = Mathf.Clamp(source.volume + fadeSpeed * Time.deltaTime, 0, sound.Volume);

			if (fadeSpeed < 0 && source.volume <= 0)
			{
				Finish();
				return;
			}

			if (fadeSpeed > 0 && source.volume >= sound.Volume)
				fadeSpeed = 0;
		}

		if (!source.isPlaying)
			Finish();
	}
	#endregion
}
