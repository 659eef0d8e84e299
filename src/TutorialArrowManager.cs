using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hides the tutorial arrows while they would point into a view that does not show the world
/// (the world map), and shows those same arrows again afterwards.
/// </summary>
public class TutorialArrowManager : Manager<TutorialArrowManager>
{
	#region Variables

	private List<FloaterObject> hiddenArrows = new List<FloaterObject>();

	#endregion

	#region Public Methods

	public void HideArrow()
	{
		foreach (FloaterObject floater in Manager<MenuManager>.Instance.FloaterObjects.ActiveObjects)
		{
			if (floater.Type == FloaterObjects.FloaterTypes.TutorialArrowFloater && !hiddenArrows.Contains(floater))
			{
				floater.HideObject();
				hiddenArrows.Add(floater);
			}
		}
	}

	/// <summary>
	/// Arrows removed meanwhile (their tutorial step ended) stay away.
	/// </summary>
	public void ShowArrow()
	{
		foreach (FloaterObject floater in hiddenArrows)
		{
			if (Manager<MenuManager>.Instance.FloaterObjects.ActiveObjects.Contains(floater))
			{
				floater.ShowObject();
			}
		}

		hiddenArrows.Clear();
	}

	#endregion
}
