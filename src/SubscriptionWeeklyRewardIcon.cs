/*
 * Shows a subscription weekly reward badge with either one highlight or two side by side.
 * InitializeBase wraps the Single and Double side nodes in highlight objects stored by key.
 * UpdateIcon activates the matching subtree and, through UpdateReward, feeds each highlight the
 * reward's object type and item id.
 */
using System.Collections.Generic;

public class SubscriptionWeeklyRewardIcon : UIObject
{
	private Dictionary<string, SubscriptionWeeklyRewardBadgeHighlight> highlights = new Dictionary<string, SubscriptionWeeklyRewardBadgeHighlight>();
	
	
	#region Initialization	
	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("Single", CachedTransform.FindChild("Content/Single"));
		cachedTransforms.Add("Double", CachedTransform.FindChild("Content/Double"));
		
		cachedTransforms.Add("LeftHighlight", cachedTransforms["Double"].FindChild("Left"));
		cachedTransforms.Add("RightHighlight", cachedTransforms["Double"].FindChild("Right"));
		
        // Each highlight object is built around its node once here and reused by every
        // UpdateReward call.
        highlights.Add("Single", new SubscriptionWeeklyRewardBadgeHighlight(cachedTransforms["Single"]));
		
        highlights.Add("Left", new SubscriptionWeeklyRewardBadgeHighlight(cachedTransforms["RightHighlight"]));
        highlights.Add("Right", new SubscriptionWeeklyRewardBadgeHighlight(cachedTransforms["LeftHighlight"]));
	}
	#endregion
	

	#region Updating
	public void UpdateIcon(SubscriptionWeeklyReward subscriptionWeeklyReward)
	{
		// Only the subtree matching the highlight type is active; any other type hides both and
		// sets no badge.
		cachedTransforms["Single"].gameObject.SetActive(subscriptionWeeklyReward.HighlightType == SubscriptionWeeklyReward.HighlightTypes.Single);
		cachedTransforms["Double"].gameObject.SetActive(subscriptionWeeklyReward.HighlightType == SubscriptionWeeklyReward.HighlightTypes.Double);
		
		switch (subscriptionWeeklyReward.HighlightType)
		{
			case SubscriptionWeeklyReward.HighlightTypes.Single:
			{
				// A single highlight reads the left-side data.
				UpdateReward("Single", subscriptionWeeklyReward.LeftHighlight, subscriptionWeeklyReward.LeftItemHighlight);
				break;
			}
			
			case SubscriptionWeeklyReward.HighlightTypes.Double:
			{
				UpdateReward("Left", subscriptionWeeklyReward.LeftHighlight, subscriptionWeeklyReward.LeftItemHighlight);
				UpdateReward("Right", subscriptionWeeklyReward.RightHighlight, subscriptionWeeklyReward.RightItemHighlight);
				break;
			}
		}
	}
	
	
	private void UpdateReward(string id, SubscriptionWeeklyReward.HighlightableObjectTypes highlightObjectType, string itemHighlight)
	{
		// Currency types pass their currency and XP passes nothing. Item looks up itemHighlight as
		// an ID in the item resources. Any other type leaves the badge unchanged.
		switch (highlightObjectType)
		{
			case SubscriptionWeeklyReward.HighlightableObjectTypes.Gems:
			{
				highlights[id].UpdateBadge(Currency.Types.Gems);
				break;
			}
			
			case SubscriptionWeeklyReward.HighlightableObjectTypes.Pearls:
			{
				highlights[id].UpdateBadge(Currency.Types.Pearls);
				break;
			}

			case SubscriptionWeeklyReward.HighlightableObjectTypes.SpeedUps:
			{
				highlights[id].UpdateBadge(Currency.Types.SpeedUps);
				break;
			}
			
			case SubscriptionWeeklyReward.HighlightableObjectTypes.XP:
			{
				highlights[id].UpdateBadge();
				break;
			}
			
			case SubscriptionWeeklyReward.HighlightableObjectTypes.Item:
			{
				highlights[id].UpdateBadge(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[itemHighlight].Component);
				break;
			}
		}
	}
	#endregion
}
