using UnityEngine;

/// <summary>
/// The plain progress bar above an entity, for actions that only need to show how far they are.
/// </summary>
public class BasicProgressBarFloater : ProgressBarFloater
{
}
