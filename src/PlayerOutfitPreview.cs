using UnityEngine;
using System.Collections;

/// <summary>
/// This is the outfit object of the player that will be shown during preview. This script manages everything to do with the outfit of the player on preview screens,
/// including animations.
/// </summary>
public class PlayerOutfitPreview : UIObject
{
	private PlayerOutfit outfit;
	private Coroutine coroutine;

	private Item[] previewOutfitData = new Item[4];

	/// <summary>
	/// Gets the outfit data as it will be shown when previewed in the preview menu. Given that items can be previewed without being equiped previewOutfitData may differ from Manager<DataManager>.Instance.PlayerData.Outfit.OutfitData. 
	/// </summary>
	/// <value>The preview outfit data.</value>
	public Item[] PreviewOutfitData
	{
		get
		{
			return previewOutfitData;
		}
	}
	
	// Used for initialization
	public override void InitializeBase ()
	{
		base.InitializeBase();

		// The outfit is built on this object's own transform, so the preview model moves with
		// whatever parent UpdateParent assigns.
		outfit = new PlayerOutfit(CachedTransform, false);

		Disable();
	}
	
	#region UI Control
	public override void Disable()
	{
		// Stopping by name is needed because the coroutine was started by name; clearing the field
		// lets a later wear or level up start a new animation.
		if(coroutine != null)
		{
			StopCoroutine("HandleAnimation");
			coroutine = null;
		}

		base.Disable();
	}
	
	// Enables the preview with the current outfit
	public override void Enable()
	{
		base.Enable();

		// Each slot index is an outfit type, matching the casts of OutfitType used as indexes
		// elsewhere in this class.
		for(int i = 0; i < Manager<DataManager>.Instance.PlayerData.Outfit.OutfitData.Length; i++)
		{
			// If the player does not own a given outfit type parts...
			if(Manager<DataManager>.Instance.PlayerData.Outfit.OutfitData[i] == null)
			{
				// ...but the outfit does (most likely due to selecting a new object to preview)..
				if(outfit.OutfitData[i] != null)
				{
					// remove it from the outfit played
					RemoveOutfitPart(outfit.OutfitData[i], false, false);
				}
				else
				{
					// otherwise put it in a neutral state.
					outfit.ResetOutfitPart(i);
				}
			}
			else
			{
				// If the player owns an outfit for that type, put it on in preview mode.
				WearOutfitPart(Manager<DataManager>.Instance.PlayerData.Outfit.OutfitData[i], false, false, false);
			}
		}

		for(int i = 0; i < previewOutfitData.Length; i++)
		{
			// Copies the slots the preview outfit ended up with after syncing to the player's
			// data, so the preview starts as the player's real outfit before any trial items are
			// shown.
			previewOutfitData[i] = outfit.OutfitData[i];
		}
	}
	
	// Updates the parent of the preview menu. Transform can also be null meaning it is put into a neutral state.
	public void UpdateParent(Transform parent)
	{
		CachedTransform.parent = parent;
		
		if(parent != null)
		{
			// The preview is shown by whichever camera renders the parent's layer, so every child
			// must share that layer or parts of the model disappear.
			SetLayer(gameObject, parent.gameObject.layer);
			Enable();
			// Resetting after reparenting snaps the model to the parent's origin instead of
			// keeping its old offset.
			CachedTransform.ResetLocal();
		}
		else
		{
			Disable();
		}
	}
	
	// Sets the correct layer on the preview object
	protected void SetLayer(GameObject targetObject, int targetLayer)
	{
		// Change layer of all children to match the parent
		
		targetObject.layer = targetLayer;
		foreach(Transform t in targetObject.transform)
		{
			SetLayer (t.gameObject, targetLayer);
		}
	}
	#endregion
	
	#region Animation
	public void HandleLevelUp()
	{
		coroutine = StartCoroutine("HandleAnimation", "newlevel");
	}
	
	private IEnumerator HandleAnimation(string _animation)
	{
		GetComponent<Animation>().Rewind(_animation);
		GetComponent<Animation>().CrossFade(_animation, 0.2f);
		
		// Waits the full clip length so idle only resumes once the reaction has finished playing.
		yield return new WaitForSeconds(GetComponent<Animation>()[_animation].length);
		
		GetComponent<Animation>().CrossFade("idle", 0.2f);
		// Clearing the field here is what allows the next wear to trigger another reaction
		// animation.
		coroutine = null;
	}
	#endregion
	
	#region Wear/Remove Outfit
	/// <summary>
	/// Tries to wear the outfit part. Items dispaly preview animations that do not update the player's insort outfit. 
	/// </summary>
	/// <param name="item">Item.</param>
	/// <param name="updatePlayer">If set to <c>true</c> this action is going to change the player's inventory.</param>
	/// <param name="showAnimation">If set to <c>true</c> show the animation given the type of outfit worn.</param>
	/// <param name="isPreview">If set to <c>true</c> this action is a preview and isn't going to change the player's data.</param>
	public void WearOutfitPart(Item item, bool updatePlayer = true, bool showAnimation = false, bool isPreview = false)
	{
		// Do not allow preview to try to display something twice!
		if(isPreview && item != null && previewOutfitData[(int)item.CurrentStage.OutfitData.OutfitType] == item)
		{
			return;
		}

		// This runs even with a null item, leaving the outfit to handle an empty slot.
		outfit.WearOutfitPart(item, isPreview);
		
		if(item != null)
		{
			// The appearance is created before the preview slot is updated and any animation is
			// played.
			item.CreateItemAppearence();

			UpdatePreviewItem(previewOutfitData[(int)item.CurrentStage.OutfitData.OutfitType], item);
			
			// Show the proper animation for the outfit type worn
			if(coroutine == null && showAnimation)
			{
				switch(item.CurrentStage.OutfitData.OutfitType)
				{
				case ItemOutfitData.OutfitTypes.Headgear:
				case ItemOutfitData.OutfitTypes.Glasses:
					coroutine = StartCoroutine("HandleAnimation", "newhat");
					break;
					
				case ItemOutfitData.OutfitTypes.Shoes:
					coroutine = StartCoroutine("HandleAnimation", "newshoe1");
					break;
					
				case ItemOutfitData.OutfitTypes.Clothing:
					// Random.Range with ints excludes the upper bound, so this picks newclothing1,
					// newclothing2 or newclothing3.
					coroutine = StartCoroutine("HandleAnimation", "newclothing"+Random.Range(1, 4));
					break;
				}
			}
			
			if(updatePlayer)
			{
				// The player's data is updated only when asked, so preview and trial wears leave
				// the saved outfit untouched.
				Manager<DataManager>.Instance.PlayerData.Outfit.WearOutfitPart(item, false);
			}
		}
	}

	/// <summary>
	/// Updates the preview items, including information if the item the player actually has equiped or not.
	/// </summary>
	private void UpdatePreviewItem(Item oldItem, Item newItem)
	{
		if(oldItem != null)
		{
			// The old slot keeps what the outfit now wears if the new item is empty or equipped,
			// and is cleared when a trial item replaced it.
			previewOutfitData[(int)oldItem.CurrentStage.OutfitData.OutfitType] = (newItem == null || newItem.CurrentStage.OutfitData.Equiped) ? outfit.OutfitData[(int)oldItem.CurrentStage.OutfitData.OutfitType] : null;
		}
		
		if(newItem != null)
		{
			// A new item counts in the preview only while it is selected; otherwise its slot is
			// emptied.
			previewOutfitData[(int)newItem.CurrentStage.OutfitData.OutfitType] = (newItem != null && newItem.IsSelected) ? newItem : null;
		}
	}
	
	/// <summary>
	/// Tries to remove the outfit part from the outfit worn.
	/// </summary>
	/// <param name="part">Outfit part.</param>
	/// <param name="updatePlayer">If set to <c>true</c> the item can change the player's inventory.</param>
	/// <param name="isPreview">> If set to <c>true</c> this action is a preview and isn't going to change the player's data.</param>
	public void RemoveOutfitPart(Item item, bool updatePlayer = true, bool isPreview = false)
	{
		if(isPreview)
		{
			// In preview mode the slot is first rewound to whatever the outfit still holds for
			// that type, instead of being removed at once.
			WearOutfitPart(outfit.OutfitData[(int)item.CurrentStage.OutfitData.OutfitType], false, false, isPreview);
			
			// Only when nothing is left in that slot are the preview data and the outfit part
			// cleared.
			if(outfit.OutfitData[(int)item.CurrentStage.OutfitData.OutfitType] == null)
			{
				UpdatePreviewItem(previewOutfitData[(int)item.CurrentStage.OutfitData.OutfitType], outfit.OutfitData[(int)item.CurrentStage.OutfitData.OutfitType]);
				outfit.RemoveOutfitPart(item);
			}
		}
		else
		{
			outfit.RemoveOutfitPart(item);
			
			if(updatePlayer)
			{
				Manager<DataManager>.Instance.PlayerData.Outfit.RemoveOutfitPart(item);	
			}
		}
	}
	#endregion
}
