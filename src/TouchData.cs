/*
 * Tracks one finger's touch. InitTouchData records where and when it began, UpdateTouchData
 * follows its current position, and setting TouchEnded to true fixes the time elapsed since the
 * start.
 */
using UnityEngine;

public class TouchData {
	#region Member Variables
	private int id = 0;
	private Touch touch;
	private Vector3 originalPosition = Vector3.zero;
	private Vector3 startPosition = Vector3.zero;
	private Vector3 endPosition = Vector3.zero;
	private bool touchEnded = false;
	private float beginTime = 0.0f;
	private float timeElapsed = 0.0f;
	#endregion
	
	#region Member Properties
	public int ID { get { return id; } }

	public Vector3 OriginalPosition {
		get { return originalPosition; }
		set { originalPosition = value; }
	}

	public Vector3 StartPosition {
		get { return startPosition; }
		set { startPosition = value; }
	}

	public Vector3 EndPosition { get { return endPosition; } }

	public bool TouchBegan { get { return touch.phase == TouchPhase.Began; } }

	public bool TouchEnded { 
		get { return touchEnded; } 
		set { 
			touchEnded = value; 
			if (touchEnded) {
				// Elapsed time is measured only when the flag is set to true, so a touch that
				// began at 2.0 s and ends at 2.5 s gives 0.5.
				timeElapsed = Time.time - beginTime; 
			}
		} 
	}

	public float TimeElapsed { get { return timeElapsed; } }
	#endregion
	
	#region Methods
	public void InitTouchData (Touch _touch) {
		touch = _touch;
		// All three positions start at the touch point. After that only EndPosition follows
		// updates, while the other two change only through their setters.
		startPosition = originalPosition = endPosition = touch.position;
		id = touch.fingerId;
		beginTime = Time.time;
		timeElapsed = 0.0f;
		touchEnded = false;
	}

	public void UpdateTouchData (Touch _touch) {
		touch = _touch;
		endPosition = touch.position;
	}
	#endregion
}
