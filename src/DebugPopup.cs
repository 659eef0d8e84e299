using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The debug menu: a button an option, numbered from 1, so a number key chooses it too. An option
/// with sub-options opens them in this popup; the options shown before are kept, so Back returns
/// to them.
/// </summary>
public class DebugPopup : Popup
{
	#region Inspector Variables

	[SerializeField]
	private GameObject debugButtonPrefab;

	#endregion

	#region Variables

	private List<DebugButton> debugButtons = new List<DebugButton>();
	private List<List<DebugOption>> previousOptions = new List<List<DebugOption>>();
	private List<DebugOption> options;

	#endregion

	#region Initialization

	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("Options", cachedTransforms["PopupPanel"].FindChild("Content/Options"));
	}

	#endregion

	#region Options

	public void UpdateOptions(List<DebugOption> options)
	{
		if (this.options != null)
		{
			previousOptions.Add(this.options);
		}

		ShowOptions(options);
	}

	private void ShowOptions(List<DebugOption> options)
	{
		this.options = options;

		int madeButtons = debugButtons.Count;
		InitializeObjects(debugButtons, options.Count, debugButtonPrefab, cachedTransforms["Options"]);

		for (int i = 0; i < debugButtons.Count; i++)
		{
			if (i >= madeButtons)
			{
				debugButtons[i].Initialize(i + 1);
			}

			debugButtons[i].UpdateButton(i < options.Count ? options[i] : null);
		}

		cachedTransforms["Options"].GetComponent<UIGrid>().Reposition();
	}

	/// <summary>
	/// Back to the options shown before; at the first options the popup closes.
	/// </summary>
	public void Back()
	{
		if (previousOptions.IsEmpty())
		{
			options = null;
			Close();
			return;
		}

		List<DebugOption> previous = previousOptions.Last();
		previousOptions.Remove(previous);
		ShowOptions(previous);
	}

	/// <summary>
	/// A number key chooses the option shown with it.
	/// </summary>
	private void Update()
	{
		for (int i = 0; i < debugButtons.Count && i < 9; i++)
		{
			if (debugButtons[i].Option != null && Input.GetKeyUp(KeyCode.Alpha1 + i))
			{
				debugButtons[i].Handle();
				return;
			}
		}
	}

	public override void Disable()
	{
		previousOptions.Clear();
		options = null;

		base.Disable();
	}

	#endregion
}
