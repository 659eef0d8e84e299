using UnityEngine;

/// <summary>
/// A stopwatch on the game clock (Time.time) that completes once it has run for Limit seconds.
/// Stopping pauses it; Start(true) or Reset begins a new count.
/// </summary>
public class Timer
{
	#region Variables
	private float limit;
	private float startTime;
	private float storedTime;
	private bool started;
	#endregion

	public Timer(float _limit)
	{
		limit = _limit;
	}

	#region Properties
	public float Limit
	{
		get { return limit; }
		set { limit = value; }
	}

	public bool Started
	{
		get { return started; }
	}

	/// <summary>
	/// Seconds counted so far, including the time run before the last Stop.
	/// </summary>
	public float Elapsed
	{
		get { return storedTime + (started ? Time.time - startTime : 0f); }
	}
	#endregion

	#region Functions
	/// <summary>
	/// With reset the count starts again from zero, otherwise it resumes where Stop left it.
	/// </summary>
	public void Start(bool reset = true)
	{
		if (reset)
		{
			storedTime = 0f;
		}
		startTime = Time.time;
		started = true;
	}

	public void Stop(bool reset = false)
	{
		storedTime = reset ? 0f : Elapsed;
		started = false;
	}

	/// <summary>
	/// Counts from zero again without changing whether the timer runs.
	/// </summary>
	public void Reset()
	{
		storedTime = 0f;
		startTime = Time.time;
	}

	/// <summary>
	/// A timer that is not running is never complete. With restart a completed timer starts a new
	/// count at once, so it completes again after the next Limit seconds.
	/// </summary>
	public bool Complete(bool restart = false)
	{
		if (!started || Elapsed < limit)
		{
			return false;
		}

		if (restart)
		{
			Start(true);
		}
		return true;
	}
	#endregion
}
