using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// A GameEvent that runs for a number of seconds from its start date. The elapsed time is taken
/// from the date when the event is made (so time passed while the game was closed counts) and then
/// follows the real-time clock. Enhancing moves the start date back, so it survives a save.
/// </summary>
public class TimeEvent : GameEvent
{
	public enum TimeEventTypes
	{
		Evolve,
		SpawnFruit,
		Upgrade,
		Banking,
		RegenerateStamina,
		StarterPack
	}

	#region Variables
	protected TimeEventTypes timeEventType;
	protected string date;
	protected float duration;
	protected float elapsed;
	protected float baseElapsed;
	protected float initTime;
	/// <summary>
	/// Events that clear on completion finish by themselves; the others wait for ManualComplete,
	/// e.g. the player collecting a grown plant.
	/// </summary>
	protected bool clearOnComplete = true;
	protected bool isActive = true;

	private FloaterObject enhancersProgressBarFloater;
	#endregion

	public TimeEvent(string _date, int _duration)
	{
		gameEventType = GameEventTypes.TimeEvent;
		date = _date;
		duration = _duration;
		InitializeTime();
	}

	#region Properties
	public TimeEventTypes TimeEventType
	{
		get { return timeEventType; }
	}

	public string Date
	{
		get { return date; }
	}

	public float Duration
	{
		get { return duration; }
	}

	public float Elapsed
	{
		get { return elapsed; }
	}

	public bool IsActive
	{
		get { return isActive; }
		set { isActive = value; }
	}

	/// <summary>
	/// Whole seconds left, never below zero; an event that has not started has its full duration
	/// left.
	/// </summary>
	public int TimeLeft
	{
		get { return Mathf.Max(0, Mathf.CeilToInt(duration - (isActive ? elapsed : 0f))); }
	}

	public string TimeFormatted
	{
		get { return TimeLeft.FormatTime(IntExtensions.TimeNotations.Seperator); }
	}

	public EnhancersProgressBarFloater EnhancersProgressBarFloater
	{
		get { return enhancersProgressBarFloater as EnhancersProgressBarFloater; }
	}
	#endregion

	#region Functions
	/// <summary>
	/// Links the event to its objects; subclasses store the ones they need.
	/// </summary>
	public virtual void SetEvent(TimeEventTypes _timeEventType, params Entity[] entities)
	{
		timeEventType = _timeEventType;
	}

	/// <summary>
	/// Starts an event made inactive (a starter pack's offer) from now. A running event is left as
	/// it is.
	/// </summary>
	public void Start()
	{
		if (isActive)
		{
			return;
		}

		isActive = true;
		date = TimeData.DateAndTime;
		InitializeTime();
	}

	public override void Update()
	{
		if (!isActive || complete)
		{
			return;
		}

		elapsed = baseElapsed + (Time.realtimeSinceStartup - initTime);

		if (elapsed >= duration)
		{
			HandleComplete();
		}
	}

	/// <summary>
	/// The server time arrived (again), so the elapsed time is measured from the date once more.
	/// </summary>
	public void HandleReconnect()
	{
		InitializeTime();
	}

	private void InitializeTime()
	{
		initTime = Time.realtimeSinceStartup;
		baseElapsed = string.IsNullOrEmpty(date) ? 0f : Mathf.Max(0, TimeData.GetSecondsElapsed(date, TimeData.DateAndTime));
		elapsed = baseElapsed;
	}

	/// <summary>
	/// Counts the given seconds as passed, by moving the start date back.
	/// </summary>
	public void Enhance(float seconds, bool handleData = true)
	{
		date = DateTime.Parse(date).AddSeconds(-seconds).ToString();
		baseElapsed += seconds;
		elapsed += seconds;

		Update();

		if (handleData)
		{
			HandleData.SaveGame();
		}
	}

	public virtual void EnhanceWithPearls()
	{
		if (Manager<DataManager>.Instance.PlayerData.Currency.HandleTransaction(Currency.Types.Pearls, PearlsRequired(true), false))
		{
			Enhance(TimeLeft);
		}
	}

	public virtual void EnhanceWithGems()
	{
		if (Manager<DataManager>.Instance.PlayerData.Currency.HandleTransaction(Currency.Types.Gems, GemsRequired(true), false))
		{
			Enhance(TimeLeft);
		}
	}

	public virtual void EnhanceWithSpeedUps()
	{
		if (Manager<DataManager>.Instance.PlayerData.Currency.HandleTransaction(Currency.Types.SpeedUps, SpeedUpsRequired(true), false))
		{
			Enhance(TimeLeft);
		}
	}

	public virtual int SpeedUpsRequired(bool processed = false) { return 0; }

	public virtual int PearlsRequired(bool processed = false) { return 0; }

	public virtual int GemsRequired(bool processed = false) { return 0; }

	/// <summary>
	/// Called on every event when the player levels up.
	/// </summary>
	public virtual void HandleLevelUp() { }

	/// <summary>
	/// The time has run out. An event that clears on completion finishes and leaves the event
	/// list; the others stay complete until ManualComplete.
	/// </summary>
	public virtual void HandleComplete()
	{
		complete = true;
		RemoveProgressBar();

		if (clearOnComplete)
		{
			AutomaticComplete();
			Finish();
		}
	}

	/// <summary>
	/// What the completed event does to its objects.
	/// </summary>
	public virtual void AutomaticComplete() { }

	/// <summary>
	/// The player collects a completed event.
	/// </summary>
	public virtual void ManualComplete()
	{
		Finish();
	}

	private void Finish()
	{
		Clear();
		Manager<EventManager>.Instance.RemoveEvent(this);
	}

	public override void Clear()
	{
		RemoveProgressBar();
		base.Clear();
	}

	protected void InitializeProgressBar(Entity entity)
	{
		enhancersProgressBarFloater = entity.FloaterData.Add(FloaterObjects.FloaterTypes.EnhancersProgressBarFloater, "ENHANCERSPROGRESSBARFLOATER", ButtonFloater.ButtonFloaterTypes.Action);

		ProgressBarFloater progressBar = enhancersProgressBarFloater as ProgressBarFloater;
		if (progressBar != null && isActive)
		{
			progressBar.StartProgress(Mathf.Clamp01(elapsed / duration), 1f, TimeLeft);
		}
	}

	private void RemoveProgressBar()
	{
		if (enhancersProgressBarFloater != null && enhancersProgressBarFloater.Entity != null)
		{
			enhancersProgressBarFloater.Entity.FloaterData.Remove(enhancersProgressBarFloater.ID, true);
		}
		enhancersProgressBarFloater = null;
	}

	public override Hashtable GetData()
	{
		Hashtable data = base.GetData();
		data.Set("TimeEventType", (int)timeEventType);
		data.Set("Date", date);
		data.Set("Duration", Mathf.RoundToInt(duration));
		data.SetIf("IsActive", isActive, !isActive);
		return data;
	}
	#endregion
}
