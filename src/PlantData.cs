using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What a plant is: its ID, category, names, the item it yields or comes from, and its growth
/// stages in order (the last one is full grown).
/// </summary>
[Serializable]
public class PlantData
{
    public enum Categories
    {
        None,
        Crop,
        Flower,
        Tree,
        TreeStump,
        Weed
    }

    [SerializeField]
    private string id = string.Empty;
    [SerializeField]
    private Categories category = Categories.None;
    [SerializeField]
    private string displayName = string.Empty;
    [SerializeField]
    private string displayNamePlural = string.Empty;
    /// <summary>
    /// The linked item; when empty, Plant works it out from the ID and category.
    /// </summary>
    [SerializeField]
    private string itemID = string.Empty;
    [SerializeField]
    private List<PlantStageData> stages = new List<PlantStageData>();

    public PlantData()
    {
    }

    public string ID
    {
        get { return id; }
        set { id = value; }
    }

    public Categories Category
    {
        get { return category; }
        set { category = value; }
    }

    public string DisplayName
    {
        get { return displayName; }
        set { displayName = value; }
    }

    public string DisplayNamePlural
    {
        get { return displayNamePlural; }
        set { displayNamePlural = value; }
    }

    public string ItemID
    {
        get { return itemID; }
        set { itemID = value; }
    }

    public List<PlantStageData> Stages
    {
        get { return stages; }
    }

    /// <summary>
    /// The number of growth stages.
    /// </summary>
    public int GrowthCount
    {
        get { return stages.Count; }
    }
}
