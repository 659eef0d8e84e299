using UnityEngine;

/// <summary>
/// A tutorial step part that does something to the game when its step starts, such as growing
/// the targeted plant at once; subclasses override Execute. An asset in Resources, named by
/// path in the step.
/// </summary>
public class TutorialStepExecutePart : ScriptableObject
{
	#region Methods
	/// <summary>
	/// Runs before the step's text and arrows are shown; priority is set when the step is started
	/// again from save data.
	/// </summary>
	public virtual void Execute(bool priority)
	{
		Manager<TutorialManager>.Instance.Log("Execute " + name + (priority ? " (priority)" : string.Empty));
	}
	#endregion
}
