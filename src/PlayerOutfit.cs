using UnityEngine;
using System.Collections.Generic;

//the class used to handle the outfit appearance of the player
public class PlayerOutfit
{
    //variables used to set the various outfit parts and references to the proper gender  
    private MeshFilter[] outfitMeshFilters = new MeshFilter[4];
    /// <summary>
    /// Indexed by (int)OutfitTypes, which gives four slots, one per outfit type.
    /// </summary>
    private Item[] outfitData = new Item[4];
    /// <summary>
    /// Keyed by Male and Female only; Shared parts are resolved to the player's gender before any
    /// lookup here.
    /// </summary>
    private Dictionary<PlayerData.Genders, PlayerGenderData> genderData = new Dictionary<PlayerData.Genders, PlayerGenderData>();

    //constructor
    public PlayerOutfit(Transform cachedTransform, bool createObjects = false)
    {
        //aqcuire our references
        outfitMeshFilters[0] = cachedTransform.FindChild("PlayerRIGPelvis/PlayerRIGSpine/PlayerRIGChest/PlayerRIGNeck/PlayerRIGHead/HAT").GetComponent<MeshFilter>();
        // Filter order must match the OutfitTypes values: the Shoes index drives both this
        // left-foot filter and the right-foot filter after it.
        outfitMeshFilters[1] = cachedTransform.FindChild("PlayerRIGPelvis/PlayerRIGSpine/PlayerRIGChest/PlayerRIGNeck/PlayerRIGHead/GLASSES").GetComponent<MeshFilter>();
        outfitMeshFilters[2] = cachedTransform.FindChild("PlayerRIGPelvis/PlayerRIGLLegUpper/PlayerRIGLLegLower/LEFT_FOOT").GetComponent<MeshFilter>();
        outfitMeshFilters[3] = cachedTransform.FindChild("PlayerRIGPelvis/PlayerRIGRLegUpper/PlayerRIGRLegLower/RIGHT_FOOT").GetComponent<MeshFilter>();

        //add the genders
        genderData.Add(PlayerData.Genders.Male, new PlayerGenderData(PlayerData.Genders.Male, cachedTransform.FindChild("PlayerRIGPelvis/PlayerRIGSpine/PlayerRIGChest/PlayerRIGNeck/PlayerRIGHead/_HEAD_M").gameObject, cachedTransform.FindChild("_BODY_M").gameObject, null));
        // Only the female data gets a skirt object; the male entry passes null for it.
        genderData.Add(PlayerData.Genders.Female, new PlayerGenderData(PlayerData.Genders.Female, cachedTransform.FindChild("PlayerRIGPelvis/PlayerRIGSpine/PlayerRIGChest/PlayerRIGNeck/PlayerRIGHead/_HEAD_F").gameObject, cachedTransform.FindChild("_BODY_F").gameObject, cachedTransform.FindChild("_BODYSKIRT").gameObject));

        //check to see if the base objects should be created
        if (createObjects)
        {
            //create our base stage data
            genderData[PlayerData.Genders.Male].Set("CLOTHING_M_UNDERWEARHEARTS", "HAT_DEFAULT", "CLOTHING_M_CRUSOE");
            // Each gender keeps its own base clothing, starter hair and starter clothing, so
            // switching gender picks the matching set.
            genderData[PlayerData.Genders.Female].Set("CLOTHING_F_UNDERWEARHEARTS", "HAT_PONYTAIL", "CLOTHING_F_CRUSOE");

            //wear the base clothing
            WearOutfitPart(genderData[Manager<DataManager>.Instance.PlayerData.Gender].BaseClothing);
        }
    }

    //the property used to return the outfit data
    public Item[] OutfitData
    {
        get
        {
            return outfitData;
        }
    }

    //the property used to return the gender data
    public Dictionary<PlayerData.Genders, PlayerGenderData> GenderData
    {
        get
        {
            return genderData;
        }
    }

    //the accessors to the base items
    public Item BaseClothing
    {
        get
        {
            // Reads through the global player data, not this instance's genderData, so it reflects
            // whichever outfit the player data holds.
            return Manager<DataManager>.Instance.PlayerData.Outfit.GenderData[Manager<DataManager>.Instance.PlayerData.Gender].BaseClothing;
        }
    }
    public Item StarterHair
    {
        get
        {
            return Manager<DataManager>.Instance.PlayerData.Outfit.GenderData[Manager<DataManager>.Instance.PlayerData.Gender].StarterHair;
        }
    }
    public Item StarterClothing
    {
        get
        {
            return Manager<DataManager>.Instance.PlayerData.Outfit.GenderData[Manager<DataManager>.Instance.PlayerData.Gender].StarterClothing;
        }
    }

    //used to update the outfit for the player when weariing or not
    public Item UpdateOutfit(Item item)
    {
        //determine our index
        int index = (int)item.CurrentStage.OutfitData.OutfitType;

        //store our old item
        Item oldItem = outfitData[index];

        //wear the new outfit part
        WearOutfitPart(item);

        //return the old item
        return oldItem;
    }

    //updates the gender that should be worn
    public void UpdateGender(int index, ItemOutfitData outfitPart)
    {
        //create the gender to look up
        PlayerData.Genders gender = outfitPart == null || outfitPart.Gender == PlayerData.Genders.Shared ? Manager<DataManager>.Instance.PlayerData.Gender : outfitPart.Gender;
        // The other gender's head or body is hidden first and this gender's is then shown, so only
        // one gender model is ever visible at a time.
        PlayerData.Genders oppositeGender = gender == PlayerData.Genders.Male ? PlayerData.Genders.Female : PlayerData.Genders.Male;

        //switch on the type
        switch (index)
        {
            // Headgear toggles the head meshes because hats and hair replace the gender head.
            case (int)ItemOutfitData.OutfitTypes.Headgear:
                //remove the old gender head
                genderData[oppositeGender].UpdateHeadMesh(false);

                //enable the gender head
                genderData[gender].UpdateHeadMesh(true);
                break;

            // The dress flag is false whenever no part is given, as on reset, so the skirt is
            // hidden then.
            case (int)ItemOutfitData.OutfitTypes.Clothing:
                //remove the old gender model
                genderData[oppositeGender].UpdateClothingMeshes(false, false);

                //enable the gender model
                genderData[gender].UpdateClothingMeshes(true, outfitPart != null && outfitPart.ClothingData.ClothingType == ItemClothingData.ClothingTypes.Dress);
                break;
        }
    }

    //used to wear a piece of clothing to the outfit
    public void WearOutfitPart(Item item, bool isPreview = false)
    {
        //check to make sure the item is not empty
        if (item == null) { return; }

        //get our index
        int index = (int)item.CurrentStage.OutfitData.OutfitType;

        //check to see if we have an old item (unequip it)
        if (outfitData[index] != null && !isPreview) { RemoveOutfitPart(outfitData[index], item); }
        else if (item != null) { UpdateGender(index, item.CurrentStage.OutfitData); } //other update the gender
        else { return; }

        //create the new item appearence
        item.CreateItemAppearence();

        //determine the observed index
        switch (item.CurrentStage.OutfitData.OutfitType)
        {
            // Headgear and glasses each fill a single filter at their own index.
            case ItemOutfitData.OutfitTypes.Headgear:
            case ItemOutfitData.OutfitTypes.Glasses:
                item.UpdateMesh(outfitMeshFilters[index]);
                break;

            // One shoe item sets both feet: index for the left foot, index + 1 for the right.
            case ItemOutfitData.OutfitTypes.Shoes:
                item.UpdateMesh(outfitMeshFilters[index]);
                item.UpdateMesh(outfitMeshFilters[index + 1]);
                break;

            // Clothing changes the body material texture instead of a mesh; a Shared item is
            // applied to the player's current gender.
            case ItemOutfitData.OutfitTypes.Clothing:
                //determine the gender to update
                PlayerData.Genders gender = item.CurrentStage.OutfitData.Gender == PlayerData.Genders.Shared ? Manager<DataManager>.Instance.PlayerData.Gender : item.CurrentStage.OutfitData.Gender;

                //update this genders texture
                genderData[gender].UpdateClothingTexture(item);
                // Previews stop before the slot is recorded, so the previewed item is never marked
                // as equipped.
                break;
        }

        //check to see if we are not a preview
        if (!isPreview)
        {
            //update the outfit item
            outfitData[index] = item;

            //equip this outfit
            item.CurrentStage.OutfitData.Equiped = true;

            //ensure the item has been disabled
            item.Disable();
        }
    }

    //used to remove the outfit item
    public void RemoveOutfitPart(Item oldItem, Item newItem = null)
    {
        //get the index
        int index = (int)oldItem.CurrentStage.OutfitData.OutfitType;

        //update the data based on the index
        ResetOutfitPart(index, newItem == null ? null : newItem.CurrentStage.OutfitData);

        //uneqip this item
        oldItem.CurrentStage.OutfitData.Equiped = false;

        //reset it in the data
        outfitData[index] = null;
    }

    //used to restore the part mesh to zero
    public void ResetOutfitPart(int index, ItemOutfitData outfitData = null)
    {
        //update the gender meshes
        UpdateGender(index, outfitData);

        //switch on the type
        switch ((ItemOutfitData.OutfitTypes)index)
        {
            // Clearing sharedMesh hides the part while keeping the filter for reuse.
            case ItemOutfitData.OutfitTypes.Headgear:
                outfitMeshFilters[index].sharedMesh = null;
                break;

            case ItemOutfitData.OutfitTypes.Glasses:
                outfitMeshFilters[index].sharedMesh = null;
                break;

            // Both foot filters are cleared, matching the pair filled in WearOutfitPart.
            case ItemOutfitData.OutfitTypes.Shoes:
                outfitMeshFilters[index].sharedMesh = null;
                outfitMeshFilters[index + 1].sharedMesh = null;
                break;

            // Only the current gender's materials are cleared; the dress material exists only for
            // genders created with a skirt.
            case ItemOutfitData.OutfitTypes.Clothing:
                //determine if we are a dress
                if (genderData[Manager<DataManager>.Instance.PlayerData.Gender].DressMaterial != null)
                    genderData[Manager<DataManager>.Instance.PlayerData.Gender].DressMaterial.mainTexture = null;

                //determine to remove these
                genderData[Manager<DataManager>.Instance.PlayerData.Gender].ClothingMaterial.mainTexture = null;
                // Gender meshes were already switched by UpdateGender at the top.
                break;
        }
    }

    //used to reset the player outfit back to the base starter stuff
    public void Reset()
    {
        //wear the starting hair
        WearOutfitPart(outfitData[(int)ItemOutfitData.OutfitTypes.Headgear] == null ? StarterHair : outfitData[(int)ItemOutfitData.OutfitTypes.Headgear]);

        //check to see if we are wearing the opposite gender and unequipt it when doing so
        if (outfitData[(int)ItemOutfitData.OutfitTypes.Clothing] == null || (outfitData[(int)ItemOutfitData.OutfitTypes.Clothing].CurrentStage.OutfitData.Gender != PlayerData.Genders.Shared && outfitData[(int)ItemOutfitData.OutfitTypes.Clothing].CurrentStage.OutfitData.Gender != Manager<DataManager>.Instance.PlayerData.Gender))
            WearOutfitPart(BaseClothing);
        else
            WearOutfitPart(outfitData[(int)ItemOutfitData.OutfitTypes.Clothing] == null ? BaseClothing : outfitData[(int)ItemOutfitData.OutfitTypes.Clothing]);
    }
}
