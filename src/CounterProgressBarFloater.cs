using UnityEngine;

/// <summary>
/// Progress bar with a localized title (child "Title") and a counter text (child "Counter"), such
/// as the hits an object has taken.
/// </summary>
public class CounterProgressBarFloater : ProgressBarFloater
{
	private LocalizedObject titleLocalizedObject;
	private UILabel counterLabel;

	public override void Initialize(string _id, FloaterObjects.FloaterTypes _type, Entity _entity, Vector3 _worldPosition)
	{
		base.Initialize(_id, _type, _entity, _worldPosition);

		titleLocalizedObject = CachedTransform.FindChild("Title").GetComponent<LocalizedObject>();
		counterLabel = CachedTransform.FindChild("Counter").GetComponent<UILabel>();
	}

	/// <summary>
	/// The title is a localization key; the counter is shown as given.
	/// </summary>
	public void UpdateLabels(string title, string counter)
	{
		titleLocalizedObject.UpdateLabel(title);
		counterLabel.text = counter;
	}
}
