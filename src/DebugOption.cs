using System.Collections.Generic;

/// <summary>
/// One entry of the debug menu: a title and, for a group, the options it opens.
/// </summary>
public class DebugOption
{
	#region Fields
	private string title;
	private List<DebugOption> subOptions;
	#endregion

	#region Properties
	public string Title { get { return title; } }

	/// <summary>
	/// Null for a leaf option.
	/// </summary>
	public List<DebugOption> SubOptions { get { return subOptions; } }
	#endregion

	#region Constructors
	public DebugOption(string _title, List<DebugOption> _subOptions = null)
	{
		title = _title;
		subOptions = _subOptions;
	}
	#endregion
}
