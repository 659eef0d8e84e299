using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Everything of the player that is not in the world: gender, currencies, stamina, the house and
/// the outfit (with its preview model for the interface).
/// </summary>
public class PlayerData
{
    /// <summary>
    /// Flags, so an outfit filter can hold both genders; Shared outfits fit either.
    /// </summary>
    [Flags]
    public enum Genders
    {
        None = 0,
        Male = 1,
        Female = 2,
        Shared = Male | Female
    }

    /// <summary>
    /// The player's balances, one Currency for each type.
    /// </summary>
    public class Currencies
    {
        private global::Currency gems = new global::Currency(global::Currency.Types.Gems);
        private global::Currency pearls = new global::Currency(global::Currency.Types.Pearls);
        private global::Currency speedUps = new global::Currency(global::Currency.Types.SpeedUps);

        public global::Currency Gems
        {
            get { return gems; }
        }
        public global::Currency Pearls
        {
            get { return pearls; }
        }
        public global::Currency SpeedUps
        {
            get { return speedUps; }
        }

        /// <summary>
        /// The balance of the type; null for a type the player holds no balance of.
        /// </summary>
        public global::Currency Get(global::Currency.Types type)
        {
            switch (type)
            {
                case global::Currency.Types.Gems: return gems;
                case global::Currency.Types.Pearls: return pearls;
                case global::Currency.Types.SpeedUps: return speedUps;
                default: return null;
            }
        }

        public void Add(global::Currency.Types type, int amount)
        {
            Get(type).Add(amount);
        }

        public bool CanHandleTransaction(global::Currency.Types type, int amount)
        {
            return Get(type).CanHandleTransaction(amount);
        }

        /// <summary>
        /// Spends the amount if the balance allows it (otherwise the shortfall is shown); by
        /// default the game is saved right after.
        /// </summary>
        public bool HandleTransaction(global::Currency.Types type, int amount, bool handleData = true)
        {
            return Get(type).HandleTransaction(amount, handleData);
        }

        /// <summary>
        /// A new game starts with the starting balances.
        /// </summary>
        public void NewGame()
        {
            gems.Set(Constants.START_GEMS);
            pearls.Set(Constants.START_PEARLS);
            speedUps.Set(Constants.START_SPEEDUPS);
        }

        public void SetData(Hashtable data)
        {
            gems.SetData(data.GetHashtable("Gems"));
            pearls.SetData(data.GetHashtable("Pearls"));
            speedUps.SetData(data.GetHashtable("SpeedUps"));
        }

        public void GetData(Hashtable data)
        {
            data.Set("Gems", gems.GetData());
            data.Set("Pearls", pearls.GetData());
            data.Set("SpeedUps", speedUps.GetData());
        }
    }

    //the player's data
    private Genders gender = Genders.Male;
    private Currencies currency = new Currencies();
    private PlayerStamina stamina = new PlayerStamina();
    private PlayerHouse house;
    private PlayerOutfit outfit;
    private PlayerOutfitPreview playerPreview;

    /// <summary>
    /// The preview is the model the outfit screens show.
    /// </summary>
    public PlayerData(PlayerOutfitPreview _playerPreview)
    {
        playerPreview = _playerPreview;
    }

    public Genders Gender
    {
        get { return gender; }
        set { gender = value; }
    }
    public Currencies Currency
    {
        get { return currency; }
    }
    public PlayerStamina Stamina
    {
        get { return stamina; }
    }
    public PlayerHouse House
    {
        get { return house; }
    }
    public PlayerOutfit Outfit
    {
        get { return outfit; }
    }
    public PlayerOutfitPreview PlayerPreview
    {
        get { return playerPreview; }
    }

    /// <summary>
    /// Once the worlds and the player exist: finds the rooms of the house and dresses the player
    /// model in the base clothing.
    /// </summary>
    public void Initialize()
    {
        house = new PlayerHouse();
        outfit = new PlayerOutfit(Manager<GameManager>.Instance.Player.CachedTransform, true);
    }

    /// <summary>
    /// The worn outfit part of the type; with preview, the part shown on the preview model
    /// instead.
    /// </summary>
    public Item GetEquipedOutfitByType(ItemOutfitData.OutfitTypes type, bool preview = false)
    {
        return preview ? playerPreview.PreviewOutfitData[(int)type] : outfit.OutfitData[(int)type];
    }

    public void NewGame()
    {
        currency.NewGame();
        house.NewGame();
    }

    #region Data
    /// <summary>
    /// The gender is read first, as the outfit parts loaded later are worn on it.
    /// </summary>
    public void SetData(Hashtable data)
    {
        gender = HandleData.StringToEnum(Genders.Male, data.Get("Gender"));
        currency.SetData(data.GetHashtable("Currency"));
        stamina.SetData(data.GetHashtable("Stamina"));
        house.SetList(data.GetArrayList("House"));
    }

    public Hashtable GetData()
    {
        Hashtable data = new Hashtable();
        Hashtable currencyData = new Hashtable();

        currency.GetData(currencyData);

        data.Set("Gender", gender.ToString());
        data.Set("Currency", currencyData);
        data.Set("Stamina", stamina.GetData());
        data.Set("House", house.GetList());
        return data;
    }
    #endregion
}
