using System;

/// <summary>
/// One sound as listed in the AudioManager's inspector: its id and how to play the clip at
/// AudioPath (a Resources path).
/// </summary>
[Serializable]
public class AudioLoadInfo
{
	public string Id = string.Empty;
	public string AudioPath = string.Empty;
	public float Volume = 1f;
	public float Pitch = 1f;
	public bool Loop;
	public bool IsSoundEffect = true;
}
