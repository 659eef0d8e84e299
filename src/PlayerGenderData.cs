using UnityEngine;

/// <summary>
/// The body of one gender on the player model: its head, body and (for the female model) skirt,
/// their clothing materials, and the base clothing, starter hair and starter clothing of that
/// gender.
/// </summary>
public class PlayerGenderData
{
    //the gender and the model parts of this gender
    private PlayerData.Genders gender;
    private GameObject headObject;
    private GameObject bodyObject;
    private GameObject skirtObject;

    //the clothing materials of the body and the skirt
    private Material clothingMaterial;
    private Material dressMaterial;

    //the items this gender starts with
    private Item baseClothing;
    private Item starterHair;
    private Item starterClothing;

    /// <summary>
    /// The skirt is optional (null for a model without one); the materials are the parts' own
    /// copies, so textures set on them stay on this model.
    /// </summary>
    public PlayerGenderData(PlayerData.Genders _gender, GameObject _headObject, GameObject _bodyObject, GameObject _skirtObject)
    {
        gender = _gender;
        headObject = _headObject;
        bodyObject = _bodyObject;
        skirtObject = _skirtObject;

        clothingMaterial = GetMaterial(bodyObject);
        dressMaterial = GetMaterial(skirtObject);
    }

    //the properties of this gender
    public PlayerData.Genders Gender
    {
        get { return gender; }
    }
    public Material ClothingMaterial
    {
        get { return clothingMaterial; }
    }
    public Material DressMaterial
    {
        get { return dressMaterial; }
    }
    public Item BaseClothing
    {
        get { return baseClothing; }
    }
    public Item StarterHair
    {
        get { return starterHair; }
    }
    public Item StarterClothing
    {
        get { return starterClothing; }
    }

    /// <summary>
    /// Makes the base clothing, starter hair and starter clothing items of this gender; they are
    /// worn, not stored.
    /// </summary>
    public void Set(string baseClothingID, string starterHairID, string starterClothingID)
    {
        baseClothing = Manager<GameManager>.Instance.ItemSystem.CreateObject(baseClothingID, false, false);
        starterHair = Manager<GameManager>.Instance.ItemSystem.CreateObject(starterHairID, false, false);
        starterClothing = Manager<GameManager>.Instance.ItemSystem.CreateObject(starterClothingID, false, false);
    }

    /// <summary>
    /// Dresses the player in the starter hair and clothing wherever nothing else is worn (only
    /// the base clothing counts as nothing).
    /// </summary>
    public void Initialize()
    {
        PlayerOutfit outfit = Manager<DataManager>.Instance.PlayerData.Outfit;

        if (outfit.OutfitData[(int)ItemOutfitData.OutfitTypes.Headgear] == null)
            outfit.WearOutfitPart(starterHair);

        Item clothing = outfit.OutfitData[(int)ItemOutfitData.OutfitTypes.Clothing];
        if (clothing == null || clothing == baseClothing)
            outfit.WearOutfitPart(starterClothing);
    }

    //shows or hides the head of this gender
    public void UpdateHeadMesh(bool show)
    {
        headObject.SetActive(show);
    }

    /// <summary>
    /// Shows or hides the body of this gender; the skirt only shows with a dress.
    /// </summary>
    public void UpdateClothingMeshes(bool show, bool dress)
    {
        bodyObject.SetActive(show);

        if (skirtObject != null)
            skirtObject.SetActive(show && dress);
    }

    /// <summary>
    /// Puts the clothing's texture on the body, and on the skirt for a dress.
    /// </summary>
    public void UpdateClothingTexture(Item item)
    {
        item.UpdateTexture(clothingMaterial);

        if (dressMaterial != null && item.CurrentStage.OutfitData.ClothingData != null && item.CurrentStage.OutfitData.ClothingData.ClothingType == ItemClothingData.ClothingTypes.Dress)
            item.UpdateTexture(dressMaterial);
    }

    //the own material of a model part, null without a part or renderer
    private static Material GetMaterial(GameObject part)
    {
        Renderer renderer = part != null ? part.GetComponent<Renderer>() : null;
        return renderer != null ? renderer.material : null;
    }
}
