/*
 * Moves the game camera after a target object each time Follow is called, by easing a tracked
 * ground point (targetCameraPosition) toward the target and then placing the camera at that point
 * plus positionOffset, pulled back along its own forward axis by cameraDistance times the current
 * zoom. A scaled child mesh acts as a deadzone around the tracked point: while the target stays
 * inside it the point holds still, and once the target leaves it the point chases the target until
 * both stop. After an idle spell or during an NPC talk walk it recenters with speeds that ramp up
 * over time, while StartDifferentFocus and UndoDifferentFocus override all of this with an eased
 * move to and back from a fixed point. SetInside supplies distance, angles, offset and field of
 * view, and Start waits for FollowTarget to be set before the first snap.
 */
using System.Collections;
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    #region DECLARATIONS
    private Transform followTargetTransform;
    private GameObject followTarget;
    /// <summary>
    /// Setting the target also caches its Transform, which every position read in this class goes
    /// through; Start polls that cache before snapping.
    /// </summary>
    public GameObject FollowTarget { get { return followTarget; } set { followTarget = value; followTargetTransform = followTarget.transform; } }

    #region Movement Variables
    [Header("Miscelanious")]
    [SerializeField][Tooltip("The minimum speed that the camera will have when centering/following the player. At 0, the camera doesn't move at all, at 1, the camera moves at full speed. This minimum speed is used when the camera is closer to the player than the player than one meter (Unity meters).")][Range(0, 1)] private float minLerpSpeed;

    /// <summary>
    /// Each speed group below ramps from its initial value to its max over its lerp time through
    /// Mathf.Lerp, whose t is clamped to 0..1, and is then scaled by slidingAmount and the real
    /// frame delta in Follow.
    /// </summary>
    [Header("Centering after Idle")]
    [SerializeField][Tooltip("This variable is used to smooth the camera to center the player, after they haven't moved for [centerThresholdTime] seconds.")][Range(0, 10)] private float maxCenterSpeed = 3f;
    [SerializeField][Tooltip("This variable is used when the camera starts following the player. It will increase in size over [centerLerpTime] seconds until it is at [maxCenterSpeed]")][Range(0, 10)] private float initialCenterSpeed;
    [Tooltip("This variable is used to dictate the amount of time the camera takes over getting from [initialCenterSpeed] to [maxCenterSpeed]")][SerializeField][Range(0, 10)] private float centerLerpTime;
    [SerializeField][Range(0, 5)][Tooltip("The time in seconds that the camera will wait when the target is stationary to center.")] private float centerThresholdTime;

    [Header("Talking to NPCs")]
    [SerializeField][Tooltip("This variable is used to smooth the camera to follow and center the player when he is moving towards an NPC to talk to them.")][Range(0, 10)] private float maxTalkToNPCSpeed = 2.5f;
    [SerializeField][Range(0, 10)][Tooltip("This variable is used when the camera starts following the player. It will increase in size over [centerLerpTime] seconds until it is at [maxCenterSpeed]")] private float initialTalkToNPCSpeed;
    [SerializeField][Tooltip("This variable is used to dictate the amount of time the camera takes over getting from [initialCenterSpeed] to [maxCenterSpeed]")][Range(0, 10)] private float talkToNPCLerpTime;

    [Header("Following")]
    [SerializeField][Tooltip("This variable is used to smooth the camera to follow the player, after they have left the deadzone.")][Range(0, 10)] private float maxFollowSpeed = 1f;
    [SerializeField][Range(0, 10)][Tooltip("This variable is used when the camera starts following the player. It will increase in size over [followLerpTime] seconds until it is at [maxFollowSpeed]")] private float initialFollowSpeed;
    [SerializeField][Tooltip("This variable is used to dictate the amount of time the camera takes over getting from initialFollowSpeed to [maxFollowSpeed]")][Range(0, 10)] private float followLerpTime;
    /// <summary>
    /// Used as 1 - f + angle / (180 * f) on the angle from GetAngleToPosition; with f = 0.5 an
    /// angle of 0 gives 0.5 and 90 gives 1.5, while f = 0 skips the factor.
    /// </summary>
    [SerializeField][Range(0, 1)][Tooltip("The amount of movementspeed the camera loses when the player faces the center of the screen. The angle that the player makes with the center is used, so at a 90� angle, the camera speed is half. At 0, the camera will not slow down at all, at 1, the camera will not move when the player faces the center.")] private float speedFactorFacingCenter;
    #endregion

    #region DeadZone Variables
    [Header("Deadzone Information")]
    [SerializeField][Range(0, 1)][Tooltip("The scale of the deadzone when the camera is completely zoomed in.")] private float deadzoneMinScale;
    [SerializeField][Range(0, 1)][Tooltip("The scale of the deadzone whn the camera is completely zoomed out.")] private float deadzoneMaxScale;
    /// <summary>
    /// Shifts the deadzone along the camera's forward flattened to the ground, in units of the
    /// current deadzoneScale.
    /// </summary>
    [SerializeField][Range(-5, 5)][Tooltip("The distance that the deadzone will be pushed forward (when set to a negative value, the deadzone will be pushed backward).")] private float deadzoneForward;
    [SerializeField] private bool renderDeadzone;
    #endregion

    #region Gameplay Variables
    /// <summary>
    /// True while the tracked point is chasing the target after it left the deadzone; cleared only
    /// when the point has reached a target whose speed is zero.
    /// </summary>
    private bool centerPlayer;
    /// <summary>
    /// Real time of the last frame the target had moved more than 0.1 from previousPosition; the
    /// idle recenter starts centerThresholdTime after it.
    /// </summary>
    private float targetLastMoveTime;
    private float cameraDistance;
    private Vector3 previousPosition = Vector3.zero;
    private Vector3 positionOffset;
    private Transform myTransform;
    /// <summary>
    /// The ground point the camera frames; the camera itself sits at this point plus
    /// positionOffset, pulled back along its forward axis.
    /// </summary>
    private Vector3 targetCameraPosition = Vector3.zero;

    /// <summary>
    /// 0 runs normal following, 1 eases toward differentFocusPoint, 2 eases back to the target and
    /// then returns to 0.
    /// </summary>
    private int differentFocus;
    /// <summary>
    /// Progress 0..1 of the focus move, raised in mode 1 and lowered in mode 2 by deltaTime /
    /// differentFocusDuration.
    /// </summary>
    private float differentFocusPercentage;
    private Vector3 differentFocusPoint = Vector3.zero;
    private float differentFocusDuration;
    #endregion

    #region Deadzone Variables
    private Transform deadzone;
    /// <summary>
    /// Screen point horizontally centered and raised toward the top as zoom grows; UpdateDeadzone
    /// recomputes it each frame.
    /// </summary>
    private Vector2 center;
    #endregion

    #region Valuable Data (This should not be editable through the scene)
    private Camera cameraObject;
    #endregion
    #endregion

    #region BOILERPLATE
    public void FollowPlayer()
    {
        FollowTarget = Manager<GameManager>.Instance.Player.gameObject;
    }

    public Plane RaycastPlane
    {
        get { return new Plane(Vector3.up, new Vector3(0, followTarget != null ? followTargetTransform.position.y : 0, 0)); }
    }
    public Plane WaterPlane
    {
        get { return new Plane(Vector3.up, new Vector3(0, 0, 0)); }
    }
    public Plane Plane(bool isWaterPlane)
    {
        return isWaterPlane == false ? RaycastPlane : WaterPlane;
    }

    public int FieldOfViewInside { get { return CameraSettings.CurrentCameraOption.FieldOfViewInside; } }
    public int FieldOfViewOutside { get { return CameraSettings.CurrentCameraOption.FieldOfViewOutside; } }
    public float CameraDistanceInside { get { return CameraSettings.CurrentCameraOption.DistanceInside; } }
    public float CameraDistanceOutside { get { return CameraSettings.CurrentCameraOption.DistanceOutside; } }

    public Vector3 CameraEulerAnglesInside { get { return CameraSettings.CurrentCameraOption.EulerAnglesInside; } }
    public Vector3 CameraEulerAnglesOutside { get { return CameraSettings.CurrentCameraOption.EulerAnglesOutside; } }
    public Vector3 PositionOffsetInside { get { return CameraSettings.CurrentCameraOption.PositionOffsetInside; } }
    public Vector3 PositionOffsetOutside { get { return CameraSettings.CurrentCameraOption.PositionOffsetOutside; } }

    public Vector3 CameraEulerAngles { set { myTransform.eulerAngles = value; } }

    private float minZoom { get { return BuildProfile.Instance.Zooming.x; } }
    private float maxZoom { get { return BuildProfile.Instance.Zooming.y; } }
    /// <summary>
    /// Reads and writes go straight to BuildProfile.Instance, so this zoom value is shared with
    /// anything else using that profile.
    /// </summary>
    private float currentZoom { get { return BuildProfile.Instance.CurrentZooming; } set { BuildProfile.Instance.CurrentZooming = value; } }
    #endregion

    #region WTF????
    private float lastTimePlayerMoved;
    /// <summary>
    /// Real time the target left the deadzone; the follow speed ramp counts from here.
    /// </summary>
    private float timePlayerLeftDeadzone;
    /// <summary>
    /// Real time the talk transition began; the talk speed ramp counts from here.
    /// </summary>
    private float timePlayerTalkedToNPC;

    private bool wasTalkingToNPC;
    #endregion

    #region UNITY FUNCTIONS
    void Awake()
    {
        myTransform = transform;

        cameraObject = GetComponent<Camera>();

        // Requires a child named "CameraDeadzone" with a MeshRenderer, otherwise the next line
        // throws.
        deadzone = transform.Find("CameraDeadzone");
        deadzoneMesh = deadzone.gameObject.GetComponent<MeshRenderer>();
        // Moves a zoom sitting exactly on minZoom up by 0.00001, keeping the zoom fraction's
        // numerator off zero.
        currentZoom = currentZoom == minZoom ? currentZoom + 0.00001f : currentZoom;
    }

    /// <summary>
    /// Runs as a coroutine, yielding one frame at a time until FollowTarget has been assigned, so
    /// the first snap always has a target Transform.
    /// </summary>
    IEnumerator Start()
    {
        while (followTargetTransform == null)
        {
            yield return null;
        }

        SnapCameraFollow();
    }

    /// <summary>
    /// Jumps with no easing: the tracked point becomes the target and the camera is placed by the
    /// same offset-and-pullback rule Follow ends with; the argument decides whether chase mode
    /// starts on.
    /// </summary>
    public void SnapCameraFollow(bool centerPlayer = false)
    {
        // Hard set the camera position!
        myTransform.position = followTargetTransform.position + positionOffset;
        targetCameraPosition = followTargetTransform.position;
        this.centerPlayer = centerPlayer;
        // Translate works in local space, so this moves the camera backward along its own view
        // direction, e.g. distance 10 at zoom 1.2 backs it off 12 units.
        myTransform.Translate(Vector3.forward * -cameraDistance * BuildProfile.Instance.CurrentZooming);
    }

    /// <summary>
    /// Converts world position to a screen position y = height decreasing from the top of the screen rather than increasing from the bottom of the screen
    /// </summary>
    /// <param name="worldPos">World position that will be converted</param>
    /// <returns>The screen position from the supplied world position</returns>
    Vector3 WorldToScreenPoint(Vector3 worldPos)
    {
        Vector3 screenPos = cameraObject.WorldToScreenPoint(worldPos);
        // Flips y so the origin is the top-left corner, e.g. y 100 on a 1080-high screen becomes
        // 980.
        screenPos.y = Screen.height - screenPos.y;
        return screenPos;
    }
    #endregion

    #region CUSTOM FUNCTIONS
    public float DistanceToPlayer
    {
        // Measures from the tracked ground point, not from the camera.
        get { return (followTargetTransform.position - targetCameraPosition).magnitude; }
    }

    private float DontAllowZero(float someNumber)
    {
        // Only an exact 0 is replaced; the zoom fraction uses this on both numerator and
        // denominator so it can't divide by zero.
        return (someNumber == 0) ? 0.00001f : someNumber;
    }

    private MeshRenderer deadzoneMesh;
    private void UpdateDeadzone()
    {
        // With cameraDistance 10, scales 0.2 and 0.4 and zoom halfway between min and max, the
        // deadzone scale is 10 * 0.3 = 3.
        var deadzoneScale = cameraDistance * (Mathf.Lerp(deadzoneMinScale, deadzoneMaxScale, DontAllowZero(currentZoom - minZoom) / DontAllowZero(maxZoom - minZoom)));
        // For a 1000-high screen at zoom 1 the centre's y is 1000 / 2.3, about 435.
        center = new Vector2(Screen.width * 0.5f, Screen.height / (2 + (BuildProfile.Instance.CurrentZooming * 0.3f)));

        // Always the long side over the short side, e.g. 1920x1080 gives about 1.78 in either
        // orientation, so the deadzone widens on stretched screens.
        var aspect = ((Screen.width > Screen.height) ? (float)Screen.width / Screen.height : ((float)Screen.height / (float)Screen.width));
        var scale = aspect * deadzoneScale;

        var direction = cameraObject.transform.forward;
        direction.y = 0;
        direction.Normalize();
        if (deadzoneMesh.enabled != renderDeadzone) deadzoneMesh.enabled = renderDeadzone;
        var position = targetCameraPosition + (direction * deadzoneScale * deadzoneForward);
        // Height is pinned at 0.5 regardless of the target's height; the raycast in
        // IsPlayerContainedInDeadzone starts one unit below the target.
        position.y = 0.5f;

        deadzone.position = position;
        // A flat square, 0.01 thick, scaled by aspect times the deadzone scale.
        deadzone.localScale = new Vector3(scale, 0.01f, scale);
    }

    private bool IsPlayerContainedInDeadzone()
    {
        // Casts upward from one unit under the target and reports true if any collider hit shares
        // the deadzone's tag.
        var hits = Physics.RaycastAll(new Ray(followTargetTransform.position - Vector3.up, Vector3.up));
        for (var i = 0; i < hits.Length; i++)
        {
            if (hits[i].collider.gameObject.tag == deadzone.tag)
            {
                return true;
            }
        }
        return false;
    }

    public void Follow()
    {
        // Follow is driven by outside calls; while the component is disabled or a camera
        // transition runs, the camera is left where it is.
        if (this.enabled == false || Manager<GameManager>.Instance.CameraSystem.IsTransitioning)
            return;

        //If we're in the intro, don't follow the player
        if (Manager<TutorialManager>.Instance.IntroTutorial)
        {
            // During the intro tutorial the camera skips positionOffset and deadzone logic, but
            // the pullback at the end of Follow still applies.
            myTransform.position = followTargetTransform.position;
        }
        else if (differentFocus == 1)
        {
            if (differentFocusPercentage < 1.0f)
            {
                differentFocusPercentage += Time.deltaTime / differentFocusDuration;
            }
            // The weight 0.5 - cos(p * pi) * 0.5 eases in and out: p 0 gives 0, 0.5 gives 0.5 and
            // 1 gives 1.
            myTransform.position = Vector3.Lerp(followTargetTransform.position + positionOffset, differentFocusPoint + positionOffset, 0.5f - (Mathf.Cos(-differentFocusPercentage * Mathf.PI) * 0.5f));
        }
        else if (differentFocus == 2)
        {
            if (differentFocusPercentage > 0.0f)
            {
                differentFocusPercentage -= Time.deltaTime / differentFocusDuration;
            }
            myTransform.position = Vector3.Lerp(followTargetTransform.position + positionOffset, differentFocusPoint + positionOffset, 0.5f - (Mathf.Cos(-differentFocusPercentage * Mathf.PI) * 0.5f));
            // Only once progress has run down to zero does the camera return to normal following,
            // with the stored point left as is.
            if (differentFocusPercentage <= 0.0f)
            {
                differentFocus = 0;
                differentFocusPercentage = 0;
            }
        }
        else
        {
            UpdateDeadzone();

            // This is the smoothing that should be applied to the camera's distance from the player when he is stationary
            // Maybe needs to be tweaked through the CameraSettings as well
            var slidingAmount = CameraDistanceOutside * (Mathf.Lerp(0.13f, 0.17f, DontAllowZero(currentZoom - minZoom) / DontAllowZero(maxZoom - minZoom)));

            // Check if the deadzone can see the player
            var playerContainedInDZ = IsPlayerContainedInDeadzone();

            // Check whether the player has left the deadzone to follow him, or has updated his moveposition
            if (!centerPlayer && !playerContainedInDZ)
            {
                // Entering chase mode stamps the time so the follow speed ramp starts from
                // initialFollowSpeed; the move-time check is skipped on this frame.
                centerPlayer = true;
                timePlayerLeftDeadzone = Time.realtimeSinceStartup;
            }
            else if (VectorExtensions.Dist(previousPosition, followTargetTransform.position) > 0.1f)
            {
                // Moves under 0.1 units don't count, so small drifts don't postpone the idle
                // recenter.
                targetLastMoveTime = Time.realtimeSinceStartup;
                previousPosition = followTargetTransform.position;
            }

            // The time the player has stopped moving or has moved out of the deadzone
            var dt = Time.realtimeSinceStartup - timePlayerLeftDeadzone;

            // In chase mode, dt is the real time since the target left the deadzone and drives the
            // speed ramp below.
            if (centerPlayer)
            {
                //If the player leaves the deadzone, follow him instead of  keeping him in the center of the screen (don't move when the player is standing still)
                var angleToPlayer = followTargetTransform.GetAngleToPosition(targetCameraPosition);
                // Moving toward the screen centre slows the camera; NaN means no usable angle, and
                // a factor of 0 means no slowdown.
                var horizontalViewingAngle = float.IsNaN(angleToPlayer) || speedFactorFacingCenter == 0 ? 1 : 1 - speedFactorFacingCenter + (angleToPlayer / (180f * speedFactorFacingCenter));

                // Check whether the player is far away from the camera, then the camera should move faster, in order to keep track of him.
                var distanceToTargetSquare = VectorExtensions.Dist(followTargetTransform.position, targetCameraPosition);

                // Make sure the camera smoothly goes to the player to follow him.
                var maxSpeed = Mathf.Lerp(initialFollowSpeed, maxFollowSpeed, DontAllowZero(Mathf.Min(dt, followLerpTime)) / followLerpTime);
                // E.g. initial 0.5, max 1, followLerpTime 2 and dt 1 give maxSpeed 0.75; the step
                // then scales by slidingAmount, a distance factor clamped to 1..2, the
                // viewing-angle factor and the real frame delta.
                var thisFollowSpeed = slidingAmount * maxSpeed * Mathf.Clamp(distanceToTargetSquare, 1, 2) * horizontalViewingAngle * RealTime.deltaTime;
                var distanceAfterFollowing = LerpCameraToPlayer(thisFollowSpeed);

                // Don't update deadzone, but make sure the camera stays in place, when the player comes to a stop.
                if (distanceAfterFollowing == 0 && (Manager<GameManager>.Instance.Player.Speed == 0))
                {
                    centerPlayer = false;
                }

                // Red marks chase mode on the visible deadzone mesh; blue marks idle recentering.
                deadzoneMesh.material.color = Color.red;
            }
            else if (Time.realtimeSinceStartup > targetLastMoveTime + centerThresholdTime)
            {
                //Player has been stationary for centerThresholdTime, smoothly center him by using the centerLerpTime and initialCenterSpeed variables of the camera
                deadzoneMesh.material.color = Color.blue;
                // Time past the idle threshold, e.g. last move at 10 s, threshold 1 s, now 12 s
                // gives 1 s into the ramp.
                var dt2 = Time.realtimeSinceStartup - (targetLastMoveTime + centerThresholdTime);
                var centerSpeedCurrent = Mathf.Lerp(initialCenterSpeed, maxCenterSpeed, DontAllowZero(Mathf.Min(dt2, centerLerpTime)) / centerLerpTime);
                var speed = slidingAmount * centerSpeedCurrent * RealTime.deltaTime;
                LerpCameraToPlayer(speed);
            }
            else if (Manager<GameManager>.Instance.Player.IsMovingInTalkTransition)
            {
                // True on the first frame of the talk transition, restarting the talk ramp there.
                if (wasTalkingToNPC != Manager<GameManager>.Instance.Player.IsMovingInTalkTransition)
                {
                    timePlayerTalkedToNPC = Time.realtimeSinceStartup;
                }

                // Counts from talkToNPCLerpTime after the stamp, so for that first stretch the
                // value is negative, Lerp clamps it to 0 and the speed stays at
                // initialTalkToNPCSpeed before ramping over the next talkToNPCLerpTime.
                var lerpTime = Time.realtimeSinceStartup - (timePlayerTalkedToNPC + talkToNPCLerpTime);
                var centerSpeedCurrent = Mathf.Lerp(initialTalkToNPCSpeed, maxTalkToNPCSpeed, DontAllowZero(Mathf.Min(lerpTime, talkToNPCLerpTime)) / talkToNPCLerpTime);
                var speed = slidingAmount * centerSpeedCurrent * RealTime.deltaTime;
                LerpCameraToPlayer(speed);
            }
            // Also stamps the start when the talk transition begins while chase mode or idle
            // recentering took this frame's branch.
            if (!wasTalkingToNPC && Manager<GameManager>.Instance.Player.IsMovingInTalkTransition)
            {
                timePlayerTalkedToNPC = Time.realtimeSinceStartup;
            }
            // Remembered so the next frame can detect the start of a talk transition.
            wasTalkingToNPC = Manager<GameManager>.Instance.Player.IsMovingInTalkTransition;

            // Apply the positioning to the camera.
            myTransform.position = targetCameraPosition + positionOffset;
        }

        // Shared by every branch: pulls the camera back along its local forward by cameraDistance
        // times the current zoom.
        myTransform.Translate(Vector3.forward * -cameraDistance * BuildProfile.Instance.CurrentZooming);
    }

    private float LerpCameraToPlayer(float speed)
    {
        var direction = followTargetTransform.position - targetCameraPosition;
        var oldDistance = Vector3.Magnitude(direction);

        // The speed will be decreased when the target is really close to the player.
        var updatedSpeed = speed * Mathf.Clamp(direction.magnitude, deadzoneMinScale, 1);

        // If a full step would reach or pass the target, it lands on it exactly, which makes the
        // returned distance 0.
        if (direction.sqrMagnitude <= updatedSpeed * updatedSpeed)
        {
            //If we are less then half a frame away from moving us all the way, just go all way to the position
            targetCameraPosition = followTargetTransform.position;
        }
        else
        {
            //Move by updatedSpeed towards player
            targetCameraPosition += direction.normalized * updatedSpeed;
        }

        // Return the distance
        return (followTargetTransform.position - targetCameraPosition).magnitude;
    }
    #endregion

    #region Different Focus (Moving to [point] in [duration] seconds)
    /// <summary>
    /// Progress isn't reset here, so a focus started while another is easing back continues from
    /// the current percentage.
    /// </summary>
    public void StartDifferentFocus(Vector3 point, float duration)
    {
        differentFocus = 1;
        differentFocusPoint = point;
        differentFocusDuration = duration;
    }

    /// <summary>
    /// Keeps the stored focus point and eases from it back to the target over the given duration.
    /// </summary>
    public void UndoDifferentFocus(float duration)
    {
        differentFocus = 2;
        differentFocusDuration = duration;
    }
    #endregion

    /// <summary>
    /// Should be called after a camera transition to restore the FoV to the real value.
    /// </summary>
    public void ResetFoV()
    {
        // Picks the outside or inside field of view from the player's Outside flag.
        cameraObject.fieldOfView = (Manager<GameManager>.Instance.Player.Outside) ? CameraSettings.CurrentCameraOption.FieldOfViewOutside : CameraSettings.CurrentCameraOption.FieldOfViewInside;
    }

    /// <summary>
    /// Sets the camera position and rotation
    /// </summary>
    public void SetInside(bool inside)
    {
        // Only stores the values and sets rotation and field of view; position changes take effect
        // on the next Follow or SnapCameraFollow.
        if (inside)
        {
            cameraDistance = CameraDistanceInside;
            myTransform.eulerAngles = CameraEulerAnglesInside;
            positionOffset = PositionOffsetInside;
            GetComponent<Camera>().fieldOfView = FieldOfViewInside;
        }
        else
        {
            cameraDistance = CameraDistanceOutside;
            myTransform.eulerAngles = CameraEulerAnglesOutside;
            positionOffset = PositionOffsetOutside;
            GetComponent<Camera>().fieldOfView = FieldOfViewOutside;
        }
    }
}
