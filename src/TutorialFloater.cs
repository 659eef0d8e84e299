/*
 * Tutorial arrow floater that points at another floater on a target entity. SetTutorialData
 * chooses the target kind, an optional preferred floater ID and an optional ground-type check.
 * GetPositionOffset turns these into an offset from this floater to the chosen one, raised 200
 * units in y and pushed OffsetZ in z. GetHideFloater hides the arrow during camera transitions,
 * dialogue, inactivity or while the in-game menu is closed.
 */
using UnityEngine;
using System.Linq;

public class TutorialFloater : FloaterObject {
	[SerializeField]
	private float _offsetZ = 200f;
	private Vector3 lastCorrectPosition;

	private string preferedFloaterID;
	private bool checkGroundType;
	private WorldData.GroundType groundType;

	private TutorialStepPartArrow.TutorialArrowType targetEntityType;

	public string PreferedFloaterID {
		get {
			return preferedFloaterID;
		}
		set {
			preferedFloaterID = value;
		}
	}

	public bool CheckGroundType {
		get {
			return checkGroundType;
		}
		set {
			checkGroundType = value;
		}
	}
	
	public WorldData.GroundType GroundType {
		get {
			return groundType;
		}
		set {
			groundType = value;
		}
	}

	public TutorialStepPartArrow.TutorialArrowType TargetEntityType {
		get {
			return targetEntityType;
		}
		set {
			targetEntityType = value;
		}
	}

	public float OffsetZ {
		get {
			return _offsetZ;
		}
	}

	public override bool GetHideFloater() {
		// During the intro tutorial, arrows with id WATERDROP or CLOCK are hidden as well.
		return entity == null || Manager<GameManager>.Instance.CameraSystem.IsTransitioning || Manager<GameManager>.Instance.Player.IsInactive || !Manager<MenuManager>.Instance.InGameMenu.Enabled || Manager<GameManager>.Instance.Player.IsTalking || (Manager<TutorialManager>.Instance.IntroTutorial && (id == "WATERDROP" || id == "CLOCK"));
	}

	public void SetTutorialData(TutorialStepPartArrow.TutorialArrowType _targetEntityType, string _preferedFloaterID = "", bool _checkGroundType = false, WorldData.GroundType _groundType = WorldData.GroundType.GRASS) {
		targetEntityType = _targetEntityType;
		preferedFloaterID = _preferedFloaterID;
		checkGroundType = _checkGroundType;
		groundType = _groundType;
	}
	
	public override Vector3 GetPositionOffset(TargetDirections _targetDirection = TargetDirections.Down) {
		if(type == FloaterObjects.FloaterTypes.TutorialArrowFloater) {
			Entity target = entity;
			// && binds tighter than ||. The equipped item becomes the target in two cases: the
			// player is the entity, its item has button floaters and the arrow is not
			// TargetPosition; or an item is equipped and the arrow is SelectedItemFloater.
			if(entity == Manager<GameManager>.Instance.Player && Manager<GameManager>.Instance.Player.EquipedItem != null && Manager<GameManager>.Instance.Player.EquipedItem.FloaterData.ButtonFloaters.IsFilled() && targetEntityType != TutorialStepPartArrow.TutorialArrowType.TargetPosition ||
            Manager<GameManager>.Instance.Player.EquipedItem != null && targetEntityType == TutorialStepPartArrow.TutorialArrowType.SelectedItemFloater) {
				target = Manager<GameManager>.Instance.Player.EquipedItem;
			}

			FloaterObject preferedFloaterObject = null;
			if(!string.IsNullOrEmpty(preferedFloaterID) && target.FloaterData.Floaters.IsFilled() && target.FloaterData.Floaters.ContainsKey(preferedFloaterID)) {
				preferedFloaterObject = target.FloaterData.Floaters[preferedFloaterID];
			}

			if(preferedFloaterObject) {
				// Example: a preferred floater at (100, 50, 0), an arrow at (40, 0, 0) and OffsetZ
				// 200 give (60, 250, 200).
				return new Vector3(preferedFloaterObject.CachedTransform.localPosition.x - CachedTransform.localPosition.x, preferedFloaterObject.CachedTransform.localPosition.y - CachedTransform.localPosition.y + 200f, preferedFloaterObject.CachedTransform.localPosition.z - CachedTransform.localPosition.z + _offsetZ);
			} else if(target.FloaterData.ButtonFloaters.IsFilled()) {
				// With no preferred ID, the first button floater is used.
				if(string.IsNullOrEmpty(preferedFloaterID)) {
					return new Vector3(target.FloaterData.ButtonFloaters[0].CachedTransform.localPosition.x - CachedTransform.localPosition.x, target.FloaterData.ButtonFloaters[0].CachedTransform.localPosition.y - CachedTransform.localPosition.y + 200f, target.FloaterData.ButtonFloaters[0].CachedTransform.localPosition.z - CachedTransform.localPosition.z + _offsetZ);
				} else {
					ButtonFloater floater = target.FloaterData.ButtonFloaters.Find(delegate(ButtonFloater b) {
						return b.ID == preferedFloaterID;
					});

					// Falls back to the last good offset when no button floater has the ID, or
					// when the ground check fails. The check fails when the ground at the first
					// button floater's x,z differs from groundType, or matches but has a
					// transition tile. Before any success, lastCorrectPosition is zero.
					if(floater == null || checkGroundType && (groundType != Manager<GameManager>.Instance.Player.World3D.WorldData.GroundLayer[(int)target.FloaterData.ButtonFloaters.First().WorldPosition.x, (int)target.FloaterData.ButtonFloaters.First().WorldPosition.z] || groundType == Manager<GameManager>.Instance.Player.World3D.WorldData.GroundLayer[(int)target.FloaterData.ButtonFloaters.First().WorldPosition.x, (int)target.FloaterData.ButtonFloaters.First().WorldPosition.z] && Manager<GameManager>.Instance.Player.World3D.WorldData.GroundTransitionLayer[(int)target.FloaterData.ButtonFloaters.First().WorldPosition.x, (int)target.FloaterData.ButtonFloaters.First().WorldPosition.z] != null)) {
						return lastCorrectPosition;
					} else {
						lastCorrectPosition = new Vector3(floater.CachedTransform.localPosition.x - CachedTransform.localPosition.x, floater.CachedTransform.localPosition.y - CachedTransform.localPosition.y + 200f, floater.CachedTransform.localPosition.z - CachedTransform.localPosition.z + _offsetZ);
						return lastCorrectPosition;
					}
				}
			}
		}

		// Other floater types, and targets with neither a matching floater nor button floaters,
		// get only the z offset.
		return new Vector3(0, 0, _offsetZ);
	}
}
