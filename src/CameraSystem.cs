using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Owns the game camera: its follow behaviour, the debug camera controls and the timed camera
/// transitions (entering buildings, talking to NPCs) during which following is paused.
/// </summary>
public class CameraSystem : MonoBehaviour
{
	/// <summary>
	/// A camera move over TotalTime seconds to a pose relative to a point or a target: the camera
	/// looks at it with the given angles from the given distance and field of view.
	/// </summary>
	[Serializable]
	public class CameraTransition
	{
		[SerializeField] private float totalTime = 1f;
		[SerializeField] private int fieldOfView = 35;
		[SerializeField] private float distance = 10f;
		[SerializeField] private Vector3 eulerAngles = new Vector3(45f, 315f, 0f);
		[SerializeField] private Vector3 positionOffset = Vector3.zero;
		[SerializeField] private bool hidesNearbyObjects;
		[SerializeField] private bool zoomsIn;
		[SerializeField] private bool ignoreBuildings;

		private float percentageComplete;

		public float TotalTime { get { return totalTime; } }
		public int FieldOfView { get { return fieldOfView; } }
		public float Distance { get { return distance; } }
		public Vector3 EulerAngles { get { return eulerAngles; } }
		public Vector3 PositionOffset { get { return positionOffset; } }
		/// <summary>
		/// Objects tagged CameraHideable near the camera are hidden while the camera moves in.
		/// </summary>
		public bool HidesNearbyObjects { get { return hidesNearbyObjects; } }
		public bool ZoomsIn { get { return zoomsIn; } }
		public bool IgnoreBuildings { get { return ignoreBuildings; } }
		/// <summary>
		/// Progress of the running move, 0 to 1.
		/// </summary>
		public float PercentageComplete { get { return percentageComplete; } set { percentageComplete = value; } }
	}

	private const string GAME_CAMERA_PATH = "Prefabs/Cameras/GameCamera";

	#region Variables
	private Camera gameCamera;
	private Transform gameCameraTransform;
	private CameraFollow gameCameraFollow;
	private CameraHider cameraHider;
	private CameraModifier cameraModifier;

	private CameraTransition currentTransition;
	private bool isTransitioning;
	private Coroutine transitionRoutine;
	#endregion

	#region Properties
	public Camera GameCamera { get { return gameCamera; } }
	public Transform GameCameraTransform { get { return gameCameraTransform; } }
	public CameraFollow GameCameraFollow { get { return gameCameraFollow; } }

	public List<CameraTransition> Transitions { get { return CameraSettings.Transitions; } }
	public CameraTransition CurrentTransition { get { return currentTransition; } }
	public bool IsTransitioning { get { return isTransitioning; } }
	#endregion

	#region Functions
	/// <summary>
	/// Creates the game camera. It starts following once the player is spawned and set as its
	/// follow target.
	/// </summary>
	public void Init()
	{
		GameObject cameraObject = (GameObject)Instantiate(Resources.Load(GAME_CAMERA_PATH));
		cameraObject.name = "GameCamera";

		gameCameraTransform = cameraObject.transform;
		gameCamera = cameraObject.GetComponent<Camera>();
		gameCameraFollow = cameraObject.GetComponent<CameraFollow>();
		cameraHider = cameraObject.GetComponent<CameraHider>();
		cameraModifier = new CameraModifier(this);
	}

	private void LateUpdate()
	{
		if (gameCameraFollow == null)
		{
			return;
		}

		if (BuildProfile.Instance.HandleDebugging)
		{
			cameraModifier.Update();
		}

		if (gameCameraFollow.FollowTarget != null)
		{
			gameCameraFollow.Follow();
		}
	}

	/// <summary>
	/// Moves the camera to the transition's pose around the target, which may move meanwhile.
	/// </summary>
	public void StartTransitionFollowTarget(CameraTransition transition, Transform target)
	{
		StartTransition(HandleTransition(transition, target, target.position));
	}

	/// <summary>
	/// Moves the camera to the transition's pose around a fixed point.
	/// </summary>
	public void StartTransitionFocusPoint(CameraTransition transition, Vector3 point)
	{
		StartTransition(HandleTransition(transition, null, point));
	}

	/// <summary>
	/// A new transition replaces one still running.
	/// </summary>
	private void StartTransition(IEnumerator transition)
	{
		if (transitionRoutine != null)
		{
			StopCoroutine(transitionRoutine);
		}
		transitionRoutine = StartCoroutine(transition);
	}

	private IEnumerator HandleTransition(CameraTransition transition, Transform target, Vector3 point)
	{
		currentTransition = transition;
		isTransitioning = true;

		Vector3 startPosition = gameCameraTransform.position;
		Quaternion startRotation = gameCameraTransform.rotation;
		float startFieldOfView = gameCamera.fieldOfView;
		Quaternion endRotation = Quaternion.Euler(transition.EulerAngles);
		float startTime = Time.time;
		float factor = 0f;

		while (factor < 1f)
		{
			factor = transition.TotalTime > 0f ? Mathf.Clamp01((Time.time - startTime) / transition.TotalTime) : 1f;
			// Smooth start and end: the cosine curve runs from 0 to 1.
			float smoothFactor = 0.5f - Mathf.Cos(factor * Mathf.PI) * 0.5f;

			Vector3 focus = (target != null ? target.position : point) + transition.PositionOffset;
			Vector3 endPosition = focus - (endRotation * Vector3.forward) * transition.Distance;

			gameCameraTransform.position = Vector3.Lerp(startPosition, endPosition, smoothFactor);
			gameCameraTransform.rotation = Quaternion.Lerp(startRotation, endRotation, smoothFactor);
			gameCamera.fieldOfView = Mathf.Lerp(startFieldOfView, transition.FieldOfView, smoothFactor);

			transition.PercentageComplete = factor;
			if (cameraHider != null)
			{
				cameraHider.CheckHideableObjects();
			}

			if (factor < 1f)
			{
				yield return null;
			}
		}

		isTransitioning = false;
	}
	#endregion
}
