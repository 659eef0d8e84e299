using UnityEngine;

/// <summary>
/// The bar shown while a fish is on the line; the fish system fills it as the catch goes on.
/// </summary>
public class CatchFishBarFloater : ProgressBarFloater
{
}
