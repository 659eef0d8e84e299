/*
 * Hides tagged objects near the camera during camera transitions and shows them again once they
 * fall outside range. Objects are registered in visibleObjects by AddObject; each
 * CheckHideableObjects call derives a horizontal threshold from the current transition's progress,
 * moves close visible objects to hiddenObjects after deactivating them, then reactivates hidden
 * ones that are now far enough away. Destroyed objects are dropped from both lists as they are
 * met.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraHider : MonoBehaviour
{
    #region DECLARATIONS
    /// <summary>
    /// Objects whose position is this far or more below the camera are never hidden.
    /// </summary>
    private const float heightThreshold = 6.0f;
    /// <summary>
    /// Compared against the squared horizontal distance, so the full value 10 corresponds to a
    /// radius of about 3.16.
    /// </summary>
    private const float xzThreshold = 10.0f;

    private Transform _transform;
    private List<Transform> hiddenObjects = new List<Transform>();
    private List<Transform> visibleObjects = new List<Transform>();

    private float xzActualThreshold;
    private Vector3 difference = Vector3.zero;
    #endregion

    #region UNITY FUNCTIONS
    private void Awake()
    {
        _transform = transform;
    }
    #endregion

    #region CUSTOM FUNCTIONS
    /// <summary>
    /// Only objects tagged "CameraHideable" are tracked; others are silently ignored.
    /// </summary>
    public void AddObject(Transform hideableObject)
    {
        if (hideableObject.tag == "CameraHideable")
        {
            visibleObjects.SafelyAdd(hideableObject);
        }
    }

    public void RemoveObject(Transform hideableObject)
    {
        if (hideableObject.tag == "CameraHideable")
        {
            visibleObjects.SafelyRemove(hideableObject);
        }
    }

    public void CheckHideableObjects()
    {
        // Without a hiding transition the lists are left untouched, so hidden objects stay hidden
        // until a later hiding transition reaches them.
        if (Manager<GameManager>.Instance.CameraSystem.CurrentTransition.HidesNearbyObjects)
        {
            if (Manager<GameManager>.Instance.CameraSystem.CurrentTransition.ZoomsIn)
            {
                // Zooming in grows the threshold with progress, e.g. 40% complete gives 4; zooming
                // out shrinks it instead.
                xzActualThreshold = Manager<GameManager>.Instance.CameraSystem.CurrentTransition.PercentageComplete * xzThreshold;
            }
            else
            {
                xzActualThreshold = (1f - Manager<GameManager>.Instance.CameraSystem.CurrentTransition.PercentageComplete) * xzThreshold;
            }
        }
        else
        {
            return;
        }

        for (var i = 0; i < visibleObjects.Count; i++)
        {
            if (visibleObjects[i] == null)
            {
                visibleObjects.Remove(visibleObjects[i]);
                // Stepping back after removal keeps the loop from skipping the element that
                // shifted into this index.
                i--;
                continue;
            }

            difference = _transform.position - visibleObjects[i].position;

            // Objects on layer 27 are skipped when the transition ignores buildings, leaving them
            // in their current state.
            if (visibleObjects[i].gameObject.layer == 27 && Manager<GameManager>.Instance.CameraSystem.CurrentTransition.IgnoreBuildings)
            {
                continue;
            }

            if (difference.x * difference.x + difference.z * difference.z < xzActualThreshold && difference.y < heightThreshold)
            {
                if (visibleObjects[i].gameObject.activeInHierarchy)
                {
                    visibleObjects[i].gameObject.SetActive(false);
                    hiddenObjects.Add(visibleObjects[i]);
                    visibleObjects.Remove(visibleObjects[i]);
                    i--;
                }
            }
        }

        for (var i = 0; i < hiddenObjects.Count; i++)
        {
            if (hiddenObjects[i] == null)
            {
                hiddenObjects.Remove(hiddenObjects[i]);
                i--;
                continue;
            }

            difference = _transform.position - hiddenObjects[i].position;

            // Reappears once outside the horizontal threshold or more than 6 units below the
            // camera; only objects still inactive are moved back.
            if (difference.x * difference.x + difference.z * difference.z >= xzActualThreshold || difference.y > heightThreshold)
            {
                if (hiddenObjects[i].gameObject.activeInHierarchy == false)
                {
                    hiddenObjects[i].gameObject.SetActive(true);

                    visibleObjects.Add(hiddenObjects[i]);
                    hiddenObjects.Remove(hiddenObjects[i]);
                    i--;
                }
            }
        }
    }
    #endregion
}
