using UnityEngine;
using System.Collections;

/// <summary>
/// Base of the events EventManager keeps: an id shared with the objects it belongs to, its type
/// and whether it has completed.
/// </summary>
public class GameEvent
{
	public enum GameEventTypes
	{
		TimeEvent
	}

	#region Variables
	protected string id = string.Empty;
	protected GameEventTypes gameEventType = GameEventTypes.TimeEvent;
	protected bool complete;
	#endregion

	#region Properties
	public string ID
	{
		get { return id; }
		set { id = value; }
	}

	public GameEventTypes GameEventType
	{
		get { return gameEventType; }
	}

	public bool Complete
	{
		get { return complete; }
		set { complete = value; }
	}
	#endregion

	#region Functions
	/// <summary>
	/// Called by EventManager every frame.
	/// </summary>
	public virtual void Update() { }

	/// <summary>
	/// Releases the objects the event is linked to; EventManager drops the event afterwards.
	/// </summary>
	public virtual void Clear()
	{
		complete = true;
	}

	public virtual Hashtable GetData()
	{
		Hashtable data = new Hashtable();
		data.Set("ID", id);
		data.Set("GameEventType", (int)gameEventType);
		return data;
	}
	#endregion
}
