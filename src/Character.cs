using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pathfinding;

/// <summary>
/// Base of the player and the NPCs: an entity that walks, turns, navigates to points, plays its
/// animations and can be held inactive while an animation (an action, an emotion) plays.
/// </summary>
public class Character : Entity
{
	/// <summary>
	/// What a character can do. The equipment actions share their names with
	/// ItemEquipmentData.Actions, so an item's action maps onto these by name.
	/// </summary>
	public enum Actions
	{
		None,
		Digging,
		Watering,
		Ploughing,
		Fishing,
		Catching,
		Cutting,
		Damaging,
		Cleaning,
		Dropping,
		Farming,
		Burying,
		Deploying,
		Destroying,
		Harvesting,
		PickingUp,
		Rotating,
		Shaking
	}

	public enum Modes
	{
		Idle,
		Walking,
		Navigating,
		Acting,
		UsingEquipment
	}

	/// <summary>
	/// Plays the character's named animations on its Animation component and knows their lengths.
	/// A clip without a length (no art) counts as DEFAULT_LENGTH seconds, so timed actions still
	/// take time.
	/// </summary>
	public class CharacterAnimation
	{
		public const float DEFAULT_LENGTH = 1f;

		private Animation animation;
		private string current = "idle";
		private string mixing = string.Empty;

		public CharacterAnimation(Animation _animation)
		{
			animation = _animation;
		}

		/// <summary>
		/// The animation playing; setting it plays the animation.
		/// </summary>
		public string Current
		{
			get { return current; }
			set
			{
				current = value;
				if (animation != null && !string.IsNullOrEmpty(value))
				{
					animation.CrossFade(value, 0.2f);
				}
			}
		}

		/// <summary>
		/// The upper body animation mixed in while an item is held; empty for none.
		/// </summary>
		public string Mixing
		{
			get { return mixing; }
			set { mixing = value; }
		}

		public float Length(string name)
		{
			float length = (animation != null && !string.IsNullOrEmpty(name)) ? animation[name].length : 0f;
			return length > 0f ? length : DEFAULT_LENGTH;
		}
	}

	#region Variables
	protected float baseSpeed = 1.5f;
	protected float runStart = 2f;
	protected float maxSpeed = 3f;
	protected float rotationSpeed = 10f;
	protected float acceleration = 6f;

	protected float speed;
	protected Modes mode = Modes.Idle;
	protected Item equipedItem;
	protected CharacterAnimation animationComponent;

	private float targetAngle;
	private bool isRotating;

	private bool isInactive;
	private float inactiveUntil;
	private bool clearOnActive;

	private bool linearWalk;
	private float linearWalkSpeed;

	private Vector3 navigationTarget;
	private List<Vector3> navigationPath;
	private HandlePath.PathSettings navigationSettings;
	private HandlePath handlePath;
	private Seeker seeker;
	#endregion

	#region Properties
	public float Speed
	{
		get { return speed; }
		set { speed = value; }
	}

	public float BaseSpeed { get { return baseSpeed; } }
	public float BaseWalkingSpeed { get { return baseSpeed * 0.5f; } }
	public float MaxSpeed { get { return maxSpeed; } }
	public float RotationSpeed { get { return rotationSpeed; } }
	public bool CanRun { get { return maxSpeed > runStart; } }

	public Modes Mode
	{
		get { return mode; }
		set { mode = value; }
	}

	public bool IsMoving { get { return speed > 0f || linearWalk || mode == Modes.Navigating; } }
	public bool IsRotating { get { return isRotating; } }

	/// <summary>
	/// Held by an animation (an action, an emotion, opening a door): input and new actions wait.
	/// </summary>
	public bool IsInactive { get { return isInactive; } }

	public Item EquipedItem
	{
		get { return equipedItem; }
		set { equipedItem = value; }
	}

	public CharacterAnimation AnimationComponent { get { return animationComponent; } }

	public HandlePath HandlePath { get { return handlePath; } }
	#endregion

	#region Unity
	protected override void Awake()
	{
		base.Awake();

		animationComponent = new CharacterAnimation(GetComponent<Animation>());
		handlePath = GetComponent<HandlePath>();
		if (handlePath == null)
		{
			handlePath = gameObject.AddComponent<HandlePath>();
		}
		seeker = GetComponent<Seeker>();
		if (seeker == null)
		{
			seeker = gameObject.AddComponent<Seeker>();
		}
		targetAngle = cachedTransform.eulerAngles.y;
	}

	protected virtual void Update()
	{
		if (isInactive && Time.time >= inactiveUntil)
		{
			isInactive = false;
			OnActive();
		}

		if (mode == Modes.Navigating)
		{
			UpdateNavigation();
		}

		UpdateRotation();
		UpdateMovement();
	}
	#endregion

	#region Movement
	private void UpdateMovement()
	{
		float step = (linearWalk ? linearWalkSpeed : speed) * Time.deltaTime;
		if (step > 0f)
		{
			cachedTransform.position += cachedTransform.forward * step;
		}
	}

	private void UpdateRotation()
	{
		float delta = Mathf.DeltaAngle(cachedTransform.eulerAngles.y, targetAngle);
		isRotating = Mathf.Abs(delta) > 1f;

		if (isRotating)
		{
			cachedTransform.eulerAngles = new Vector3(0f, TurnAngle(cachedTransform.eulerAngles.y, targetAngle, rotationSpeed), 0f);
		}
	}

	/// <summary>
	/// The angle one frame further from the current toward the target: the turn speed is the
	/// share of the remaining angle turned per second.
	/// </summary>
	private static float TurnAngle(float current, float target, float turnSpeed)
	{
		return current + Mathf.DeltaAngle(current, target) * Mathf.Clamp01(turnSpeed * Time.deltaTime);
	}

	/// <summary>
	/// Walks the path to the navigation target, point by point; once at its end the character
	/// stops and, when the settings ask, looks at their point.
	/// </summary>
	protected virtual void UpdateNavigation()
	{
		Vector3 point = navigationPath != null && navigationPath.Count > 0 ? navigationPath[0] : navigationTarget;
		Vector3 offset = point - cachedTransform.position;
		offset.y = 0f;

		if (offset.sqrMagnitude < 0.01f && navigationPath != null && navigationPath.Count > 1)
		{
			navigationPath.RemoveAt(0);
			point = navigationPath[0];
			offset = point - cachedTransform.position;
			offset.y = 0f;
		}

		if (offset.sqrMagnitude < 0.01f)
		{
			HandlePath.PathSettings settings = navigationSettings;
			ResetNavigation(true);

			if (settings != null && settings.LookAtOnComplete)
			{
				LookAtPoint(settings.LookAtOnCompletePosition);
			}
			return;
		}

		// The path turns at its points, so the character faces the next one at once.
		LookAtPoint(point);
		// The last step to a point is shortened so the character stops on it.
		speed = Mathf.Min(baseSpeed, offset.magnitude / Mathf.Max(Time.deltaTime, 0.0001f));
	}

	/// <summary>
	/// Walks to the target along the path the A* grid finds around obstacles (to the walkable
	/// point nearest it); without a path the character stays. The settings say what to do on
	/// arrival.
	/// </summary>
	public void SetNavigating(Vector3 target, HandlePath.PathSettings settings = null)
	{
		navigationTarget = target;
		navigationSettings = settings;
		handlePath.CurrentSettings = settings;
		mode = Modes.Navigating;
		UpdateSpeed(baseSpeed);
		seeker.StartPath(cachedTransform.position, target, OnPathComplete);
	}

	private void OnPathComplete(Path path)
	{
		navigationPath = path.error ? null : path.vectorPath;
		if (path.error)
		{
			ResetNavigation(true);
		}
	}

	/// <summary>
	/// Stops a navigation; with stopMoving the character also stands still at once.
	/// </summary>
	public void ResetNavigation(bool stopMoving = true)
	{
		if (mode == Modes.Navigating)
		{
			mode = Modes.Idle;
		}
		navigationSettings = null;

		if (stopMoving)
		{
			speed = 0f;
			linearWalk = false;
			UpdateSpeed(0f);
		}
	}

	/// <summary>
	/// Slows down; the speed may end up below zero, which callers treat as standing.
	/// </summary>
	public void Decelerate()
	{
		if (speed > 0f)
		{
			speed -= acceleration * Time.deltaTime;
			if (speed <= 0f)
			{
				UpdateSpeed(0f);
			}
		}
	}

	/// <summary>
	/// Plays the animation that fits the speed: idle, walk or run.
	/// </summary>
	public void UpdateSpeed(float newSpeed)
	{
		if (isInactive)
		{
			return;
		}

		string animation = newSpeed <= 0f ? "idle" : (newSpeed >= runStart ? "run" : "walk");
		if (animationComponent.Current != animation)
		{
			animationComponent.Current = animation;
		}
	}

	public void UpdateSpeed()
	{
		UpdateSpeed(linearWalk ? linearWalkSpeed : speed);
	}

	/// <summary>
	/// Walks straight ahead at the speed, whatever the input, until StopLinearWalk (or a new
	/// linear walk).
	/// </summary>
	public void StartLinearWalk(float walkSpeed)
	{
		linearWalk = true;
		linearWalkSpeed = walkSpeed;
		UpdateSpeed(walkSpeed);
	}

	public void StopLinearWalk()
	{
		linearWalk = false;
		linearWalkSpeed = 0f;
		UpdateSpeed(speed);
	}

	public void SetWalking()
	{
		animationComponent.Current = "walk";
	}

	public void SetIdle(bool resetSpeed = true)
	{
		if (resetSpeed)
		{
			speed = 0f;
		}
		linearWalk = false;
		animationComponent.Current = "idle";
	}

	/// <summary>
	/// Turns toward the point at the speed (a share of the remaining angle per second); offset
	/// turns that many degrees further.
	/// </summary>
	public void RotateTowardsPoint(Vector3 point, float turnSpeed, float offset = 0f)
	{
		Vector3 direction = point - cachedTransform.position;
		if (direction.x == 0f && direction.z == 0f)
		{
			return;
		}

		float angle = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg + offset;
		targetAngle = angle;
		cachedTransform.eulerAngles = new Vector3(0f, TurnAngle(cachedTransform.eulerAngles.y, angle, turnSpeed), 0f);
	}

	/// <summary>
	/// Faces the point at once.
	/// </summary>
	public void LookAtPoint(Vector3 point)
	{
		Vector3 direction = point - cachedTransform.position;
		if (direction.x == 0f && direction.z == 0f)
		{
			return;
		}

		targetAngle = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
		cachedTransform.eulerAngles = new Vector3(0f, targetAngle, 0f);
	}

	/// <summary>
	/// Turns toward the point over the next frames (offset degrees further).
	/// </summary>
	public void LookAtTargetPoint(Vector3 point, float offset)
	{
		Vector3 direction = point - cachedTransform.position;
		if (direction.x != 0f || direction.z != 0f)
		{
			targetAngle = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg + offset;
		}
	}
	#endregion

	#region Animation
	/// <summary>
	/// Holds the character for the time while the animation plays. With clear the character shows
	/// idle again afterwards.
	/// </summary>
	public void SetInactive(float time, string animation, bool clear = true)
	{
		isInactive = true;
		inactiveUntil = Time.time + time;
		clearOnActive = clear;
		speed = 0f;

		if (!string.IsNullOrEmpty(animation))
		{
			animationComponent.Current = animation;
		}
	}

	/// <summary>
	/// Frees the character held by SetInactive at once.
	/// </summary>
	public void StopInactive()
	{
		if (isInactive)
		{
			isInactive = false;
			OnActive();
		}
	}

	/// <summary>
	/// Plays the animation after the cross-fade time without holding the character.
	/// </summary>
	public void SetAnimation(float fadeTime, string animation)
	{
		animationComponent.Current = animation;
	}

	/// <summary>
	/// Runs when the character is free again after SetInactive.
	/// </summary>
	protected virtual void OnActive()
	{
		if (clearOnActive)
		{
			ResetAnimation(true);
		}
	}

	/// <summary>
	/// Back to the idle (or moving) animation.
	/// </summary>
	public virtual void ResetAnimation(bool setIdle = true)
	{
		if (setIdle)
		{
			animationComponent.Current = "idle";
		}
		else
		{
			UpdateSpeed();
		}
	}

	/// <summary>
	/// Plays an emotion and holds the character while it plays; returns its length.
	/// </summary>
	public virtual float StartEmotionAnimation(string emotionName)
	{
		float length = animationComponent.Length(emotionName);
		if (emotionName == "idle")
		{
			animationComponent.Current = emotionName;
		}
		else
		{
			SetInactive(length, emotionName);
		}
		UpdateEmotionParticle();
		return length;
	}

	/// <summary>
	/// Shows the particle of the emotion playing (a child named after the animation under
	/// "Emotions"), hiding the others.
	/// </summary>
	public void UpdateEmotionParticle()
	{
		Transform emotions = cachedTransform.Find("Emotions");
		if (emotions == null)
		{
			return;
		}

		foreach (Transform emotion in emotions)
		{
			emotion.gameObject.SetActive(emotion.name == animationComponent.Current);
		}
	}

	/// <summary>
	/// Stops what the character is doing and frees it.
	/// </summary>
	public virtual void Cancel()
	{
		isInactive = false;
		ResetNavigation(true);
		SetIdle();
	}
	#endregion

	#region Talking
	/// <summary>
	/// Makes the character an obstacle for path finding: the A* obstacle object is put at the
	/// offset under the character, and the graph is updated there.
	/// </summary>
	public void MakeObstacleColliderForMe(Vector3 offset, bool updateGraph = true)
	{
		GameObject obstacle = (GameObject)Instantiate(Manager<AstarManager>.Instance.ObstaclePrefab);
		obstacle.transform.parent = cachedTransform;
		obstacle.transform.localPosition = offset;

		if (updateGraph && World3D != null)
		{
			Manager<AstarManager>.Instance.UpdateGraph(World3D.World, obstacle.transform.position, Vector3.one, 0.05f);
		}
	}

	/// <summary>
	/// Brings the player in front of the NPC before a talk: the player walks up to talking range
	/// (unless already there) and both face each other.
	/// </summary>
	protected IEnumerator MoveBeforeTalking(Player player, NPC npc)
	{
		const float talkDistance = 1.2f;
		Vector3 offset = player.CachedTransform.position - npc.CachedTransform.position;
		offset.y = 0f;

		if (offset.magnitude > talkDistance + 0.1f)
		{
			player.SetNavigating(npc.CachedTransform.position + offset.normalized * talkDistance);

			// A walk blocked on the way gives up after a few seconds.
			float endTime = Time.time + 5f;
			while (player.Mode == Modes.Navigating && Time.time < endTime)
			{
				yield return null;
			}
			player.ResetNavigation(true);
		}

		player.LookAtPoint(npc.CachedTransform.position);
		npc.LookAtPoint(player.CachedTransform.position);
	}
	#endregion
}
