using UnityEngine;
using Pathfinding;

/// <summary>
/// Attaches to child collision colliders and preps for disabling character collisions.
/// </summary>
public class CollisionObject : MonoBehaviour {

	/// <summary>
	/// Raises the collision enter event.
	/// </summary>
	/// <param name="collision">Collision.</param>
	void OnCollisionEnter(Collision collision){
		// Only layers 10 and 15 start an ignore. Every contact adds a new CollisionIgnore, so
		// repeated hits stack duplicates in the list.
		if (collision.gameObject.layer == 10 || collision.gameObject.layer == 15){ // player(s) layer(s).
			// Contacts before the game is ready are left as normal collisions.
			if (Manager<GameManager>.Instance.GameIsReady){
				Manager<GameManager>.Instance.IgnoredCollisions.Add(new CollisionIgnore(collision.gameObject.GetComponent<CharacterController>(), collision.collider, transform.GetComponent<Collider>()));
			}
		}
	}
}
