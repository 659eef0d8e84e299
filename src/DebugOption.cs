using System;
using System.Collections.Generic;

/// <summary>
/// One entry of the debug menu: a title and, for a group, the options it opens; a leaf option
/// carries out its action when chosen.
/// </summary>
public class DebugOption
{
	#region Fields
	private string title;
	private List<DebugOption> subOptions;
	private Action action;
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

	public DebugOption(string _title, Action _action)
	{
		title = _title;
		action = _action;
	}
	#endregion

	#region Methods
	/// <summary>
	/// Carries out the option's action, if it has one.
	/// </summary>
	public void Apply()
	{
		if (action != null)
		{
			action();
		}
	}
	#endregion
}
