/*
 * Tracks touch, mouse and controller input for the game scene and decides which device kinds are
 * allowed, based on the build's supported-input flags and the saved options preference. Each
 * frame, Update refreshes the per-slot TouchData array, runs double-tap detection when the first
 * touch begins, and handles the Escape or back key by closing the highest-priority open menu.
 * LateUpdate then clears the double-tap state once two taps have landed or the tap timer has
 * finished, and it resets the once-per-frame touch refresh flag. Screen points become world points
 * by casting a camera ray onto a camera-follow plane, and controller stick input becomes a
 * camera-relative ground direction.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using InControl;

public class InputSystem : MonoBehaviour {
	/// <summary>
	/// Bit flags, so several device kinds can be allowed at once; for example Mouse | Keyboard is 2
	/// | 8 = 10, and None (0) allows nothing.
	/// </summary>
	[Flags]
	public enum PreferredInputDevice {
		Touch = 1 << 0,
		Mouse = 1 << 1,
		Controller = 1 << 2,
		Keyboard = 1 << 3,
		None = 0
	}

    public PreferredInputDevice SelectedPreferredControls { get { return preferredInputDevice; } set { preferredInputDevice = value; } }

    public Vector3 MouseDownPosition { get { return mouseDownPosition; } set { mouseDownPosition = value; } }
    public Vector3 LastInputPosition { get { return lastInputPosition; } set { lastInputPosition = value; } }
    public Vector3 InputPosition { get { return inputPosition; } set { inputPosition = value; } }
    public int MaxTouches { get { return maxTouches; } set { maxTouches = value; } }
    public TouchData[] Touches {
    	get {
    		return touches;
    	}
    }
    public bool DoubleTapped {
    	get {
    		return doubleTapped;
    	}
    }

    /// <summary>
    /// When update is true, this refreshes touches (once per frame unless forceUpdate is set) and
    /// casts from alternatePosition, or from lastInputPosition when alternatePosition is the zero
    /// vector, onto the follow camera's ground or water plane. The result is cached, so a call with
    /// update false returns the last computed point.
    /// </summary>
    public Vector3 CameraPlaneIntersection(bool update = true, bool forceUpdate = false, bool isWaterPlane = false, Vector3 alternatePosition = default(Vector3)) {
    	if (update) {
	    	UpdateTouches(forceUpdate);
	    	cameraPlaneIntersection = RaycastPlane(alternatePosition != default(Vector3)? alternatePosition : lastInputPosition, Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.Plane(isWaterPlane));
	    }
        return cameraPlaneIntersection;
    }
    public Console.ControlScheme ControllerScheme { get { return _controllerScheme; } }

	private PreferredInputDevice preferredInputDevice;
    private Vector3 mouseDownPosition = Vector3.zero;
    private Vector3 lastInputPosition = Vector3.zero;
    private Vector3 inputPosition = Vector3.zero;
    private int maxTouches = 5;
    private TouchData[] touches = new TouchData[5];

    private int tapCount = 0;
    /// <summary>
    /// Started on the first tap; LateUpdate clears the double-tap state once this reports Complete.
    /// </summary>
    private Timer tapTimer = new Timer(0.3f);
    private Vector3 firstTapScreenPosition = Vector3.zero;
    /// <summary>
    /// Compared against a squared distance in screen-normalized units (0 to 1 per axis), so 0.001
    /// allows about 0.0316 of the screen between the two taps.
    /// </summary>
    private float allowedTapDistance = 0.001f;
    private bool doubleTapped = false;
    /// <summary>
    /// Set by UpdateTouches and cleared in LateUpdate, so the touch array is refreshed at most once
    /// per frame unless a caller forces it.
    /// </summary>
    private bool touchesUpdatedThisFrame = false;

    private Vector3 cameraPlaneIntersection = Vector3.zero;
    Console.ControlScheme _controllerScheme;

    /// <summary>
    /// Only the Touch flag is checked, so a mouse-only preference returns false here.
    /// </summary>
    public bool IsTouchOrMouseInteractionAllowed() {
        return IsTouchAvailable();
    }

    public bool IsTouchAvailable() {
        return (GetPreferredInputDevice() & PreferredInputDevice.Touch) != 0;
    }

    public bool IsMouseAvailable() {
        return (GetPreferredInputDevice() & PreferredInputDevice.Mouse) != 0;
    }

    public bool IsKeyboardAvailable() {
        return (GetPreferredInputDevice() & PreferredInputDevice.Keyboard) != 0;
    }

    /// <summary>
    /// Needs both a connected device and the Controller flag in the current preference.
    /// </summary>
    public bool IsControllerAvailable() {
        return IsControllerPluggedIn() && (GetPreferredInputDevice() & PreferredInputDevice.Controller) != 0;
    }

    /// <summary>
    /// Returns 0 until the game is ready. On touch builds Touch wins outright; otherwise the
    /// preference is recomputed on every call, so a changed options setting takes effect at once.
    /// </summary>
    PreferredInputDevice GetPreferredInputDevice() {
        // Do not allow input until game is ready, or we don't get the device preference checking.
        if (!Manager<GameManager>.Instance.GameIsReady) {
            return (PreferredInputDevice)0;
        }
        if ((SupportedInput & PreferredInputDevice.Touch) != 0) {
            return PreferredInputDevice.Touch;
        }

        SetPreferredInputDevice();
        return preferredInputDevice;
    }

    /// <summary>
    /// Example: a build supporting Mouse | Controller with the options preference unset (0) yields
    /// Controller only, and with preference Mouse it yields Mouse only, without Keyboard. A
    /// controller-only build yields Controller | Keyboard, and any other build yields Mouse |
    /// Keyboard.
    /// </summary>
    void SetPreferredInputDevice() {

        //If mouse && controller options, and player preference is controller (or unset), only accept controller input
        //Else only accept mouse input
        if ((SupportedInput & (PreferredInputDevice.Mouse | PreferredInputDevice.Controller)) == (PreferredInputDevice.Mouse | PreferredInputDevice.Controller)) {
            var optionsPref = Manager<DataManager>.Instance.Options.PreferredInputDevice;
            if (optionsPref == PreferredInputDevice.Controller || optionsPref == 0) {
                preferredInputDevice = PreferredInputDevice.Controller;
            }
            else {
                preferredInputDevice = PreferredInputDevice.Mouse;
            }
        }
            //If controller, allow controller + keyboard input
        else if ((SupportedInput & PreferredInputDevice.Controller) != 0) {
            preferredInputDevice = PreferredInputDevice.Controller | PreferredInputDevice.Keyboard;
        }
            //Else, allow mouse and keyboard input
        else {
            preferredInputDevice = PreferredInputDevice.Mouse | PreferredInputDevice.Keyboard;
        }
    }

    bool IsControllerPluggedIn() {
        if ((SupportedInput & PreferredInputDevice.Controller) == 0) {
            return false;
        }
        // _controllerScheme is created only here, so ControllerInputDirection depends on an
        // earlier call through IsControllerAvailable or IsControllerPluggedIn.
        if (_controllerScheme == null) {
           _controllerScheme = new Console.ControlScheme();
        }

        // Any device known to InControl's InputManager counts as plugged in.
        return InControl.InputManager.Devices.Count > 0;
    }

    PreferredInputDevice SupportedInput {
        get {
            return BuildProfile.Instance.SupportedInput;
        }
    }

    /// <summary>
    /// Stick y is negated into z, rotated by the camera-follow transform, flattened to the ground
    /// and normalized, then scaled by 5 times the flattened length with a floor of 0.22. Example: a
    /// flattened length of 0.5 gives a vector of length 2.5, and a tilt of 0.1 still gives 5 * 0.22
    /// = 1.1. Zero input normalizes to zero and returns zero.
    /// </summary>
    public Vector3 ControllerInputDirection() {
    	var inputDirection = _controllerScheme.Move;
    	var move = new Vector3(inputDirection.x, 0, -inputDirection.y);
		move = Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.transform.TransformDirection(move);
        move.y = 0;
        var moveMagnitude = move.magnitude;
        move.Normalize();
		return move * 5 * Mathf.Max(moveMagnitude, 0.22f);
    }

    /// <summary>
    /// Casts onto the camera-follow RaycastPlane and does not refresh touches first.
    /// </summary>
    public Vector3 GetIntersection(Vector3 screenPosition) {
    	return RaycastPlane(screenPosition, Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.RaycastPlane);
    }

    /// <summary>
    /// Looks only at slot 0, and only on builds that support touch.
    /// </summary>
    public bool TouchBegan() {
		if ((BuildProfile.Instance.SupportedInput & PreferredInputDevice.Touch) != 0) {
            return touches[0] != null && touches[0].TouchBegan;
        } else {
            return false;
        }
    }

    public bool TouchingScreen() {
        if ((BuildProfile.Instance.SupportedInput & PreferredInputDevice.Touch) != 0) {
            return touches[0] != null && !touches[0].TouchEnded;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Divides the first touch's frame delta by 15 and rescales it to a 768-pixel-high reference
    /// screen. Example: a 30 px drag on a 1536 px-high screen gives 30 / 15 / 1536 * 768 = 1. It
    /// reads Input.GetTouch(0) directly, so at least one touch must be active.
    /// </summary>
    public float DeltaPositionX {
    	get {
    		return (Input.GetTouch(0).deltaPosition.x / 15f) / Screen.height * 768;
    	}
    }

    public float DeltaPositionY {
        get {
    		return (Input.GetTouch(0).deltaPosition.y / 15f) / Screen.height * 768;
        }
    }

    /// <summary>
    /// True only when every slot is null.
    /// </summary>
    public bool NoTouch() {
    	foreach (var touch in touches) {
    		if (touch != null) {
    			return false;
    		}
    	}
    	return true;
    }

    /// <summary>
    /// Also requires Input.GetMouseButtonUp(0) on the same frame, so this holds only on the frame
    /// that release is reported, not on later frames where slot 0 stays ended.
    /// </summary>
    public bool TouchEnded() {
		if ((BuildProfile.Instance.SupportedInput & PreferredInputDevice.Touch) != 0) {
			return touches[0] != null && touches[0].TouchEnded && Input.GetMouseButtonUp(0);
        } else {
            return false;
        }
    }

    /// <summary>
    /// Falls back to the mouse-down position recorded in Update when the slot is empty.
    /// </summary>
    public Vector3 GetStart(int touchIndex) {
    	return touches[touchIndex] != null ? touches[touchIndex].OriginalPosition : mouseDownPosition;
    }


    public Vector3 GetEnd(int touchIndex) {
    	return touches[touchIndex] != null ? touches[touchIndex].EndPosition : Input.mousePosition;
    }

    /// <summary>
    /// Compares with the first touch's position, which is zero when there is no touch, using a
    /// 5-pixel threshold.
    /// </summary>
    public bool MovedMouse(Vector3 startInputPosition){
        return (Vector3.Distance(startInputPosition, GetInputPosition()) > 5);
    }

    /// <summary>
    /// Runs after Update, so DoubleTapped is true only from the Update that detected the second tap
    /// until the end of that frame.
    /// </summary>
    void LateUpdate() {
        if (tapCount == 2 || tapTimer.Complete(true)) {
            tapTimer.Stop(true);
            tapCount = 0;
            doubleTapped = false;
        }

        touchesUpdatedThisFrame = false;
    }

    /// <summary>
    /// Slot i follows Input.touches[i] by array index, while fingerId only filters out fingers
    /// numbered maxTouches or higher. A Began phase replaces the slot with fresh TouchData; other
    /// phases update an existing slot and mark it ended on Ended or Canceled. For slot 0 it also
    /// shifts inputPosition into lastInputPosition before storing the new position.
    /// </summary>
    void UpdateTouches(bool forceUpdate){
		if (forceUpdate || !touchesUpdatedThisFrame) {
			for(int i=0; i < (Input.touches.Length.Max(touches.Length)); i++){
				if(i == 0) {
	                if (lastInputPosition == Vector3.zero) {
		                lastInputPosition = Input.touches[0].position;
		            }
	                lastInputPosition = inputPosition;
	                inputPosition = Input.touches[0].position;
	            }
	            Touch touch = Input.touches[i];
	            if(touch.fingerId < maxTouches){	
	                if(touch.phase == TouchPhase.Began) { 
	                	touches[i] = new TouchData();
	                    touches[i].InitTouchData(touch);
	                } else if(touches[i] != null){
	                	touches[i].UpdateTouchData(touch);
	                	if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled){
	                		touches[i].TouchEnded = true;
	                	}
	                }
	            }
	        }
	        touchesUpdatedThisFrame = true;
        }
    }

    /// <summary>
    /// Returns zero when there are no touches.
    /// </summary>
    public Vector3 GetInputPosition() {
    	return Input.touches.Length.IsPositive() ? Input.touches[0].position : Vector2.zero;
    }

    /// <summary>
    /// Computed once at startup so the preference has a value before GetPreferredInputDevice starts
    /// recomputing it.
    /// </summary>
    void Awake(){
    	SetPreferredInputDevice();
    }

    /// <summary>
    /// Touches are refreshed before TouchBegan so it sees this frame's slot state.
    /// </summary>
    void Update(){
		UpdateTouches(false);
        if (TouchBegan()) {
            CheckDoubleTap();
            mouseDownPosition = Input.mousePosition;
        }
        HandleBackButton();

    }

    /// <summary>
    /// Runs only on touch builds outside the intro tutorial, and only when Escape is released. Each
    /// branch handles one layer and returns, in this order: messages, popups, debug popups, debug
    /// messages, world map zoom, and finally opening the inventory.
    /// </summary>
    void HandleBackButton() {
		if (Manager<TutorialManager>.Instance.IntroTutorial) { return; }

        if ((BuildProfile.Instance.SupportedInput & PreferredInputDevice.Touch) == 0) { return; }

        if (Input.GetKeyUp(KeyCode.Escape)) {

        	// Heyzap Ad triggers in this method; if there is an Ad, fire handler and return without handling back button.
        	if (Heyzap.HeyzapAds.OnBackPressed())
        	{
        		return;
        	}

        	// The menus can only have one open at a time, so prioritize them and return;

        	// Check for Messages first
        	if (Manager<MenuManager>.Instance.Messages.Assigned) {
        		Manager<MenuManager>.Instance.Messages.Current.Close();
        		return;
        	}

        	// Then Popups
			if (Manager<MenuManager>.Instance.Popups.Assigned) {
				// InventoryPopup has sub-pages, which have priority over their parent
				if (Manager<MenuManager>.Instance.InventoryPopup.Enabled) {
					var activeStoreTab = Manager<MenuManager>.Instance.InventoryPopup.SelectedTab as StoreTab<CatalogueBadge>;
					// A visible "Active" child on the store tab's back button means a sub-page is
					// open, so Escape steps back within the tab instead of closing the popup.
					if (activeStoreTab != null && activeStoreTab.PreviousButton.CachedTransforms["Active"].gameObject.activeInHierarchy) {
						activeStoreTab.PreviousButton.Previous();
					}
					else {
						Manager<MenuManager>.Instance.Popups.Current.Close();
					}
				}
				else {
					Manager<MenuManager>.Instance.Popups.Current.Close();
				}
				return;
			}
		
			// Then Debug
        	if (Manager<MenuManager>.Instance.DebugPopups.Assigned) {
        		Manager<MenuManager>.Instance.DebugPopups.Current.Close();
        		return;
        	}
        	if (Manager<MenuManager>.Instance.DebugMessages.Assigned) {
        		Manager<MenuManager>.Instance.DebugMessages.Current.Close();
        		return;
        	}

			//failing all above checks - there are no open menus - call backbutton menu here:

			//zoom out of World Map when visible
			if (Manager<MenuManager>.Instance.WorldMapMenu.Enabled) {
				Manager<MenuManager>.Instance.WorldMapMenu.WorldMapButton.ZoomOut();
				return;
			}

        	// With nothing open and no map to zoom out of, Escape opens the InventoryPopup.
        	if (Manager<GameManager>.Instance.GameIsReady) {
				if (!Manager<TutorialManager>.Instance.IntroTutorial) {
					Manager<MenuManager>.Instance.Set<Popup>("InventoryPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
				}
			}
        }
    }

    /// <summary>
    /// Dividing by the screen size makes the distance test resolution independent. The first tap
    /// starts the timer; a second tap while it runs counts as a double tap only if it is close
    /// enough, and otherwise the sequence resets without that tap starting a new one. Example: taps
    /// at (0.50, 0.50) and (0.52, 0.51) give 0.0004 + 0.0001 = 0.0005 &lt; 0.001, which is a double
    /// tap.
    /// </summary>
    void CheckDoubleTap() {
        if (!tapTimer.Started) {
            firstTapScreenPosition = new Vector3(
                Input.mousePosition.x / Screen.width,
                Input.mousePosition.y / Screen.height,
                0);
            tapTimer.Start(true);
            tapCount = 1;
        }
        else {
            Vector3 currentScreenPos = new Vector3(
                Input.mousePosition.x / Screen.width,
                Input.mousePosition.y / Screen.height,
                0);

            float distance = (currentScreenPos - firstTapScreenPosition).sqrMagnitude;

            if (distance < allowedTapDistance) {
                tapCount = 2;
                doubleTapped = true;
            }
            else {
                tapTimer.Stop(true);
                tapCount = 0;
                doubleTapped = false;
            }
        }
    }

    /// <summary>
    /// Casts a ray from the game camera through the screen point and returns the point at the
    /// distance Plane.Raycast reports.
    /// </summary>
    Vector3 RaycastPlane(Vector3 point, Plane plane) {
		Ray ray = (Manager<GameManager>.Instance.CameraSystem.GameCamera).ScreenPointToRay(point);
    	float distance;
    	plane.Raycast(ray, out distance);
        return ray.GetPoint(distance);
    }

    /// <summary>
    /// Limited to 10 units. The layer argument is passed as the layer mask, so callers supply a bit
    /// mask rather than a layer index. On a miss the returned RaycastHit is default, with a null
    /// collider.
    /// </summary>
    public RaycastHit Raycast(Ray ray, int layer) {
    	RaycastHit hit;
    	Physics.Raycast(ray, out hit, 10, layer);
    	return hit;
    }

    public RaycastHit Raycast(Vector3 origin, Vector3 direction, int layer) {
    	return Raycast(new Ray(origin, direction), layer);
    }
}
