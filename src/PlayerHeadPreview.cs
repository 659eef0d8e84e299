/*
 * Renders the player's hat and glasses on a preview head from the outfit data. For headgear, it
 * also moves the head and picks the male or female head variant. CacheComponents must run first,
 * since UpdateOutfit indexes its cached transforms and mesh filters.
 */
using UnityEngine;

public class PlayerHeadPreview : UIObject
{
	#region Fields
	[SerializeField]
	private float baseHeight = -0.25f;
	
	/// <summary>
	/// Slot 0 is the hat and slot 1 the glasses, matching the OutfitData indices that UpdateOutfit
	/// reads.
	/// </summary>
	private MeshFilter[] outfitMeshFilters = new MeshFilter[2];
	#endregion
	
	
	#region Initialization
	public override void InitializeBase()
	{
		base.InitializeBase();
		
		CacheComponents();
	}
	

	private void CacheComponents()
	{
		cachedTransforms.Add("Head", CachedTransform.FindChild("Head"));
		cachedTransforms.Add("HeadMale", cachedTransforms["Head"].FindChild("HeadMale"));
		cachedTransforms.Add("HeadFemale", cachedTransforms["Head"].FindChild("HeadFemale"));

		outfitMeshFilters[0] = CachedTransform.FindChild("Head/Hat").GetComponent<MeshFilter>();
		outfitMeshFilters[1] = CachedTransform.FindChild("Head/Glasses").GetComponent<MeshFilter>();
	}
	#endregion
	
	
	#region Updating
	public void UpdateOutfit()
	{
		Vector3 headPosition = new Vector3(0.0f, baseHeight, 0.0f);
		
		for (int index = 0; index < outfitMeshFilters.Length; index++)
		{
			Item outfit = Manager<DataManager>.Instance.PlayerData.Outfit.OutfitData[index];
			
			if (outfit != null)
			{
				outfit.UpdateMesh(outfitMeshFilters[index]);
			}
			else
			{
				outfitMeshFilters[index].sharedMesh = null;
			}
			
			if (outfit != null && outfit.CurrentStage.InformationData.OutfitData.OutfitType == ItemOutfitData.OutfitTypes.Headgear)
			{
				// Head height is the item's inventory y position divided by its y scale, so 0.5
				// and 2 give 0.25. Without headgear, Head keeps its last position and head
				// variant.
				headPosition.y = outfit.CurrentStage.InventoryData.TransformData.Position.y / outfit.CurrentStage.InventoryData.TransformData.Scale.y;
				
				cachedTransforms["Head"].localPosition = headPosition;
				
				cachedTransforms["HeadMale"].gameObject.SetActive(outfit.CurrentStage.IsMaleHeadgear);
				cachedTransforms["HeadFemale"].gameObject.SetActive(outfit.CurrentStage.IsFemaleHeadgear);
			}
		}
	}
	#endregion
}
