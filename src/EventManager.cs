using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Keeps the running game events (plants growing, upgrades, banking, stamina, starter pack
/// offers), updates them every frame and saves them. An event shares its ID with the objects it
/// belongs to, which save the ID themselves, so a loaded event finds its objects again.
/// </summary>
public class EventManager : Manager<EventManager>
{
	#region Fields
	private List<GameEvent> gameEvents = new List<GameEvent>();
	#endregion

	#region Properties
	public List<GameEvent> GameEvents { get { return gameEvents; } }
	#endregion

	#region Events
	/// <summary>
	/// Starts a time event of the type from date for duration seconds and links it to the
	/// entities (the first one is the event's creator).
	/// </summary>
	public void AddEvent(string date, int duration, TimeEvent.TimeEventTypes timeEventType, string id, params Entity[] entities)
	{
		AddEvent(CreateEvent(timeEventType, date, duration), timeEventType, id, entities);
	}

	private void AddEvent(TimeEvent timeEvent, TimeEvent.TimeEventTypes timeEventType, string id, Entity[] entities)
	{
		timeEvent.ID = id;

		gameEvents.Add(timeEvent);
		timeEvent.SetEvent(timeEventType, entities);
	}

	private TimeEvent CreateEvent(TimeEvent.TimeEventTypes timeEventType, string date, int duration)
	{
		switch (timeEventType)
		{
			case TimeEvent.TimeEventTypes.Evolve: return new TimeEventEvolve(date, duration);
			case TimeEvent.TimeEventTypes.SpawnFruit: return new TimeEventSpawnFruit(date, duration);
			case TimeEvent.TimeEventTypes.Upgrade: return new TimeEventUpgrade(date, duration);
			case TimeEvent.TimeEventTypes.Banking: return new TimeEventBanking(date, duration);
			case TimeEvent.TimeEventTypes.RegenerateStamina: return new TimeEventRegenerateStamina(date, duration);
			case TimeEvent.TimeEventTypes.StarterPack: return new TimeEventStarterPack(date, duration);
			default: return new TimeEvent(date, duration);
		}
	}

	/// <summary>
	/// Drops the event; one that has not completed is cleared first, which releases its objects.
	/// </summary>
	public void RemoveEvent(GameEvent gameEvent)
	{
		if (!gameEvents.Remove(gameEvent))
			return;

		if (!gameEvent.Complete)
			gameEvent.Clear();
	}

	/// <summary>
	/// A level up lets every time event react, e.g. growing plants finish at once.
	/// </summary>
	public void HandleLevelUp()
	{
		foreach (GameEvent gameEvent in gameEvents.ToArray())
		{
			TimeEvent timeEvent = gameEvent as TimeEvent;
			if (timeEvent != null)
				timeEvent.HandleLevelUp();
		}
	}

	/// <summary>
	/// A copy is walked, since an event that completes removes itself from the list.
	/// </summary>
	private void Update()
	{
		foreach (GameEvent gameEvent in gameEvents.ToArray())
			gameEvent.Update();
	}
	#endregion

	#region SaveData
	public override void GetData(Hashtable data)
	{
		ArrayList events = new ArrayList();
		gameEvents.ForEach(e => events.Add(e.GetData()));

		Manager<EventManager>.saveData.Set("GameEvents", events);
		base.GetData(data);
	}

	/// <summary>
	/// Runs after the world objects loaded: each saved event is made again from its type, start
	/// date and duration and linked to the plants and structures that saved its ID, the creator
	/// first. An event whose objects are gone is dropped, and one made again already while loading
	/// (the stamina refill) is kept.
	/// </summary>
	protected override void SetData()
	{
		foreach (object entry in Manager<EventManager>.saveData.GetArrayList("GameEvents"))
		{
			Hashtable eventData = entry.ToHashtable();
			TimeEvent.TimeEventTypes timeEventType = (TimeEvent.TimeEventTypes)HandleData.StringToInt(0, eventData.Get("TimeEventType"));
			string id = eventData.Get("ID");
			if (gameEvents.Exists(e => e.ID == id))
				continue;

			List<Entity> entities = new List<Entity>();
			entities.AddRange(Manager<GameManager>.Instance.PlantSystem.Objects.FindAll(p => p.GameEventID == id).ConvertAll(p => (Entity)p));
			entities.AddRange(Manager<GameManager>.Instance.StructureSystem.Objects.FindAll(s => s.GameEventID == id).ConvertAll(s => (Entity)s));
			entities.Sort((a, b) => b.EventCreator.CompareTo(a.EventCreator));

			bool needsEntities = timeEventType == TimeEvent.TimeEventTypes.Evolve || timeEventType == TimeEvent.TimeEventTypes.SpawnFruit || timeEventType == TimeEvent.TimeEventTypes.Upgrade;
			if (needsEntities && entities.IsEmpty())
				continue;

			// An event saved running (a starter pack's offer once shown) runs on from its date.
			TimeEvent timeEvent = CreateEvent(timeEventType, eventData.Get("Date"), HandleData.StringToInt(0, eventData.Get("Duration")));
			timeEvent.IsActive = HandleData.StringToBool(true, eventData.Get("IsActive"));
			AddEvent(timeEvent, timeEventType, id, entities.ToArray());
		}
	}
	#endregion
}
