using UnityEngine;

/// <summary>
/// Adds an entity's trigger sphere for interaction, prepares its "collider" and "AStarCollider"
/// children as kinematic colliders, and derives an interaction range from the mesh collider.
/// </summary>
public class CollisionData {

	// Private Properties
	private Entity entity;
	private SphereCollider interactionCollider;
	private Collider collider;
	private float range;
	private float radius = 1.2f;
	private float offset = 0.125f;
	private float baseRange = 0.75f;
	private Vector3 size = Vector3.zero;

	public CollisionData(Entity _entity){
		entity = _entity;

		// Interaction Collider:
		SetCollider();
		range = baseRange;

		// Child Colliders:
		UpdateChilds(entity.CachedTransform);
	}

	// Getters / Setters
	public Collider Collider {get{ return collider; }}
	public float Range {get{ return range; }}
	/// <summary>
	/// A placable item with a linked item takes its range from the linked item's collision data
	/// instead of its own.
	/// </summary>
	public float FormattedRange {get{ return (entity.Item != null && entity.Item.CurrentStage.WorldData.IsPlacable && entity.Item.CurrentStage.WorldData.LinkedItem != null) ? entity.Item.CurrentStage.WorldData.LinkedItem.CollisionData.Range : range; }}
	public Vector3 Size {get{ return size; }}

	private float SphereRange {get{ return ((SphereCollider)collider).radius * 2f + offset; }}
	private float CapsuleRange {get{ return ((CapsuleCollider)collider).radius * 2f + offset; }}
	/// <summary>
	/// Horizontal diagonal of the bounds plus offset, e.g. size 3 by 4 on x and z gives 5.125.
	/// </summary>
	private float SizeRange {get{ return Mathf.Sqrt((size.x * size.x) + (size.z * size.z)) + offset; }}

	/// <summary>
	/// Cycle through Transform and it's Children to fit and assign transforms with child components.
	/// </summary>
	public void UpdateChilds(Transform transform){
		for (int i = 0; i < transform.childCount; i++) {
			UpdateChild(transform.GetChild(i));
		}
	}

	/// <summary>
	/// Fit child components accoordingly.
	/// </summary>
	private void UpdateChild(Transform transform){
		// Only children with these exact names are set up, but recursion below still visits every
		// descendant.
		if (transform.name == "collider" || transform.name == "AStarCollider") {

			// Collider:
			Vector3 position = transform.position; // Store initial position
			Rigidbody rigidbody = transform.GetComponent<Rigidbody>(); // Get rigidbody attached to child
			if (rigidbody == null) { rigidbody = transform.gameObject.AddComponent<Rigidbody>(); } // If no rigidbody, add one
			rigidbody.useGravity = false; // Disable gravity .. no need for it
			// Kinematic with no gravity, so physics never moves these colliders.
			rigidbody.isKinematic = true; // Collider only collider, no interactions
			transform.position = position; // Revert back to original position

			// Check if this is the mesh collider:
			if (transform.name == "collider") {
				// Layer 12 is set only on "collider", not on "AStarCollider".
				SetColliderLayer(transform, 12); // Layer mesh so it is ignored on raycast
				SetColliderRange(transform); // Set the collider's range
			}

			// Check for collision object component:
			if (transform.gameObject.GetComponent<CollisionObject>() == null) {
				transform.gameObject.AddComponent<CollisionObject>(); // Add component if needed
			}
		}

		// Recurses into every child, so nested "collider" objects are found too; each one can
		// raise range and replaces the stored collider.
		UpdateChilds(transform);
	}

	/// <summary>
	/// Creates the initial sphere collider.
	/// </summary>
	public void SetCollider() {
		interactionCollider = entity.gameObject.AddComponent<SphereCollider>();
		Rigidbody rigidbody = entity.gameObject.GetComponent<Rigidbody>();
		if (rigidbody == null) { rigidbody = entity.gameObject.AddComponent<Rigidbody>(); }
		rigidbody.useGravity = false;
		rigidbody.isKinematic = true;
		UpdateCollider(radius);
	}

	/// <summary>
	/// Update the collider to it's radius/range.
	/// </summary>
	/// <param name="radius">Radius.</param>
	public void UpdateCollider(float radius) {
		interactionCollider.radius = radius;
		// With an item, the center is offset opposite the item's stored position so the sphere
		// sits over it; otherwise it is lifted by a quarter of the radius.
		interactionCollider.center = entity.Item != null ? entity.CachedTransform.InverseTransformDirection(entity.Item.CurrentStage.WorldData.TransformData.Position) * -1f : new Vector3(0f, radius * 0.25f, 0f);
		interactionCollider.enabled = true;
		interactionCollider.isTrigger = true;
	}

	/// <summary>
	/// Set the layer of the child.
	/// </summary>
	/// <param name="child">Child.</param>
	/// <param name="layer">Layer.</param>
	public void SetColliderLayer(Transform child, int layer) {
		if (child != null) {
			child.gameObject.layer = layer;
		}
	}

	/// <summary>
	/// Calculate the range of the child given the collider component.
	/// </summary>
	public void SetColliderRange(Transform child) {
		if (child != null) {
			collider = child.GetComponent<Collider>();
			if (collider == null) {
				range = baseRange;
				return;
			}
			size = collider.bounds.size;

			// Check spherical/capsule/box collider range calculations:
			float calcRange = 0;
			if (collider is SphereCollider) {
				calcRange = SphereRange;
			}
			else if (collider is CapsuleCollider) {
				// Direction 1 is the Y axis: an upright capsule uses its radius, while a lying
				// capsule uses its bounds diagonal.
				calcRange = (((CapsuleCollider)collider).direction == 1) ? CapsuleRange : SizeRange;
			}
			else if (collider is BoxCollider) {
				calcRange = SizeRange;
			}

			// Check if range should be calculated (since floating point 32bit was throwing a false > or <)
			if (calcRange > range) {
				range = calcRange;
			}
		}
		else if (range == 0) {
			range = baseRange;
		}
	}
}
