/*
 * A door variant with no partner logic that sends the player straight to its own DestPosition in
 * LinkedWorld. Start only sets the layer and shifts and checks the target the way Door does.
 * Contact from layer 10 starts the transition directly, and EnterBuilding does the same for an
 * Interact caller. The coroutine is a shorter form of Door's: it has no equipment, door animation
 * or sound, and it uses camera transition 16 and then 1.
 */
using UnityEngine;
using System.Collections;

public class DoorInside : Door
{
	private void Start()
	{
		gameObject.layer = 11;
		// Same shift as Door: the target gains WORLD_OFFSET_VECTOR once per layer of the linked
		// world.
		DestPosition += Constants.WORLD_OFFSET_VECTOR * Manager<GameManager>.Instance.WorldSystem.FindWorld3D(LinkedWorld).Layer;
		
		if (DestPosition == Vector3.zero || (DestPosition.x < 1 && DestPosition.z < 1))
		{
			Debug.LogError("[Door Name=" + gameObject.name + ", Parent=" + (transform.parent != null ? transform.parent.name : "NULL") + ", LinkedWorld=" + LinkedWorld + "] No position assigned");
		}
	}
	
	protected override void OnTriggerEnter(Collider otherCollider)
	{
		// Base is never called here, so this door does not join the player's colliding entities on
		// contact.
		if (otherCollider.gameObject.layer == 10 && Manager<GameManager>.Instance.Player.IsInactive == false && otherCollider.gameObject.GetComponent<Teleportable>().Ready == true)
		{
			StartCoroutine(TransitionAndTeleport());
		}
	}
	
	protected override void EnterBuilding(GameObject origin = null)
	{
		if (origin != null)
		{
			if (origin.layer == 10 && origin.GetComponent<Teleportable>().Ready == true)
			{
				StartCoroutine(TransitionAndTeleport());
			}
		}
		
		// Passing null makes Door.EnterBuilding skip its own coroutine, so only this class's
		// transition runs.
		base.EnterBuilding(null);
	}
	
	IEnumerator TransitionAndTeleport()
	{
		Manager<GameManager>.Instance.Player.AreaIndicators.ClearIndicators();
		Manager<GameManager>.Instance.Player.Speed = 0;
		Manager<GameManager>.Instance.Player.SetWalking();
		Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.Follow();
		Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.enabled = false;
		// Speed is zeroed above and restored by UpdateSpeed after the teleport.
		Manager<GameManager>.Instance.Player.StartLinearWalk(3);
		(Manager<MenuManager>.Instance.Get<Transition>("CircleTransition") as CircleTransition).TargetWorld = LinkedWorld;
		Manager<MenuManager>.Instance.Set<Transition>("CircleTransition", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
		Manager<GameManager>.Instance.CameraSystem.StartTransitionFocusPoint(Manager<GameManager>.Instance.CameraSystem.Transitions[16], Manager<GameManager>.Instance.Player.CachedTransform.position);
		yield return new WaitForSeconds(Manager<GameManager>.Instance.CameraSystem.CurrentTransition.TotalTime);
		
		// The teleport comes after the focus transition's TotalTime, while the circle transition
		// is still running.
		Manager<GameManager>.Instance.Player.gameObject.GetComponent<Teleportable>().Teleport(DestPosition, DestEulerAngles);
		Manager<GameManager>.Instance.Player.UpdateSpeed();
		Manager<GameManager>.Instance.Player.World3D = Manager<GameManager>.Instance.WorldSystem.FindWorld3D(LinkedWorld);
		Manager<AchievementsManager>.Instance.HandleWorldVisited(LinkedWorld);
		
		// Waits about a frame at a time until the menu transition finishes before the follow
		// transition starts.
		while (!Manager<MenuManager>.Instance.Transitions.Current.Complete)
		{
			yield return new WaitForSeconds(Time.deltaTime);
		}
		
		Manager<GameManager>.Instance.Player.StartLinearWalk(1.2f);
		Manager<GameManager>.Instance.CameraSystem.StartTransitionFollowTarget(Manager<GameManager>.Instance.CameraSystem.Transitions[1], Manager<GameManager>.Instance.Player.CachedTransform);
		yield return new WaitForSeconds(Manager<GameManager>.Instance.CameraSystem.CurrentTransition.TotalTime);

		// Camera follow comes back only after the follow transition, and then it snaps to the
		// player.
		Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.enabled = true;
		Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.ResetFoV();
		Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.SnapCameraFollow();
		Manager<GameManager>.Instance.Player.HandlePath.ResetNavigation();
		
		yield break;
	}
}
