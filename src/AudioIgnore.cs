using System;

/// <summary>
/// While alive, the given sound ids are ignored by the AudioManager; meant for a using block.
/// </summary>
public class AudioIgnore : IDisposable
{
	#region Fields
	private string[] ids;
	#endregion

	#region Constructors
	public AudioIgnore(params string[] _ids)
	{
		ids = _ids;
		Manager<AudioManager>.Instance.AudioIgnoreList.AddRange(ids);
	}
	#endregion

	#region Methods
	/// <summary>
	/// Removes one entry per id, so nested blocks that ignore the same id keep it ignored until the
	/// outer block ends.
	/// </summary>
	public void Dispose()
	{
		foreach (string id in ids)
			Manager<AudioManager>.Instance.AudioIgnoreList.Remove(id);
	}
	#endregion
}
