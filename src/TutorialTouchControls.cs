/*
 * Limits tutorial input to tapping the current tutorial target. While the player is active and
 * CanClickOnTarget is set, each frame slows the player. A release close to the target, with the
 * player not already there, starts forced navigation toward it and reports ClickOn to the
 * tutorial.
 */
using UnityEngine;
using SolteLix2;

public class TutorialTouchControls : Controls {
  private Timer tapCooldownTimer = new Timer(0.2f);
  private bool canClickOnTarget = true;

  public TutorialTouchControls(Player _player) {
    Init(_player);
    tapCooldownTimer.Start(true);
  }

  /// <summary>
  /// When false, HandleInput returns early and the player is not even slowed down.
  /// </summary>
  public bool CanClickOnTarget {
    get {
      return canClickOnTarget;
    }

    set {
      canClickOnTarget = value;
    }
  }

  public override void HandleInput() {
    if (player.IsInactive || !canClickOnTarget) {
      return;
    }

    player.Decelerate();

    if (Manager<GameManager>.Instance.InputSystem.TouchEnded()) {
      HandleTouchEnded();
    }
  }

  private void HandleTouchEnded() {
    // Only handled when no path is active, so a tap cannot re-target mid-navigation.
    if (player.HandlePath.CurrentSettings == null) {
      Vector3 cameraPlaneIntersection = Manager<GameManager>.Instance.InputSystem.CameraPlaneIntersection();
      Vector3 currentTarget = Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget;

      // Both limits are squared: the tap must land within about 1.22 units of the target and the
      // player must be farther away than that.
      if ((cameraPlaneIntersection - currentTarget).sqrMagnitude < 1.5f && (player.CachedTransform.position - currentTarget).sqrMagnitude > 1.5f) {
        HandlePath.PathSettings pathSettings = new HandlePath.PathSettings();
        pathSettings.ForcedNavigation = true;
        pathSettings.LookAtOnComplete = true;
        pathSettings.LookAtOnCompletePosition = currentTarget;

        // The tutorial's correction offset, scaled by 0.8, is added to the rounded target; without
        // one, the path stops half a unit toward the player.
        if (Manager<TutorialManager>.Instance.TutorialInfo.PathFindCorrection != Vector3.zero) {
          player.SetNavigating(new Vector3(Mathf.RoundToInt(currentTarget.x), Mathf.RoundToInt(currentTarget.y), Mathf.RoundToInt(currentTarget.z)) + Manager<TutorialManager>.Instance.TutorialInfo.PathFindCorrection * 0.8f, pathSettings);
        } else {
          player.SetNavigating(new Vector3(Mathf.RoundToInt(currentTarget.x), Mathf.RoundToInt(currentTarget.y), Mathf.RoundToInt(currentTarget.z)) + (player.CachedTransform.position - currentTarget).normalized / 2f, pathSettings);
        }

        LastClickedTile = Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget;
        Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.ClickOn);
      }
    }
  }
}
