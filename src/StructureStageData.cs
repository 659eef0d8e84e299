using System;
using UnityEngine;
using System.Collections.Generic;

//the data that handles an individual stage
[Serializable]
public class StructureStageData : StructureBaseData
{
    //object variables
    [UnityEngine.SerializeField]
    private bool removeObjects = false;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject structureObject;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject structureInProgressObject;

    //preview variables
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject structurePreviewObject;

    //upgrade variables
    [UnityEngine.SerializeField]
    private Currency.Types upgradeCurrencyType;
    /// <summary>
    /// Stored in the configured currency; UpgradeCost and UpgradeCurrencyType adjust it when pearls
    /// are inactive.
    /// </summary>
    [UnityEngine.SerializeField]
    private int upgradeCost = 1000;
    [UnityEngine.SerializeField]
    private bool subscriptionRequired = false;
    [UnityEngine.SerializeField]
    private int minutesToUpgrade = 1;
    [UnityEngine.SerializeField]
    private int speedUpsRequired;
    [UnityEngine.SerializeField]
    private int pearlsRequired = 0;

    //other misc variables
    private UnityEngine.Transform structureChild;
    private UnityEngine.Transform structureInProgressChild;
    private UnityEngine.Transform structureCollisionChild;
    private OriginalTransform structurePreviewTransform;
    private UnityEngine.Transform structurePreview;

    //removeable objects
    [UnityEngine.SerializeField]
    private List<ObjectData> removableObjectData = new List<ObjectData>();

    //resource variables
    [UnityEngine.SerializeField]
    private int resourceLimit = 20;
    [UnityEngine.SerializeField]
    private TransformData resourceTransformData = new TransformData();

    //effect variables
    [UnityEngine.SerializeField]
    private string upgradeParticleID = "DUSTPUFFLARGEBUILDING";

    //description variables used to show a brief story of the structure
    [UnityEngine.SerializeField]
    private string shortDescription = string.Empty;
    [UnityEngine.SerializeField]
    private string description = string.Empty;
    [UnityEngine.SerializeField]
    private float floaterOffset = 1;
    [UnityEngine.SerializeField]
    private TransformData transformData = new TransformData();

    //default constructor
    public StructureStageData()
    {
    }

    //properties used to return the remove objects
    public bool RemoveObjects
    {
        get
        {
            return removeObjects;
        }
        set
        {
            removeObjects = value;
        }
    }
    public List<ObjectData> RemovableObjectData
    {
        get
        {
            return removableObjectData;
        }
    }
    public int RemoveObjectCount
    {
        get
        {
            return removableObjectData.Count;
        }
        set
        {
            removableObjectData.Update(value);
        }
    }

    //properties used to return the object data
    public UnityEngine.GameObject StructureObject
    {
        get
        {
            return structureObject;
        }
        set
        {
            structureObject = value;
        }
    }
    public UnityEngine.GameObject StructureInProgressObject
    {
        get
        {
            return structureInProgressObject;
        }
        set
        {
            structureInProgressObject = value;
        }
    }

    //propties for the preview object
    public UnityEngine.GameObject StructurePreviewObject
    {
        get
        {
            return structurePreviewObject;
        }
        set
        {
            structurePreviewObject = value;
        }
    }

    //properties used to return the object resource stat
    public int ResourceLimit
    {
        get
        {
            return resourceLimit;
        }
        set
        {
            resourceLimit = value;
        }
    }
    public TransformData ResourceTransformData
    {
        get
        {
            return resourceTransformData;
        }
        set
        {
            resourceTransformData = value;
        }
    }
    
    //the properties used to return the effect data
    public string UpgradeParticleID
    {
        get
        {
            return upgradeParticleID;
        }
        set
        {
            upgradeParticleID = value;
        }
    }

    //properties used to return the text
    public string ShortDescription
    {
        get
        {
            return shortDescription;
        }
        set
        {
            shortDescription = value;
        }
    }
    public string Description
    {
        get
        {
            return description;
        }
        set
        {
            description = value;
        }
    }

    //propties used to determine the cost for this object
    public Currency.Types UpgradeCurrencyType
    {
        get
        {
            // When pearls are inactive, a stage configured in pearls reports Gems instead.
            return !BuildProfile.Instance.PearlsActive && upgradeCurrencyType == Currency.Types.Pearls ? Currency.Types.Gems : upgradeCurrencyType;
        }
        set
        {
            upgradeCurrencyType = value;
        }
    }
    public int UpgradeCost
    {
        get
        {
            // Converts a pearl price to gems at 250 each when pearls are inactive: a cost of 4
            // becomes 1000.
            return !BuildProfile.Instance.PearlsActive && upgradeCurrencyType == Currency.Types.Pearls ? upgradeCost * 250 : upgradeCost;
        }
        set
        {
            upgradeCost = value;
        }
    }
    public bool SubscriptionRequired
    {
        get
        {
            return subscriptionRequired;
        }
        set
        {
            subscriptionRequired = value;
        }
    }
    public int MinutesToUpgrade
    {
        get
        {
            return minutesToUpgrade;
        }
        set
        {
            minutesToUpgrade = value;
        }
    }
    public int SecondsToUpgrade
    {
        get
        {
            // Derived from minutes, for example 5 minutes gives 300 seconds.
            return minutesToUpgrade * 60;
        }
    }
    public int SpeedUpsRequired
    {
        get
        {
            return speedUpsRequired;
        }
        set
        {
            speedUpsRequired = value;
        }
    }
    public int PearlsRequired
    {
        get
        {
            return pearlsRequired;
        }
        set
        {
            pearlsRequired = value;
        }
    }

    //properties used to set vfx offset 
    public float FloaterOffset
    {
        get
        {
            return floaterOffset;
        }
        set
        {
            floaterOffset = value;
        }
    }

    //properties used to determine the transformation for this object
    public TransformData TransformData
    {
        get
        {
            return transformData;
        }
        set
        {
            transformData = value;
        }
    }

    //propties used to return the child object and children collisions
    public UnityEngine.Transform StructureChild
    {
        get
        {
            //check to make sure we are not null and child is
            if (structureObject != null && structureChild == null)
                structureChild = MonoBehaviour.Instantiate(GameResources.GetGameObject(structureObject)).transform;

            //return the object
            return structureChild;
        }
    }
    public UnityEngine.Transform StructureInProgressChild
    {
        get
        {
            //check to make sure we are not null and child is
            if (structureInProgressObject != null && structureInProgressChild == null)
                structureInProgressChild = MonoBehaviour.Instantiate(GameResources.GetGameObject(structureInProgressObject)).transform;

            //return the object
            return structureInProgressChild;
        }
    }
    /// <summary>
    /// A second instance of the same prefab as StructureChild, so collision and visuals can be
    /// handled separately.
    /// </summary>
    public UnityEngine.Transform StructureCollisionChild
    {
        get
        {
            //check to make sure we are not null and child is
            if (structureObject != null  && structureCollisionChild == null)
                structureCollisionChild = MonoBehaviour.Instantiate(GameResources.GetGameObject(structureObject)).transform;

            //return the object
            return structureCollisionChild;
        }
    }

    //propties used to return the structure preview object
    public OriginalTransform StructurePreviewTransform
    {
        get
        {
            // Stays null until StructurePreview has been read once.
            return structurePreviewTransform;
        }
    }
    public UnityEngine.Transform StructurePreview
    {
        get
        {
            //check to make sure we are not null and child is
            if (structurePreviewObject != null && structurePreview == null)
            {
                //create the child object and save it original transform
                structurePreview = MonoBehaviour.Instantiate(GameResources.GetGameObject(structurePreviewObject)).transform;
                // Records the world position and rotation of the preview right after it is
                // created, so it can be put back later.
                structurePreviewTransform = new OriginalTransform(structurePreview, false);
            }
            
            //return the object
            return structurePreview;
        }
    }
}

/// <summary>
/// Snapshot of a transform that can be put back in world or local space.
/// </summary>
public class OriginalTransform
{
    //variables used to store an original transform 
    private UnityEngine.Vector3 position = UnityEngine.Vector3.zero;
    private UnityEngine.Vector3 eulerAngles = UnityEngine.Vector3.zero;
    private UnityEngine.Vector3 scale = UnityEngine.Vector3.one;

    /// <summary>
    /// Scale is always taken as localScale, whatever the local flag says.
    /// </summary>
    public OriginalTransform(UnityEngine.Transform transform, bool local)
    {
        position = local ? transform.localPosition : transform.position;
        eulerAngles = local ? transform.localEulerAngles : transform.eulerAngles;
        scale = transform.localScale;
    }

    /// <summary>
    /// Applies the stored values as world values, so the snapshot should have been taken with local
    /// set to false.
    /// </summary>
    public void Restore(UnityEngine.Transform transform)
    {
        transform.position = position;
        transform.eulerAngles = eulerAngles;
        transform.localScale = scale;
    }
    /// <summary>
    /// Pair with a snapshot taken with local set to true.
    /// </summary>
    public void RestoreLocal(UnityEngine.Transform transform)
    {
        transform.localPosition = position;
        transform.localEulerAngles = eulerAngles;
        transform.localScale = scale;
    }
}
