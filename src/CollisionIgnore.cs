using UnityEngine;
using Pathfinding;

/// <summary>
/// Handle the disabling of collisions between character's and environment objects.
/// This stops the "carrying" issue via colliders.
/// </summary>
public class CollisionIgnore {
	
	// Private Properities
	private CharacterController controller;
	private Collider characterCollider;
	private Collider objectCollider;

	public CollisionIgnore(CharacterController controller, Collider characterCollider, Collider objectCollider){
		this.controller = controller;
		this.characterCollider = characterCollider;
		this.objectCollider = objectCollider;
		DisableCollision();
	}

	/// <summary>
	/// Ignore the collision between a character and object.
	/// </summary>
	public void DisableCollision() {
		// Each pair is handled only when both colliders exist, so a missing controller or
		// character collider is skipped.
		if (controller != null && objectCollider != null) {
			Physics.IgnoreCollision(controller, objectCollider, true);
		}

		if (characterCollider != null && objectCollider != null) {
			Physics.IgnoreCollision(characterCollider, objectCollider, true);
		}
	}

	/// <summary>
	/// Enable collisions between the character and object.
	/// </summary>
	public void EnableCollision() {
		// Undoes DisableCollision for the same pairs; the flag is pair-specific, so other pairs
		// keep their ignore state.
		if (controller != null && objectCollider != null) {
			Physics.IgnoreCollision(controller, objectCollider, false);
		}

		if (characterCollider != null && objectCollider != null) {
			Physics.IgnoreCollision(characterCollider, objectCollider, false);
		}
	}

	/// <summary>
	/// Check if character overlaps with the collider.
	/// </summary>
	/// <value><c>true</c> if collider intersects with object; otherwise, <c>false</c>.</value>
	public bool Collides { get { return (controller != null && objectCollider != null) ? controller.bounds.Intersects(objectCollider.bounds) : false; } }
}
