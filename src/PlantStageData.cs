using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One growth stage of a plant: how it looks, what the player can do with it, how long it takes to
/// grow on (and what skipping that costs) and what it yields; trees and flowers carry extra data.
/// </summary>
[Serializable]
public class PlantStageData
{
    public enum GrowthStates
    {
        Seed,
        Young,
        Adult
    }

    /// <summary>
    /// The stage objects of a tree: a child of the plant prefab shown while the stage lasts, the
    /// same without its shadow (for previews), and a prefab of the stage.
    /// </summary>
    [Serializable]
    public class TreeStageData
    {
        [SerializeField]
        private Transform treeChild;
        [SerializeField]
        private Transform treeChildWithoutShadow;
        [SerializeField]
        private GameObject treeObject;

        public Transform TreeChild
        {
            get { return treeChild; }
        }

        public Transform TreeChildWithoutShadow
        {
            get { return treeChildWithoutShadow; }
        }

        public GameObject TreeObject
        {
            get { return treeObject; }
        }
    }

    /// <summary>
    /// The insects a flower attracts, at most maxAttractedInsects at a time.
    /// </summary>
    [Serializable]
    public class FlowerStageData
    {
        [SerializeField]
        private List<string> attractedInsects = new List<string>();
        [SerializeField]
        private int maxAttractedInsects = 1;

        private int currentAttractedInsects;

        public List<string> AttractedInsects
        {
            get { return attractedInsects; }
        }

        public int CurrentAttractedInsects
        {
            get { return currentAttractedInsects; }
            set { currentAttractedInsects = value; }
        }

        public bool CanAttractInsects
        {
            get { return currentAttractedInsects < maxAttractedInsects; }
        }

        /// <summary>
        /// One of the attracted insects, in the upper-case form the insect prefabs are keyed by.
        /// </summary>
        public string RandomInsect
        {
            get { return attractedInsects.RandomEntry().ToUpper(); }
        }
    }

    [SerializeField]
    private PlantData.Categories category = PlantData.Categories.None;
    [SerializeField]
    private GrowthStates growthState = GrowthStates.Seed;
    [SerializeField]
    private Entity.Properties entityProperty = Entity.Properties.None;
    [SerializeField]
    private Mesh growthMesh;
    [SerializeField]
    private TransformData transformData = new TransformData();
    [SerializeField]
    private float floaterOffset = 1f;
    [SerializeField]
    private int secondsToEvolve = 60;
    [SerializeField]
    private int speedUpsRequired = 1;
    [SerializeField]
    private int pearlsRequired = 1;
    /// <summary>
    /// The item harvesting this stage gives, and how many.
    /// </summary>
    [SerializeField]
    private string resourceID = string.Empty;
    [SerializeField]
    private int harvestAmount = 1;
    /// <summary>
    /// The XP for harvesting (or clearing) the plant in this stage.
    /// </summary>
    [SerializeField]
    private int harvestXP;
    [SerializeField]
    private TreeStageData treeData = new TreeStageData();
    [SerializeField]
    private FlowerStageData flowerData = new FlowerStageData();

    public PlantStageData()
    {
    }

    public PlantData.Categories Category
    {
        get { return category; }
        set { category = value; }
    }

    public GrowthStates GrowthState
    {
        get { return growthState; }
        set { growthState = value; }
    }

    /// <summary>
    /// What the player can do with the plant in this stage (water it, harvest it, shake it...).
    /// </summary>
    public Entity.Properties EntityProperty
    {
        get { return entityProperty; }
        set { entityProperty = value; }
    }

    public Mesh GrowthMesh
    {
        get { return growthMesh; }
        set { growthMesh = value; }
    }

    public TransformData TransformData
    {
        get { return transformData; }
    }

    public float FloaterOffset
    {
        get { return floaterOffset; }
        set { floaterOffset = value; }
    }

    public int SecondsToEvolve
    {
        get { return secondsToEvolve; }
        set { secondsToEvolve = value; }
    }

    public int SpeedUpsRequired
    {
        get { return speedUpsRequired; }
        set { speedUpsRequired = value; }
    }

    public int PearlsRequired
    {
        get { return pearlsRequired; }
        set { pearlsRequired = value; }
    }

    public string ResourceID
    {
        get { return resourceID; }
        set { resourceID = value; }
    }

    public int HarvestAmount
    {
        get { return harvestAmount; }
        set { harvestAmount = value; }
    }

    public int HarvestXP
    {
        get { return harvestXP; }
        set { harvestXP = value; }
    }

    public TreeStageData TreeData
    {
        get { return treeData; }
    }

    public FlowerStageData FlowerData
    {
        get { return flowerData; }
    }

    /// <summary>
    /// A stage starts without insects on it.
    /// </summary>
    public void Initialize()
    {
        flowerData.CurrentAttractedInsects = 0;
    }
}
