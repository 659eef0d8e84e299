/*
 * Shows a daily reward as one of four content subtrees: a 3D item, a currency icon, XP, or an
 * instantiated theme pack. The overload taking DailyRewardData sets the banner label, detaches old
 * theme pack children and routes to one AddReward overload, which picks the subtree. The item,
 * currency and XP overloads switch the subtrees on and off so that only one of Currency, Item and
 * XP is shown.
 */
using UnityEngine;

public class DailyRewardIcon : UIObject
{
	private Renderer cachedRenderer;
	
	private MeshFilter cachedMeshFilter;
	
	private Item item;
	
	private UILabel rewardLabel;
	
	
	#region Initialization	
	public override void InitializeBase()
	{
		base.InitializeBase();
		
		cachedTransforms.Add("Currency", CachedTransform.FindChild("Content/Currency"));
		cachedTransforms.Add("Item", CachedTransform.FindChild("Content/Item"));
		cachedTransforms.Add("XP", CachedTransform.FindChild("Content/XP"));
		
		cachedTransforms.Add("ObjectHolder", cachedTransforms["Item"].FindChild("ObjectHolder"));
		cachedTransforms.Add("Object", cachedTransforms["ObjectHolder"].FindChild("Object"));
		
		cachedTransforms.Add("Gems", cachedTransforms["Currency"].FindChild("Gems"));
		cachedTransforms.Add("Pearls", cachedTransforms["Currency"].FindChild("Pearls"));
		cachedTransforms.Add("SpeedUps", cachedTransforms["Currency"].FindChild("SpeedUps"));
		cachedTransforms.Add("Themepack", CachedTransform.FindChild("Content/Themepack"));
		
		cachedRenderer = cachedTransforms["Object"].GetComponent<Renderer>();
		cachedMeshFilter = cachedTransforms["Object"].GetComponent<MeshFilter>();
		
		rewardLabel = CachedTransform.FindChild("BannerPanel/Today/Reward").GetComponent<UILabel>();
		
		InitializeHeads(false);
	}
	#endregion
	

	#region Updating
	public void UpdateIcon(Item _item, int _amount = 1)
	{
		item = _item;
		
		cachedTransforms["Currency"].gameObject.SetActive(false);
		cachedTransforms["Item"].gameObject.SetActive(true);
		cachedTransforms["XP"].gameObject.SetActive(false);
		
		// The item's inventory transform is applied to the Object node before its mesh and
		// materials are swapped in.
		cachedTransforms["Object"].SetLocal(item.CurrentStage.InventoryData.TransformData.TransformData, false);
		
		item.UpdateMesh(cachedMeshFilter);
		item.UpdateMaterials(cachedRenderer, false);
		
		UpdateHeads(item);
	}
	
	
	public void UpdateIcon(Currency.Types currencyType, int amount)
	{
		cachedTransforms["Currency"].gameObject.SetActive(true);
		cachedTransforms["Item"].gameObject.SetActive(false);
		cachedTransforms["XP"].gameObject.SetActive(false);
		
		cachedTransforms["Gems"].gameObject.SetActive(currencyType == Currency.Types.Gems);
		cachedTransforms["Pearls"].gameObject.SetActive(currencyType == Currency.Types.Pearls);
		cachedTransforms["SpeedUps"].gameObject.SetActive(currencyType == Currency.Types.SpeedUps);
	}
	
	
	public void UpdateIcon(int xp)
	{
		cachedTransforms["Currency"].gameObject.SetActive(false);
		cachedTransforms["Item"].gameObject.SetActive(false);
		cachedTransforms["XP"].gameObject.SetActive(true);
	}
	

	public void UpdateIcon(DailyRewardData dailyRewardData)
	{
		// Passes a localization key chosen by reward type: REWARD for plain rewards and UNLOCKED
		// for every other type.
		rewardLabel.gameObject.GetComponent<LocalizedObject>().UpdateLabel(dailyRewardData.Type == DailyRewardData.RewardTypes.Reward ? "REWARD" : "UNLOCKED");
		
		// Old theme pack instances are hidden and detached so that only the one added by AddReward
		// stays under Themepack.
		foreach (Transform child in cachedTransforms["Themepack"])
		{
			child.gameObject.SetActive(false);
			child.parent = null;
		}
		
		// Types other than these two leave the content subtrees as they were.
		switch (dailyRewardData.Type)
		{
			case DailyRewardData.RewardTypes.Reward:
			{
				AddReward(dailyRewardData.Reward);
				break;
			}
			
			case DailyRewardData.RewardTypes.UnlockTheme:
			{
				AddReward(dailyRewardData.Theme);
				break;
			}
		}
	}
	
	
	private void AddReward(Reward reward)
	{
		cachedTransforms["Themepack"].gameObject.SetActive(false);
		
		// Shows one thing even when the reward holds several, by priority: XP, then gems, pearls
		// and speed-ups, and finally the first rewarded item. With no reward, nothing beyond
		// hiding Themepack changes.
		if (reward.HasReward)
		{
			if (reward.XPReward > 0)
			{
				UpdateIcon(reward.XPReward);
			}
			else if (reward.GemRewardExists)
			{
				// The gem amount is the processed amount times its multiplier, so 10 times 2
				// passes 20.
				UpdateIcon(Currency.Types.Gems, (reward.GemRewardProcessed * reward.GemRewardMultiplier));
			}
			else if (reward.PearlRewardExists)
			{
				UpdateIcon(Currency.Types.Pearls, (reward.PearlReward * reward.PearlRewardMultiplier));
			}
			else if (reward.SpeedUpRewardExists)
			{
				UpdateIcon(Currency.Types.SpeedUps, (reward.SpeedUpReward * reward.SpeedUpsRewardMultiplier));
			}
			else
			{
				// The first rewarded item's ID indexes the item resources, and its stack count is
				// passed as the amount.
				UpdateIcon(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[reward.RewardedItems.First().ID].Component, reward.RewardedItems.First().Stacks);
			}
		}
	}
	
	
	private void AddReward(ItemInformationData.Themes theme)
	{
		cachedTransforms["Currency"].gameObject.SetActive(false);
		cachedTransforms["Item"].gameObject.SetActive(false);
		cachedTransforms["XP"].gameObject.SetActive(false);
		
		cachedTransforms["Themepack"].gameObject.SetActive(true);
		
		// Each call instantiates a fresh copy of the theme event's prefab, parents it under
		// Themepack and resets its local transform before SetLayer runs on it.
		Transform themepackObject = ((GameObject)Instantiate(Manager<ThemeEventManager>.Instance.GetEvent(theme).ThemePackPrefab)).transform;
		themepackObject.parent = cachedTransforms["Themepack"];
		themepackObject.gameObject.SetActive(true);
		themepackObject.ResetLocal();
		
		SetLayer(themepackObject.gameObject);
	}
	#endregion
}
