using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the world-anchored interface objects (buttons, bars and icons above entities). Each
/// frame FloaterObjects calls UpdatePosition: the world position goes through the game camera onto
/// the floater layer, is lifted by the arrow height and put on the side the floater points from.
/// A prefab may hold an arrow child per side ("ArrowDown", "ArrowLeft", ...) and a BoxCollider
/// that gives the floater's size; a missing arrow gets an empty one at the edge of that box.
/// </summary>
public class FloaterObject : UIObject
{
	#region Enumerations

	/// <summary>
	/// The side of the floater its target is on: Down puts the floater above the target. The
	/// collision handling steps through the values in this order.
	/// </summary>
	public enum TargetDirections
	{
		Down,
		Left,
		Right,
		Up,
		AngularLeftBottom,
		AngularRightBottom,
		AngularLeftTop,
		AngularRightTop
	}

	/// <summary>
	/// The menu a floater is shown over; over any other menu it hides.
	/// </summary>
	public enum TargetUIs
	{
		InGameMenu,
		WorldMapMenu
	}

	#endregion

	#region Variables

	private static FloaterObject movingFloaterObject = null;

	[SerializeField]
	protected float baseHeight = 100f; // Lift of the arrow tip above the anchor, in interface units
	[SerializeField]
	protected float stackSpacing = 110f; // Distance between the buttons stacked on one position
	[SerializeField]
	protected float farScale = 0.8f; // Scale at the top of the screen, where objects are furthest away

	protected string id = string.Empty;
	protected FloaterObjects.FloaterTypes type = FloaterObjects.FloaterTypes.BasicFloater;
	protected Entity entity = null;
	protected TargetUIs targetUI = TargetUIs.InGameMenu;

	protected Vector3 worldPosition = Vector3.zero;
	protected Vector3 viewportPosition = Vector3.zero;
	protected Vector3 localUIPosition = Vector3.zero;

	protected TargetDirections targetDirection = TargetDirections.Down;
	protected TargetDirections currentDirection = TargetDirections.Down;

	protected Bounds bounds;
	protected Vector3 originalBoundsScale = Vector3.zero;
	protected Dictionary<TargetDirections, FloaterSide> floaterSides;

	private bool isVisible = false;
	private bool hidden = false;
	private int positionsChecked = 0;
	private int collisionCount = 0;

	#endregion

	#region Properties

	/// <summary>
	/// The floater being dragged, if any; only one floater moves at a time.
	/// </summary>
	public static FloaterObject MovingFloaterObject
	{
		get { return movingFloaterObject; }
		set { movingFloaterObject = value; }
	}

	public string ID { get { return id; } }

	public FloaterObjects.FloaterTypes Type { get { return type; } }

	public Entity Entity { get { return entity; } }

	public Vector3 WorldPosition
	{
		get { return worldPosition; }
		set { worldPosition = value; }
	}

	public TargetDirections TargetDirection
	{
		get { return targetDirection; }
		set { targetDirection = value; }
	}

	public TargetUIs TargetUI
	{
		get { return targetUI; }
		set { targetUI = value; }
	}

	/// <summary>
	/// The anchor on the floater layer, from the last viewport update.
	/// </summary>
	public Vector3 LocalUIPosition { get { return localUIPosition; } }

	public Vector3 ArrowHeight { get { return new Vector3(0f, baseHeight, 0f); } }

	public bool IsVisible { get { return isVisible && Enabled; } }

	public bool IsButtonFloaterType { get { return this is ButtonFloater; } }

	public bool IsMovableButtonFloaterType
	{
		get
		{
			MovableButtonFloater movableButtonFloater = this as MovableButtonFloater;
			return movableButtonFloater != null && movableButtonFloater.IsDraggable;
		}
	}

	/// <summary>
	/// False only for a button that shares its entity with other buttons; those move as one when
	/// they collide.
	/// </summary>
	public bool IsSolo
	{
		get { return !IsButtonFloaterType || entity == null || entity.FloaterData.ButtonFloaters.Count < 2; }
	}

	public int PositionsChecked
	{
		get { return positionsChecked; }
		set { positionsChecked = value; }
	}

	public int CollisionCount
	{
		get { return collisionCount; }
		set { collisionCount = value; }
	}

	/// <summary>
	/// Updates the viewport position and tells whether the anchor is in front of the camera and on
	/// the screen.
	/// </summary>
	public virtual bool Visible
	{
		get
		{
			UpdateViewportPosition();
			return viewportPosition.z > 0f && viewportPosition.WithinBounds(0f, 1f, 0f, 1f);
		}
	}

	public virtual bool IsMoving { get { return false; } }

	/// <summary>
	/// A floater that cannot be dragged counts as moved, so the collision handling may put it back.
	/// </summary>
	public virtual bool HasMoved { get { return true; } }

	/// <summary>
	/// Button floaters and enhancer bars are enabled by FloaterObjects within its maximum; the
	/// others enable themselves when they come into view.
	/// </summary>
	private bool IsLimited
	{
		get { return IsButtonFloaterType || type == FloaterObjects.FloaterTypes.EnhancersProgressBarFloater; }
	}

	private static float UIWidth
	{
		get { return Manager<MenuManager>.Instance.Root.DefaultWidth * Manager<MenuManager>.Instance.ResolutionFactor; }
	}

	private static float UIHeight
	{
		get { return Manager<MenuManager>.Instance.Root.manualHeight; }
	}

	#endregion

	#region Initialization

	/// <summary>
	/// Runs once, right after FloaterObjects instantiates the prefab and before it is parented.
	/// </summary>
	public virtual void Initialize(string _id, FloaterObjects.FloaterTypes _type, Entity _entity, Vector3 _worldPosition)
	{
		InitializeBase();

		id = _id;
		type = _type;
		entity = _entity;
		worldPosition = _worldPosition;

		// Name banners and map markers belong to the world map; everything else to the game.
		targetUI = (type == FloaterObjects.FloaterTypes.NameBannerFloater || type == FloaterObjects.FloaterTypes.WorldMapButtonFloater) ? TargetUIs.WorldMapMenu : TargetUIs.InGameMenu;

		InitializeBounds();
		InitializeSides();
	}

	public virtual void InitializeBounds()
	{
		bounds = CreateBounds(ref originalBoundsScale, null);
	}

	public virtual void InitializeSides()
	{
		floaterSides = CreateSides(null);
	}

	/// <summary>
	/// Bounds on the floater layer from the BoxCollider of the named child (the floater itself
	/// when no name is given); boundsScale keeps the unscaled size. Without a collider the size is
	/// zero and the floater never collides.
	/// </summary>
	protected Bounds CreateBounds(ref Vector3 boundsScale, string holderName)
	{
		Transform holder = GetHolder(holderName);
		BoxCollider boxCollider = holder.GetComponent<BoxCollider>();

		boundsScale = boxCollider != null ? Vector3.Scale(boxCollider.size, holder.localScale) : Vector3.zero;

		return new Bounds(CachedTransform.localPosition, boundsScale);
	}

	/// <summary>
	/// One side per direction from the arrows under the named child. The floater is moved by the
	/// opposite of the arrow's local position, so the arrow tip lands on the anchor. Only the
	/// current side's arrow stays active.
	/// </summary>
	protected Dictionary<TargetDirections, FloaterSide> CreateSides(string holderName)
	{
		Dictionary<TargetDirections, FloaterSide> sides = new Dictionary<TargetDirections, FloaterSide>();

		Transform holder = GetHolder(holderName);
		BoxCollider boxCollider = holder.GetComponent<BoxCollider>();
		Vector3 extents = boxCollider != null ? boxCollider.size * 0.5f : Vector3.zero;

		foreach (TargetDirections direction in System.Enum.GetValues(typeof(TargetDirections)))
		{
			Transform arrow = holder.FindChild("Arrow" + direction);

			if (arrow == null)
			{
				// An empty arrow on the edge of the box, on the side the target is on.
				arrow = new GameObject("Arrow" + direction).transform;
				arrow.SetParent(holder, false);
				arrow.localPosition = -Vector3.Scale(GetSideVector(direction), extents);
			}

			arrow.gameObject.SetActive(direction == currentDirection);
			sides.Add(direction, new FloaterSide(-arrow.localPosition, arrow.gameObject));
		}

		return sides;
	}

	private Transform GetHolder(string holderName)
	{
		return string.IsNullOrEmpty(holderName) ? CachedTransform : CachedTransform.FindChild(holderName);
	}

	#endregion

	#region Positioning

	/// <summary>
	/// Binds the floater to an entity and a world position; a null entity releases and hides it.
	/// The entity it leaves no longer keeps it among its floaters.
	/// </summary>
	public void UpdateFloater(Entity _entity, Vector3 _worldPosition)
	{
		FloaterObject registered;
		if (entity != null && entity != _entity && entity.FloaterData.Floaters.TryGetValue(ID, out registered) && registered == this)
		{
			entity.FloaterData.Remove(ID, false);
		}

		entity = _entity;
		worldPosition = _worldPosition;

		if (entity == null)
		{
			isVisible = false;
			targetDirection = TargetDirections.Down;

			if (Enabled) Disable();
		}
		else
		{
			UpdatePosition(true);
		}
	}

	/// <summary>
	/// Hides the floater when it has to be hidden or its anchor is off the screen. Otherwise it
	/// is placed and, unless only the position is asked for, registered with FloaterObjects as an
	/// active floater for this frame.
	/// </summary>
	public virtual void UpdatePosition(bool positionOnly = false)
	{
		isVisible = !GetHideFloater() && Visible;

		if (!isVisible)
		{
			if (Enabled) Disable();
			return;
		}

		if (!positionOnly)
		{
			Manager<MenuManager>.Instance.FloaterObjects.ActiveObjects.Add(this);

			if (!Enabled && !IsLimited) Enable();
		}

		UpdateFloaterPosition();
	}

	/// <summary>
	/// Puts the floater on its current side: anchor, arrow height and side position, then the
	/// position offset.
	/// </summary>
	public void UpdateFloaterPosition()
	{
		UpdateDirection();
		UpdateScale(localUIPosition);

		CachedTransform.localPosition = localUIPosition + ArrowHeight + GetPosition();

		UpdatePositionOffset();
	}

	public virtual void UpdatePositionOffset()
	{
		CachedTransform.localPosition += GetPositionOffset(targetDirection);
	}

	/// <summary>
	/// Projects the world position through the camera shown (the world map's while the map is
	/// open); the floater layer has its origin in the middle of the screen.
	/// </summary>
	public void UpdateViewportPosition()
	{
		viewportPosition = Manager<GameManager>.Instance.GetCamera.WorldToViewportPoint(worldPosition);
		localUIPosition = new Vector3((viewportPosition.x - 0.5f) * UIWidth, (viewportPosition.y - 0.5f) * UIHeight, 0f);
	}

	public virtual void UpdateDirection()
	{
		if (targetDirection != currentDirection)
		{
			floaterSides[currentDirection].Disable();

			currentDirection = targetDirection;

			floaterSides[currentDirection].Enable();
		}
	}

	/// <summary>
	/// Scales the floater down towards the top of the screen, where the world is further away. A
	/// zero position means the floater's own position.
	/// </summary>
	public void UpdateScale(Vector3 position)
	{
		if (position == Vector3.zero) position = CachedTransform.localPosition;

		float depth = Mathf.Clamp01(position.y / UIHeight + 0.5f);
		CachedTransform.localScale = Vector3.one * Mathf.Lerp(1f, farScale, depth);
	}

	public void SetBaseHeight(float height)
	{
		baseHeight = height;
	}

	#endregion

	#region Getters

	public virtual Vector3 GetPosition()
	{
		return GetPosition(targetDirection);
	}

	/// <summary>
	/// The offset of the floater from its arrow tip for a side. Only the Down side grows with the
	/// entity's floater offset (taller objects); every side scales with the floater.
	/// </summary>
	public virtual Vector3 GetPosition(TargetDirections direction)
	{
		return floaterSides[direction].PositionOffset * ((direction == TargetDirections.Down && entity != null) ? entity.FloaterOffset : 1f) * CachedTransform.localScale.x;
	}

	/// <summary>
	/// Buttons that share a position are stacked away from the target in the order of the entity's
	/// button list (sorted by button type); the first one stays on the arrow.
	/// </summary>
	public virtual Vector3 GetPositionOffset(TargetDirections direction = TargetDirections.Down)
	{
		if (IsSolo) return Vector3.zero;

		int index = entity.FloaterData.ButtonFloaters.FindAll(b => b.WorldPosition == worldPosition).IndexOf(this as ButtonFloater);

		return index > 0 ? GetSideVector(direction) * (index * stackSpacing * CachedTransform.localScale.x) : Vector3.zero;
	}

	public virtual Bounds GetBounds(Vector3 position = default(Vector3))
	{
		UpdateScale(position);

		// A zero position means none was passed, and the floater's own position is used.
		bounds.center = (position != Vector3.zero) ? position : CachedTransform.localPosition;
		bounds.size = originalBoundsScale * CachedTransform.localScale.x;

		return bounds;
	}

	/// <summary>
	/// Hidden without an entity, when hidden on request, during camera transitions and over any
	/// menu other than its target menu.
	/// </summary>
	public virtual bool GetHideFloater()
	{
		// A drop button stands for the selected item on a tile: its entity is the stored item,
		// which is not in the world.
		bool dropButton = this is ButtonFloater && ((ButtonFloater)this).ButtonFloaterType == ButtonFloater.ButtonFloaterTypes.Drop;
		return entity == null || hidden || (!entity.gameObject.activeInHierarchy && !dropButton) || Manager<GameManager>.Instance.CameraSystem.IsTransitioning || !IsTargetUIEnabled();
	}

	/// <summary>
	/// Whether the menu the floater belongs to is open.
	/// </summary>
	protected virtual bool IsTargetUIEnabled()
	{
		return targetUI == TargetUIs.WorldMapMenu ? Manager<MenuManager>.Instance.WorldMapMenu.Enabled : Manager<MenuManager>.Instance.InGameMenu.Enabled;
	}

	public float GetDistanceToPlayer()
	{
		return Vector3.Distance(worldPosition, Manager<GameManager>.Instance.Player.CachedTransform.position);
	}

	/// <summary>
	/// The unit vector from the target towards the floater for a side, on the floater layer.
	/// </summary>
	protected static Vector3 GetSideVector(TargetDirections direction)
	{
		switch (direction)
		{
			case TargetDirections.Left: return Vector3.right;
			case TargetDirections.Right: return Vector3.left;
			case TargetDirections.Up: return Vector3.down;
			case TargetDirections.AngularLeftBottom: return new Vector3(1f, 1f, 0f).normalized;
			case TargetDirections.AngularRightBottom: return new Vector3(-1f, 1f, 0f).normalized;
			case TargetDirections.AngularLeftTop: return new Vector3(1f, -1f, 0f).normalized;
			case TargetDirections.AngularRightTop: return new Vector3(-1f, -1f, 0f).normalized;
			default: return Vector3.up;
		}
	}

	#endregion

	#region Visibility

	/// <summary>
	/// Keeps the floater hidden until ShowObject, whatever its entity asks.
	/// </summary>
	public void HideObject()
	{
		hidden = true;

		if (Enabled) Disable();
	}

	/// <summary>
	/// Lets the floater show again from the next position update on.
	/// </summary>
	public void ShowObject()
	{
		hidden = false;
	}

	#endregion
}
