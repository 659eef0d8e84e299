// Stand-in for GooglePlayerTemplate (Stan's Assets Android Native plug-in): a Google Play Games player.
using UnityEngine;

public class GooglePlayerTemplate {
	public string playerId { get; private set; }

	public string name { get; private set; }

	/// <summary>
	/// The avatar, once downloaded.
	/// </summary>
	public Texture2D image { get; private set; }
}
