using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the interface scripts. InitializeBase caches the transforms once; Initialize runs lazily
/// on the first Show/Enable, when the game data the object reads exists. Enabled follows the
/// object's own active state.
/// </summary>
public class UIObject : MonoBehaviour
{
	#region Enumerations

	/// <summary>
	/// The groups MenuManager keeps its screens in, for lookups by type and name.
	/// </summary>
	public enum ObjectTypes
	{
		Menu,
		Popup,
		Message,
		Transition
	}

	#endregion

	#region Variables

	protected Transform cachedTransform = null;
	protected Dictionary<string, Transform> cachedTransforms = new Dictionary<string, Transform>();
	protected OccupationStates occupationState = OccupationStates.Free;
	protected bool initialized = false;

	private bool headsUseDynamicMaterial = false;

	#endregion

	#region Properties

	public Transform CachedTransform
	{
		get
		{
			if(cachedTransform == null) {
				cachedTransform = transform;
			}

			return cachedTransform;
		}
	}

	public Dictionary<string, Transform> CachedTransforms
	{
		get
		{
			return cachedTransforms;
		}
	}

	public bool Enabled
	{
		get
		{
			return gameObject.activeSelf;
		}
	}

	/// <summary>
	/// Pooled objects (animations, score fields) are taken while occupied and reused once free.
	/// </summary>
	public bool IsOccupied
	{
		get
		{
			return occupationState == OccupationStates.Occupied;
		}
	}

	public bool IsFree
	{
		get
		{
			return occupationState == OccupationStates.Free;
		}
	}

	#endregion

	#region Initialization

	/// <summary>
	/// Runs once per object, before it is first shown; subclasses add their cached transforms
	/// after calling the base.
	/// </summary>
	public virtual void InitializeBase()
	{
		cachedTransform = transform;
	}

	/// <summary>
	/// Runs once, on the first Show or Enable.
	/// </summary>
	protected virtual void Initialize()
	{
		initialized = true;
	}

	/// <summary>
	/// Fills the list up to the count with copies of the prefab under the parent, each initialized.
	/// Objects already in the list are kept, so a later call with a larger count only adds the
	/// missing ones. The names carry the index, which keeps a sorted grid in creation order.
	/// </summary>
	protected void InitializeObjects<T>(List<T> objects, int count, GameObject prefab, Transform parent, Vector3 offset = default(Vector3)) where T : UIObject
	{
		for(int i = objects.Count; i < count; i++) {
			objects.Add(InitializeObject(prefab, string.Format("{0:00}_{1}", i, prefab.name), parent, offset) as T);
		}
	}

	/// <summary>
	/// Creates one copy of the prefab under the parent at the local offset, runs its
	/// InitializeBase and returns its UIObject.
	/// </summary>
	protected UIObject InitializeObject(GameObject prefab, string objectName, Transform parent, Vector3 offset = default(Vector3))
	{
		GameObject instance = (GameObject)Instantiate(prefab);
		instance.name = objectName;
		instance.transform.SetParent(parent, false);
		instance.transform.localPosition = offset;
		instance.transform.localScale = Vector3.one;

		UIObject uiObject = instance.GetComponent<UIObject>();
		if(uiObject != null) {
			uiObject.InitializeBase();
		}

		return uiObject;
	}

	/// <summary>
	/// Renumbers the objects' names in list order (keeping the part after the index), so a grid
	/// sorted by name shows them in the list's order.
	/// </summary>
	protected void UpdateObjectNames<T>(List<T> objects) where T : UIObject
	{
		for(int i = 0; i < objects.Count; i++) {
			string objectName = objects[i].name;
			int split = objectName.IndexOf('_');
			objects[i].name = string.Format("{0:00}_{1}", i, split >= 0 ? objectName.Substring(split + 1) : objectName);
		}
	}

	/// <summary>
	/// Caches the male and female head objects under "Object", shown by UpdateHeads for
	/// headgear. With a dynamic material the heads take the shared "DYNAMIC" material on each
	/// update.
	/// </summary>
	protected void InitializeHeads(bool useDynamicMaterial)
	{
		headsUseDynamicMaterial = useDynamicMaterial;
		cachedTransforms.Add("HeadMale", cachedTransforms["Object"].FindChild("HeadMale"));
		cachedTransforms.Add("HeadFemale", cachedTransforms["Object"].FindChild("HeadFemale"));
	}

	#endregion

	#region Visibility

	/// <summary>
	/// Shows the object as it is; the first call runs Initialize.
	/// </summary>
	public virtual void Show()
	{
		if(!initialized) {
			Initialize();
			initialized = true;
		}

		gameObject.SetActive(true);
	}

	/// <summary>
	/// Hides the object and keeps its state, so Show brings it back unchanged.
	/// </summary>
	public virtual void Hide()
	{
		gameObject.SetActive(false);
	}

	public virtual void Enable()
	{
		Show();
	}

	public virtual void Disable()
	{
		Hide();
	}

	/// <summary>
	/// Redraws the object from current data.
	/// </summary>
	public virtual void Refresh()
	{
	}

	/// <summary>
	/// Returns a pooled object to its empty state.
	/// </summary>
	public virtual void Clear()
	{
	}

	public virtual void UpdateDragCamera()
	{
	}

	public virtual void UpdateResolution()
	{
	}

	#endregion

	#region Helpers

	/// <summary>
	/// Changes the active state only when it differs, so an unchanged object gets no
	/// OnEnable/OnDisable.
	/// </summary>
	protected void SetActive(GameObject target, bool state)
	{
		if(target.activeSelf != state) {
			target.SetActive(state);
		}
	}

	/// <summary>
	/// Moves the target and all its children to this object's layer, so a 3D preview is drawn by
	/// the interface camera.
	/// </summary>
	protected void SetLayer(GameObject target)
	{
		target.layer = gameObject.layer;

		foreach(Transform child in target.transform) {
			SetLayer(child.gameObject);
		}
	}

	/// <summary>
	/// Shows the head matching the item's headgear; a null item hides both.
	/// </summary>
	protected void UpdateHeads(Item item)
	{
		SetActive(cachedTransforms["HeadMale"].gameObject, item != null && item.CurrentStage.IsMaleHeadgear);
		SetActive(cachedTransforms["HeadFemale"].gameObject, item != null && item.CurrentStage.IsFemaleHeadgear);

		if(headsUseDynamicMaterial) {
			cachedTransforms["HeadMale"].GetComponent<Renderer>().sharedMaterial = GameResources.Materials["DYNAMIC"];
			cachedTransforms["HeadFemale"].GetComponent<Renderer>().sharedMaterial = GameResources.Materials["DYNAMIC"];
		}
	}

	protected bool IsTouchOrMouseInteractionAllowed()
	{
		return Manager<GameManager>.Instance.InputSystem.IsTouchOrMouseInteractionAllowed();
	}

	#endregion
}
