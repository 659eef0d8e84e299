using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sits on an interaction icon and switches its look: each child is a state named after it
/// ("Default", "Denied", "Cancel", ...), and only the current state's child is shown. The default
/// look is the "Default" child, or the first child when there is none; a state the icon has no
/// child for shows the default look but is still the current state.
/// </summary>
public class InteractionStates : UIObject
{
	public const string DefaultState = "Default";

	private Dictionary<string, GameObject> states = new Dictionary<string, GameObject>();
	private GameObject defaultObject = null;
	private string currentState = DefaultState;

	public string CurrentState
	{
		get { return currentState; }
	}

	public override void InitializeBase()
	{
		base.InitializeBase();

		states.Clear();
		defaultObject = null;

		foreach (Transform child in CachedTransform)
		{
			states[child.name] = child.gameObject;

			if (defaultObject == null || child.name == DefaultState)
			{
				defaultObject = child.gameObject;
			}
		}

		ResetState();
	}

	public void ResetState()
	{
		UpdateState(DefaultState);
	}

	public void UpdateState(string state)
	{
		currentState = state;

		GameObject shownObject = states.ContainsKey(state) ? states[state] : defaultObject;
		foreach (GameObject stateObject in states.Values)
		{
			SetActive(stateObject, stateObject == shownObject);
		}
	}
}
