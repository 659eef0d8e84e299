/*
 * Holds one daily challenge: serialized settings plus runtime active and completed flags, with its
 * objective loaded lazily from Resources by state folder and id. Activate and Deactivate toggle
 * the challenge and its objective, and HandleComplete awards points once per completion. SetData
 * restores the flags from saved data and registers still-valid active challenges with the
 * DailyChallengeManager; GetData writes them back and skips idle challenges.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class DailyChallenge : SavableHashtable
{
    /// <summary>
    /// Also names the Resources folder that the objective is loaded from.
    /// </summary>
    public enum States
    {
        Static,
        Dynamic
    }

    [SerializeField, ReadOnly(false, "id")]
    private string id = null;
    [SerializeField]
    private bool isEnabled = false;
    [SerializeField]
    private int pointsReward = 20;
    [SerializeField, ReadOnly(false, "description")]
    private string description = null;
    [SerializeField]
    private States state = States.Static;
    /// <summary>
    /// Deactivate clears completion only for repeatable challenges, so a completed non-repeatable
    /// challenge never becomes available again.
    /// </summary>
    [SerializeField]
    private bool isRepeatable = true;

    private DailyChallengeObjective dailyChallengeObjective = null;
    private bool isActive = false;
    private bool isCompleted = false;
    private bool subscriptionRequired = false;

    public DailyChallenge() { }

    public DailyChallenge(States state)
    {
        this.state = state;
    }

    public string Id
    {
        get
        {
            return id;
        }
    }

    public int PointsReward
    {
        get
        {
            return pointsReward;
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

    public string DescriptionFormatted
    {
        get
        {
            // The raw description has its placeholders filled from the objective.
            return description.ProcessDailyChallengeObjective(DailyChallengeObjective);
        }
    }

    public string LocalizedDescription
    {
        get
        {
            return Manager<LocalizationManager>.Instance.FindLocalizedObject("Managers/DailyChallengeManager", id, "DESCRIPTION", description).ProcessDailyChallengeObjective(DailyChallengeObjective);
        }
    }

    public DailyChallengeObjective DailyChallengeObjective
    {
        get
        {
            // Loads only in play mode. State Dynamic with id X loads from
            // "Data/DailyChallenges/Objectives/Dynamic/X", and the asset is instantiated so that
            // progress is kept on a copy rather than the loaded asset.
            if (dailyChallengeObjective.IsNullOrEmpty() && dailyChallengeObjective.IsNullOrEmpty() && Application.isPlaying)
            {
                dailyChallengeObjective = Object.Instantiate(Resources.Load<DailyChallengeObjective>(string.Format("Data/DailyChallenges/Objectives/{0}/{1}", state, id)));
            }

            return dailyChallengeObjective;
        }
    }

    public bool IsActive
    {
        get
        {
            return isActive;
        }
    }

    public bool IsCompleted
    {
        get
        {
            return isCompleted;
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

    public bool IsAvailable
    {
        get
        {
            // Reading this in play mode may load the objective as a side effect.
            return isEnabled && !isActive && !isCompleted && DailyChallengeObjective.IsAvailable;
        }
    }

    public bool IsUnlocked
    {
        get
        {
            // Challenges without the subscription flag are always unlocked; flagged ones need an
            // active subscription.
            return !subscriptionRequired || Manager<SubscriptionManager>.Instance.IsSubscribed;
        }
    }

    public void Activate(bool fromData = false)
    {
        isActive = true;
        DailyChallengeObjective.Activate(fromData);
    }

    public void Deactivate()
    {
        // Clearing completion here is what makes a repeatable challenge available again after it
        // ends.
        if (isCompleted && isRepeatable)
        {
            isCompleted = false;
        }

        DailyChallengeObjective.Deactivate();
        isActive = false;
    }

    public void HandleComplete()
    {
        // The guard stops a second completion from awarding points twice.
        if (!isCompleted)
        {
            isCompleted = true;
            Manager<DailyChallengeManager>.Instance.AddPoints(pointsReward);
        }
    }

    protected override void SetData()
    {
        // A missing key reads as false.
        isActive = HandleData.StringToBool(false, saveData.Get("IsActive"));
        isCompleted = HandleData.StringToBool(false, saveData.Get("IsCompleted"));

        if (isActive)
        {
            Hashtable objective = saveData.GetHashtable("Objective");

            // An active challenge is restored only if it was completed or its saved objective
            // still validates; otherwise it is dropped to inactive and can be offered again.
            if (isCompleted || DailyChallengeObjective.IsValid(objective))
            {
                DailyChallengeObjective.SetData(objective);
                Manager<DailyChallengeManager>.Instance.ActiveDailyChallenges.Add(this);
            }
            else
            {
                isActive = false;
            }
        }
    }

    public override Hashtable GetData()
    {
        // Idle challenges save nothing and return null; the objective is written only while the
        // challenge is active.
        if (isActive || isCompleted)
        {
            saveData.Set("ID", id);
            saveData.SetIf("IsActive", isActive, isActive);
            saveData.SetIf("IsCompleted", isCompleted, isCompleted);
            saveData.SetIf("Objective", DailyChallengeObjective.GetData(), isActive);
            return base.GetData();
        }

        return null;
    }
}
