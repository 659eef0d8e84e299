using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//used to handle the room data in the players house
public class PlayerHouse : SavableArrayList
{
    //variables used to handle changing floors and walls
    private List<RoomData> roomData = new List<RoomData>();
    /// <summary>
    /// Indexed by room order in NewGame, so this list needs at least one entry per room under
    /// "rooms" or the lookup throws.
    /// </summary>
    private List<string> startFloors = new List<string>()
    {
        "FLOOR_OLDWOOD",
        "FLOOR_OLDSTONE",
        "FLOOR_VIP"
    };
    /// <summary>
    /// Indexed the same way as startFloors, so it needs at least one entry per room too.
    /// </summary>
    private List<string> startWalls = new List<string>()
    {
        "WALLPAPER_GREENGUNK",
        "WALLPAPER_MEDIEVAL2_DUNGEON_GRANITE",
        "WALLPAPER_VIP"
    };
    /// <summary>
    /// Stops CreateBed from placing a second bed; NewGame calls CreateBed, and so does any other
    /// caller.
    /// </summary>
    private bool bedCreated;

    //the default constructor
    public PlayerHouse()
    {
        //find all of the room objects in hierarchy
        foreach (Transform room in GameObject.Find("AllInteriors/Playerhouse_Terrain/offset/rooms").transform)
            roomData.Add(new RoomData(room.FindChild("floor"), room.FindChild("walls")));
    }

    //the property used to return the room data
    public List<RoomData> RoomData
    {
        get
        {
            return roomData;
        }
    }

    //the property used to return if a bed has been created
    public bool BedCreated
    {
        get
        {
            return bedCreated;
        }
        set
        {
            bedCreated = value;
        }
    }

    //the function used to create the starting floors, walls and bed
    public void NewGame()
    {
        //cycle through all of the room data
        foreach (RoomData data in roomData)
        {
            //delpoy a floor
            data.FloorDeployer = Manager<GameManager>.Instance.ItemSystem.CreateObject(startFloors[roomData.IndexOf(data)], false, false);

            //deploy a wall
            data.WallDeployer = Manager<GameManager>.Instance.ItemSystem.CreateObject(startWalls[roomData.IndexOf(data)], false, false);
        }

        //create the bed components
        CreateBed();
    }

    //the function used to create the bed in the player house
    public void CreateBed()
    {
        // Both bed parts are placed only the first time; once the flag is set, later calls do
        // nothing.
        if (!bedCreated)
        {
            //create the fotter and headers
            Item headboard = Manager<GameManager>.Instance.ItemSystem.CreateItem("BED_BLUE_HEADBOARD", 38, 42, 1, false, false).GetComponent<Item>();
            // Same column as the headboard but one row lower (41 against 42), so the two parts
            // line up into one bed.
            Item footboard = Manager<GameManager>.Instance.ItemSystem.CreateItem("BED_BLUE_FOOTBOARD", 38, 41, 1, false, false).GetComponent<Item>();

            //rotate the footboard and headboard
            Manager<GameManager>.Instance.ItemSystem.RotateItem(headboard);
            // Both parts get the same rotation so they stay facing each other.
            Manager<GameManager>.Instance.ItemSystem.RotateItem(footboard);

            //set the bed created bool
            bedCreated = true;
        }
    }

    //used to deploy cobweb spawners in the rooms when player has been gone for more than a day
    public void HandleInactivity()
    {
        //check time has been a day
        if (!TimeData.IsToday(HandleData.LastLoadDate))
        {
            //determine how many days have elapsed
            int totalToCreate = TimeData.GetDaysElapsed(HandleData.LastLoadDate, TimeData.DateAndTime) * 2;

            //check to see if this exceeds the sp[awners created
            totalToCreate = totalToCreate.Max(5);

            //find all of the current cobwebs
            List<Entity> cobwebs = Manager<GameManager>.Instance.EntitySystem.Objects.FindAll(o => o.Category == Entity.Categories.Cobweb);

            //cycle through all of the rooms
            foreach (RoomData room in roomData)
            {
                //find all cobwebs in this room
                List<Entity> roomWebs = cobwebs.FindAll(c => room.IsWithinBounds(c.CenterPosition));

                //determine how many to create
                int createCount = 5 - roomWebs.Count;

                //limit the count to the total left to create
                createCount = createCount.Max(totalToCreate);

                //check to see if we are positvie
                if (createCount.IsPositive())
                {
                    //create the objects
                    Manager<GameManager>.Instance.EntitySystem.CreateObjects(createCount, "SpawnCobweb", 1, createCount, room.Bounds, new string[] { "COBWEB" });

                    //set the total to create
                    totalToCreate -= createCount;

                    //check to see if we are done
                    if (totalToCreate.IsNeutral()) { break; }
                }
            }
        }
    }

    //used to find a room data by a specific position
    public RoomData GetRoomData(Vector3 position)
    {
        // Returns null when no room contains the position; if room bounds overlap, the first room
        // in hierarchy order wins.
        return roomData.Find(r => r.IsWithinBounds(position));
    }

    /// <summary>
    /// Saved entries are matched to rooms by index, so the hierarchy order of the rooms must stay
    /// stable between saves; more saved entries than rooms would throw.
    /// </summary>
    protected override void SetList()
    {
        //set the room datas
        for (int i = 0; i < saveData.Count; i++)
            roomData[i].SetData(saveData.GetHashtable(i));
    }

    /// <summary>
    /// Writes by the same index order that SetList reads, so both must walk roomData in the same
    /// order.
    /// </summary>
    public override ArrayList GetList()
    {
        //set the room datas
        for (int i = 0; i < roomData.Count; i++)
            saveData.Set(i, roomData[i].GetData());

        //return the base data
        return base.GetList();
    }
}
