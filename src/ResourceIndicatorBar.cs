using UnityEngine;

/// <summary>
/// How full the silo is: a bar and a "stored/capacity" label; a full silo shows the Full mark.
/// </summary>
public class ResourceIndicatorBar : UIObject
{
	#region Variables

	private UISlider slider;
	private UILabel amountLabel;

	#endregion

	#region Initialization

	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("Full", CachedTransform.FindChild("Full"));

		slider = CachedTransform.FindChild("Bar").GetComponent<UISlider>();
		amountLabel = CachedTransform.FindChild("Amount").GetComponent<UILabel>();
	}

	#endregion

	#region Updating

	/// <summary>
	/// For example 15 of 20 fills three quarters of the bar and reads "15/20".
	/// </summary>
	public void UpdateResources(int amount, int maxAmount)
	{
		slider.value = maxAmount.IsPositive() ? Mathf.Clamp01((float)amount / maxAmount) : 0.0f;
		amountLabel.text = string.Format("{0}/{1}", amount, maxAmount);

		cachedTransforms["Full"].gameObject.SetActive(maxAmount.IsPositive() && amount >= maxAmount);
	}

	#endregion
}
