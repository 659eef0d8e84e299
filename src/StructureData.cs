using System;
using System.Collections.Generic;

//the data that handles the structures
[Serializable]
public class StructureData : StructureBaseData
{
    //variables used to manage what kind of structure we are
    [UnityEngine.SerializeField]
    private string id = "STRUCTURE_ID";
    [UnityEngine.SerializeField]
    private Types type = Types.Object;
    [UnityEngine.SerializeField]
    private States state = States.Static;
    [UnityEngine.SerializeField]
    private string displayName = string.Empty;
    [UnityEngine.SerializeField]
    private bool showNameBanner = false;
    [UnityEngine.SerializeField]
    private World3D.Worlds targetWorld;
    [UnityEngine.SerializeField]
    private List<string> requiredUnlockIDs = new List<string>();
    /// <summary>
    /// Fixed at three values; the meaning of each slot is defined by whatever reads it.
    /// </summary>
    [UnityEngine.SerializeField]
    private int[] noteSignData = new int[3];
    [UnityEngine.SerializeField]
    private int[] mailboxData = new int[3];
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject puzzlePrefab;
    /// <summary>
    /// Scene instance built from puzzlePrefab; it is not serialized and is created on first access.
    /// </summary>
    [NonSerialized]
    private UnityEngine.Transform puzzleObject;

    //variables used to manage stages
    [UnityEngine.SerializeField]
    private int stageCount = 1;
    [UnityEngine.SerializeField]
    private List<StructureStageData> stages = new List<StructureStageData>();
    [UnityEngine.SerializeField]
    private int selectedStageIndex = 0;
    
    //properties used to return the supporting data
    public string ID
    {
        get
        {
            return id;
        }
        set
        {
            id = value;
        }
    }
    public Types Type
    {
        get
        {
            return type;
        }
        set
        {
            type = value;
        }
    }
    public States State
    {
        get
        {
            return state;
        }
        set
        {
            state = value;
        }
    }
    public World3D.Worlds TargetWorld
    {
        get
        {
            return targetWorld;
        }
        set
        {
            targetWorld = value;
        }
    }
    public string DisplayName
    {
        get
        {
            return displayName;
        }
        set
        {
            displayName = value;
        }
    }
    public bool ShowNameBanner
    {
        get
        {
            return showNameBanner;
        }
        set
        {
            showNameBanner = value;
        }
    }

    //properties used to return the required id arrays
    public List<string> RequiredUnlockIDs
    {
        get
        {
            return requiredUnlockIDs;
        }
    }
    public int RequiredUnlockCount
    {
        get
        {
            return requiredUnlockIDs.Count;
        }
        set
        {
            // Resizes the list to the given count, filling new slots with empty strings.
            requiredUnlockIDs.Update(string.Empty, value);
        }
    }

    //other misc properties
    public int[] NoteSignData
    {
        get
        {
            return noteSignData;
        }
    }
    public int[] MailboxData
    {
        get
        {
            return mailboxData;
        }
    }
    public UnityEngine.GameObject PuzzlePrefab
    {
        get
        {
            return puzzlePrefab;
        }
        set
        {
            puzzlePrefab = value;
        }
    }
    /// <summary>
    /// Instantiates the prefab on first read and returns the same instance after that; null if no
    /// prefab is set.
    /// </summary>
    public UnityEngine.Transform PuzzleObject
    {
        get
        {
            //check to make sure we are not null and child is
            if (puzzlePrefab != null && puzzleObject == null)
                puzzleObject = UnityEngine.MonoBehaviour.Instantiate(puzzlePrefab).transform;

            //return the object
            return puzzleObject;
        }
    }

    //properties used to get the stage count
    public int StageCount
    {
        get
        {
            return stageCount;
        }
        // Values below 1 are stored as 1, so a structure always has at least one stage; setting
        // the same value skips resizing.
        set
        {
            //make sure this is not a duplicate
            if (stageCount != value)
            {
                //set the stage count
                stageCount = value < 1 ? 1 : value;

                //update the stages
                stages.Update(stageCount);
            }
        }
    }

    //the property used to return the stages
    public List<StructureStageData> Stages
    {
        get
        {
            return stages;
        }
    }

    //the property used to get the selected stage index
    public int SelectedStageIndex
    {
        get
        {
            return selectedStageIndex;
        }
        set
        {
            selectedStageIndex = value;
        }
    }

    //the property used to return the curent stage
    public StructureStageData SelectedStage
    {
        get
        {
            // Throws if selectedStageIndex is outside the stages list; nothing here keeps the two
            // in sync.
            return stages[selectedStageIndex];
        }
    }

    //the function used to initialize this structure
    public override void Initialize()
    {
        //check to see if we are empty
        if (stages.IsEmpty()) { stages.Add(new StructureStageData()); }
    }

    //types used to manage what kind of structure this is
    public enum Types
    {
        Object,
        Building,
        Blockage,
        Bridge,
        VipBarrier,
        Silo,
        Boat,
        SpecialPlot
    }

    //types used to manage what kind of state this structure is in
    public enum States
    {
        Static,
        Upgradable,
        Unlockable
    }
}
