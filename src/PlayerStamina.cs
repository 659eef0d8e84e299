using UnityEngine;
using System;
using System.Collections;

//the data that handles the players stamina
public class PlayerStamina : SavableHashtable
{
    //variables used to control player stamina
    protected GameEvent gameEvent;
    /// <summary>
    /// -1 marks stamina as never set; UpdateStamina fills it when it finds a negative value, so a
    /// new or unreadable save starts full.
    /// </summary>
    private int stamina = -1;
    private int totalStamina;
    /// <summary>
    /// Used only by an ad refill, in place of a full refill.
    /// </summary>
    private int refillStamina = 5;
    private bool hasBeenEmpty;

    //the property used to return the stamina
    public int Stamina
    {
        get
        {
            return stamina;
        }
        set
        {
            stamina = value;
        }
    }

    //the property used to return the game event
    public GameEvent GameEvent
    {
        get
        {
            return gameEvent;
        }
        set
        {
            gameEvent = value;
        }
    }

    //the property used to get or set if this stamina has been empty
    public bool HasBeenEmpty
    {
        get
        {
            return hasBeenEmpty;
        }
        set
        {
            hasBeenEmpty = value;
        }
    }

    //the property used to determine if the player is full
    public bool IsFull
    {
        get
        {
            // Uses >=, so stamina above the total still counts as full and AddStamina does
            // nothing.
            return stamina >= totalStamina;
        }
    }

    //the property used to format the stamina amounts
    public string Ratio
    {
        get
        {
            return string.Format("{0}/{1}", stamina, totalStamina);
        }
    }

    //used to fill the stamina back up
    public void Fill(bool isAd = false)
    {
        // A normal fill sets stamina exactly to the total from gear.
        stamina = isAd ? refillStamina.Max(totalStamina) : totalStamina;
    }
    
    //properties used to handle stamina refilling
    public int RefillCount
    {
        // Smallest Count among equipped regenerating items, or -1 when none regenerate.
        get
        {
            //create the count variable
            int count = -1;

            //cycle through all of the equipped items
            foreach (Item item in Manager<GameManager>.Instance.ItemSystem.Equipment.Objects)
            {
                //skip items that dont refill stamina
                if (!item.CurrentStage.EquipmentData.StaminaRegeneration) { continue; }

                //if we are negative or greater set the value
                if (count.IsNegative() || item.CurrentStage.RegenerationData.Count < count)
                    count = item.CurrentStage.RegenerationData.Count;
            }

            //return the count
            return count;
        }
    }
    /// <summary>
    /// Shortest Interval among regenerating items, or -1 when none regenerate; UpdateStamina
    /// schedules nothing unless this is positive.
    /// </summary>
    public int RefillTime
    {
        get
        {
            //create the count variable
            int time = -1;

            //cycle through all of the equipped items
            foreach (Item item in Manager<GameManager>.Instance.ItemSystem.Equipment.Objects)
            {
                //skip items that dont refill stamina
                if (!item.CurrentStage.EquipmentData.StaminaRegeneration) { continue; }

                //if we are negative or greater set the value
                if (time.IsNegative() || item.CurrentStage.RegenerationData.Interval < time)
                    time = item.CurrentStage.RegenerationData.Interval;
            }

            //return the time
            return time;
        }
    }
    /// <summary>
    /// Cheapest refill cost among equipped items that have stamina, or -1 when none have any.
    /// </summary>
    public int RefillCost
    {
        get
        {
            //create the cost variable
            int cost = -1;

            //cycle through all of the equipped items
            foreach (Item item in Manager<GameManager>.Instance.ItemSystem.Equipment.Objects)
            {
                //skip items that dont have stamina
                if (!item.CurrentStage.EquipmentData.HasStamina) { continue; }

                //if we are negative or greater set the value
                if (cost.IsNegative() || item.CurrentStage.StaminaData.RefillCostFormatted < cost)
                    cost = item.CurrentStage.StaminaData.RefillCostFormatted;
            }

            //return the cost
            return cost;
        }
    }

    //used to update the total stamina of this player based on the equiped gear
    public void UpdateTotalStamina()
    {
        //reset the variable
        totalStamina = 0;

        //cycle through all of the equipped items
        Manager<GameManager>.Instance.ItemSystem.Equipment.Objects.HandleAction(i => i.CurrentStage.EquipmentData.HasStamina, i =>
        {
            //add this items to the total stamina
            totalStamina += i.CurrentStage.StaminaData.Count;
        });

        //default the total stamina when no gear gives any
        if (totalStamina.IsNeutral()) { totalStamina = 20; }
    }

    //used to add a set amount of stamina 
    public void AddStamina(int staminaAmount)
    {
        //check to see if we arent full
        if (!IsFull)
        {
            //add the stamina amount
            stamina = (stamina + (RefillCount * staminaAmount)).Max(totalStamina);

            //update the stamina menu
            Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.UpdateStamina(Manager<GameManager>.Instance.Player.EquipedItem);
        }
    }

    //used to update the stamina of this player 
    public void UpdateStamina()
    {
        //determine our total stamina amount
        UpdateTotalStamina();

        //check to see if we have any stamina
        if (totalStamina.IsPositive())
        {
            //check to see if we are negative
            if (stamina.IsNegative()) { Fill(); }

            //check to see if the game event is null or empty
            if (gameEvent.IsNullOrEmpty())
            {
                //get the refill time
                int staminaTime = RefillTime;

                //check time to see if its positive
                if (staminaTime.IsPositive())
                {
                    //add the stamina event
                    Manager<EventManager>.Instance.AddEvent(TimeData.DateAndTime, staminaTime, TimeEvent.TimeEventTypes.RegenerateStamina, "REGENERATE_2_0");
                }
            }
        }
    }

    //function used to verify the amount of stamina given
    public int StaminaGiven(int costPerUse)
    {
        //check to see if stamina is unlimited for this player
        bool hasMobileSub = Application.isPlaying && (!BuildProfile.Instance.StaminaEnabled || Manager<SubscriptionManager>.Instance.IsSubscribed);

        //return the amount of stamina that can be given
        return hasMobileSub || stamina >= costPerUse ? costPerUse : stamina;
    }
    
    /// <summary>
    /// A missing or unparsable value falls back to -1, which makes the next UpdateStamina refill to
    /// full.
    /// </summary>
    protected override void SetData()
    {
        //get the stamina
        stamina = HandleData.StringToInt(-1, saveData.Get("Stamina"));
    }

    /// <summary>
    /// Only the current stamina is saved; the total is rebuilt from gear on each UpdateStamina.
    /// </summary>
    public override Hashtable GetData()
    {
        //set the stamina
        saveData.Set("Stamina", stamina);
        
        //return the data
        return base.GetData();
    }
}
