using UnityEngine;

/// <summary>
/// A loaded sound: its play settings and the clip, which is read from Resources on first use.
/// </summary>
public class Sound
{
	#region Fields
	private float volume;
	private float pitch;
	private bool loop;
	private bool isSoundEffect;
	private string audioPath;
	private AudioClip clip;
	#endregion

	#region Properties
	public float Volume { get { return volume; } }
	public float Pitch { get { return pitch; } }
	public bool Loop { get { return loop; } }
	public bool IsSoundEffect { get { return isSoundEffect; } }

	public AudioClip Clip
	{
		get
		{
			if (clip == null)
				clip = Resources.Load<AudioClip>(audioPath);

			return clip;
		}
	}
	#endregion

	#region Constructors
	public Sound(float _volume, float _pitch, bool _loop, bool _isSoundEffect, string _audioPath)
	{
		volume = _volume;
		pitch = _pitch;
		loop = _loop;
		isSoundEffect = _isSoundEffect;
		audioPath = _audioPath;
	}
	#endregion
}
