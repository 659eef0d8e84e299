/*
 * Links the open world to an inside world and moves the player between them. On Start, a door
 * whose LinkedWorld is not World spawns a paired door from the BUILDING_DOOR resource inside that
 * world, cross-wires the two doors' positions and records the world's spawn point. The paired door
 * starts leaving as soon as the player touches its trigger. The outer door only joins the player's
 * colliding list, and it starts entering when Entity.Interact routes the Door property to
 * EnterBuilding. One coroutine runs the camera transitions, teleports the player, and then
 * restores the camera, navigation and any stashed equipment.
 */
using UnityEngine;
using System.Collections;

public class Door : Entity
{
	/// <summary>
	/// World marks a door that leads back outside; any other value makes Start spawn a partner
	/// inside that world.
	/// </summary>
	public World3D.Worlds LinkedWorld;
	public GameObject AnimatedDoor;
	public Vector3 StartPosition = Vector3.zero;
	public Vector3 DestPosition = Vector3.zero;
	public Vector3 DestEulerAngles = Vector3.zero;
	public string openDoorAnimation = "opendoor";
	
	/// <summary>
	/// Set only by Start on the outer door; the null check there keeps a second partner from being
	/// made.
	/// </summary>
	private Door partner;
	
	private void Start()
	{
		// Moves the inspector-set target into the linked world's layer region by adding the world
		// offset once per layer, e.g. layer 2 adds WORLD_OFFSET_VECTOR twice.
		DestPosition += Constants.WORLD_OFFSET_VECTOR * Manager<GameManager>.Instance.WorldSystem.FindWorld3D(LinkedWorld).Layer;
		
		// Logs when the shifted target is still the origin or has both x and z below 1, e.g. an
		// unset DestPosition in a layer-0 world.
		if (DestPosition == Vector3.zero || (DestPosition.x < 1 && DestPosition.z < 1))
		{
			Debug.LogError("[Door Name=" + gameObject.name + ", Parent=" + (transform.parent != null ? transform.parent.name : "NULL") + ", LinkedWorld=" + LinkedWorld + "] No position assigned");
		}
		
		// Create the paired door
		if (LinkedWorld != World3D.Worlds.World && partner == null)
		{
			// Initialize the partner door
			partner = (Instantiate(GameResources.GetGameObject("BUILDING_DOOR")) as GameObject).GetComponent<Door>();
			// The partner stands at this door's target, and its first child is then nudged one
			// unit along world z.
			partner.CachedTransform.position = DestPosition;
				partner.CachedTransform.GetChild(0).position += new Vector3(0, 0, 1);
			partner.CachedTransform.parent = Manager<GameManager>.Instance.WorldSystem.FindWorld3D(LinkedWorld).ObjectHolder.transform;
			// Start never runs inside Instantiate, so this value is already in place when the
			// partner's Start runs, and the partner skips this branch instead of spawning its own
			// partner.
			partner.LinkedWorld = World3D.Worlds.World;
			
			if (partner.StartPosition == Vector3.zero)
			{
				partner.StartPosition = transform.GetChild(0).position;
			}
			// Leaving through the partner teleports the player onto this door's first child, with
			// that child's rotation.
			partner.DestPosition = transform.GetChild(0).position;
			partner.DestEulerAngles = transform.GetChild(0).eulerAngles;
			
			// Initialize this door
			StartPosition = partner.CachedTransform.GetChild(0).position - (partner.CachedTransform.GetChild(0).forward * 0.5f);
			// StartPosition, set just above, lies half a unit behind the partner's first child
			// along its forward. E.g. a child at (100,0,50) facing +z gives StartPosition
			// (100,0,49.5), DestPosition (100,0,51) and, below, a DoorPosition of (100,0,48).
			DestPosition = partner.CachedTransform.GetChild(0).position + partner.CachedTransform.GetChild(0).forward;
			DestEulerAngles = partner.CachedTransform.GetChild(0).eulerAngles;
			
			// Set the spawn location of the doorFromInside in each world, so the player always has a spawn location
			Manager<GameManager>.Instance.WorldSystem.FindWorld3D(LinkedWorld).DoorPosition = DestPosition + new Vector3(0, 0, -3);
		}
		
		gameObject.layer = 11;
	}
	
	protected override void OnTriggerEnter(Collider otherCollider)
	{
		if (otherCollider.gameObject.layer == 10)
		{
			if (LinkedWorld == World3D.Worlds.World && Manager<GameManager>.Instance.Player.IsInactive == false && otherCollider.gameObject.GetComponent<Teleportable>().Ready == true)
			{
				StartCoroutine(TransitionAndTeleport(false)); // Leave
			}
		}
		
		// Outer doors do not teleport on contact; through Entity they join the player's colliding
		// entities and wait for Interact.
		if (LinkedWorld != World3D.Worlds.World)
		{
			base.OnTriggerEnter(otherCollider);
		}
	}
	
	/// <summary>
	/// A null origin skips the transition and runs only the empty base hook, which DoorInside
	/// relies on.
	/// </summary>
	protected override void EnterBuilding(GameObject origin = null)
	{
		if (origin != null)
		{
			if (origin.layer == 10 && origin.GetComponent<Teleportable>().Ready == true)
			{
				StartCoroutine(TransitionAndTeleport(true)); // Enter
			}
		}
		
		base.EnterBuilding();
	}
	
	/// <summary>
	/// Entering and leaving share this coroutine. enterStructure selects the entry-only steps
	/// (stashing equipment, the door animation and sound, the open-door wait), and the leaving path
	/// restores the stash at the end.
	/// </summary>
	IEnumerator TransitionAndTeleport(bool enterStructure)
	{
		Player player = Manager<GameManager>.Instance.Player;
		player.AreaIndicators.ClearIndicators();
		// Speed is zeroed here and restored by UpdateSpeed after the teleport.
		player.Speed = 0;
		player.SetWalking();
		
		if (enterStructure == true && player.EquipedItem != null)
		{
			// The unequipped item is kept in DisabledEquipment, and the wait lasts the current
			// animation's length plus 0.05 s.
			player.DisabledEquipment = player.EquipedItem;
			player.DisabledEquipment.Unequip();
			yield return new WaitForSeconds(player.AnimationComponent.Length(player.AnimationComponent.Current) + 0.05f);
		}
			
		// Follow is called once before the script is disabled, so the transitions drive the camera
		// until it is re-enabled near the end.
		Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.Follow();
		Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.enabled = false;
		
		if (enterStructure == true)
		{
			if (AnimatedDoor != null)
			{
				AnimatedDoor.GetComponent<Animation>().Play("openclosefront");

				// The entry sound depends on the linked world, and the player house switches clips
				// once its StageIndex is above 1.
				switch(LinkedWorld)
				{
				case World3D.Worlds.Playerhouse:
					if (Manager<GameManager>.Instance.StructureSystem.PlayerHouse.StageIndex > 1)
					{
						Manager<AudioManager>.Instance.PlayDelayed("binnen-gaan-huis", 0.2f);
					}
					else
					{
						Manager<AudioManager>.Instance.PlayDelayed("binnen-gaan-tent", 0.1f);
					}
					break;
				case World3D.Worlds.Shop:
					Manager<AudioManager>.Instance.PlayDelayed("binnen-gaan-store", 0.2f);
					break;
					
				case World3D.Worlds.Tent:
					Manager<AudioManager>.Instance.PlayDelayed("binnen-gaan-tent", 0.1f);
					break;
					
				default:
					Manager<AudioManager>.Instance.PlayDelayed("binnen-gaan-huis", 0.2f);
					break;
				}
			}
			
			yield return new WaitForSeconds(player.OpenDoor(openDoorAnimation));
		}
		
		player.StartLinearWalk(3);

		(Manager<MenuManager>.Instance.Get<Transition>("CircleTransition") as CircleTransition).TargetWorld = LinkedWorld;
		Manager<MenuManager>.Instance.Set<Transition>("CircleTransition", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
		// Leaving to World uses transitions 4 and then 5, other worlds use 0 and then 1, and each
		// one's TotalTime is waited out.
		Manager<GameManager>.Instance.CameraSystem.StartTransitionFocusPoint(Manager<GameManager>.Instance.CameraSystem.Transitions[(LinkedWorld == World3D.Worlds.World) ? 4 : 0], player.CachedTransform.position);
		yield return new WaitForSeconds(Manager<GameManager>.Instance.CameraSystem.CurrentTransition.TotalTime);
	
		// Leaving uses DestPosition, which Start set on the partner to the outer door's child;
		// entering uses StartPosition, just behind the inner door.
		if (LinkedWorld == World3D.Worlds.World)
		{
			player.gameObject.GetComponent<Teleportable>().Teleport(DestPosition, DestEulerAngles);
			Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.SetInside(false);
		}
		else
		{
			player.gameObject.GetComponent<Teleportable>().Teleport(StartPosition, DestEulerAngles);
			Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.SetInside(true);
		}
		
		// Speed, the player's world and the visit achievement are updated after the teleport,
		// while the circle transition is still playing.
		player.UpdateSpeed();
		player.World3D = Manager<GameManager>.Instance.WorldSystem.FindWorld3D(LinkedWorld);
		Manager<AchievementsManager>.Instance.HandleWorldVisited(LinkedWorld);
		
		// Polls about once a frame until the menu transition reports Complete.
		while (!Manager<MenuManager>.Instance.Transitions.Current.Complete)
		{
			yield return new WaitForSeconds(Time.deltaTime);
		}
		
		player.StartLinearWalk((LinkedWorld == World3D.Worlds.World) ? 1f : 1.2f);
		Manager<GameManager>.Instance.CameraSystem.StartTransitionFollowTarget(Manager<GameManager>.Instance.CameraSystem.Transitions[(LinkedWorld == World3D.Worlds.World) ? 5 : 1], player.CachedTransform);
		yield return new WaitForSeconds(Manager<GameManager>.Instance.CameraSystem.CurrentTransition.TotalTime);
		
		// Re-enabling and snapping after the follow transition lets the follow camera resume at
		// the player's new position.
		Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.enabled = true;
		Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.ResetFoV();
		Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.SnapCameraFollow();
		player.HandlePath.ResetNavigation();
		
		// Only on leaving: it waits until the player stops moving, re-equips the stashed item
		// unless another was equipped meanwhile, and clears the stash either way.
		if (enterStructure == false)
		{
			if (player.DisabledEquipment != null)
			{
				while (player.IsMoving == true)
				{
					yield return new WaitForSeconds(Time.deltaTime);
				}
				
				if (player.EquipedItem == null)
				{
					player.DisabledEquipment.Equip();
				}
				
				player.DisabledEquipment = null;
			}
		}
		
		yield break;
	}
}
