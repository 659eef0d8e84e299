/*
 * Generic base for singleton managers, where T is the concrete subclass so that Instance returns
 * the right type. It also gives subclasses a named URL table with WWW requests, a coroutine that
 * waits out a popup, and save-data hooks. SetData(Hashtable) installs a table and then calls the
 * overridable SetData(), while GetData copies the table into a larger one under the class name.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class Manager<T> : MonoBehaviour where T : Manager<T> {
	private static T instance = null;
	/// <summary>
	/// Finds the instance in the scene on first access and caches it; returns null if the scene
	/// holds none.
	/// </summary>
	public static T Instance {
		get {
			if(instance == null) {
				instance = FindObjectOfType(typeof(T)) as T;
				className = typeof(T).ToString();
			}
			return instance;
		}
	}
	
	protected static string className = "";

	protected bool initialized = false;
	public bool Initialized { get { return initialized; } }

	protected Dictionary<string, string> urls = new Dictionary<string, string>();

	/// <summary>
	/// Static in a generic class, so each closed Manager&lt;T&gt; has its own table, which
	/// subclasses use through Manager&lt;T&gt;.saveData.
	/// </summary>
	protected static Hashtable saveData = new Hashtable();

	public virtual void Initialize() {
		if(instance == null) {
			instance = FindObjectOfType(typeof(T)) as T;
			className = typeof(T).ToString();
		}

		initialized = true;
	}

	public virtual void NewGame() {
	}

	#region WWW
	/// <summary>
	/// Dictionary.Add throws if id is already registered.
	/// </summary>
	protected void AddURL(string id, string fileName, string extension = ".php") {
		urls.Add(id, string.Format("https://server.example/CP/PHP/{0}{1}", fileName, extension));
	}

	/// <summary>
	/// With form parameters the request is sent as a POST form, otherwise as a GET.
	/// </summary>
	protected WWW CreateConnection(string id, Dictionary<string, object> formParameters = null) {
		if(formParameters != null) {
			WWWForm form = new WWWForm();
			form.Create(formParameters, true);

			return new WWW(urls[id], form);
		} else {
			return new WWW(urls[id]);
		}
	}

	protected virtual bool HasError(WWW www, string errorType = null, bool handlePersistant = true) {
		if(!string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(errorType)) {
			Debug.LogError(errorType + ": " + www.error);
		}

		return !string.IsNullOrEmpty(www.error);
	}
	#endregion

	#region Interface
	/// <summary>
	/// Shows the popup, then yields until no popup is assigned.
	/// </summary>
	public virtual IEnumerator HandlePopup(string id) {
		Manager<MenuManager>.Instance.Set<Popup>(id, MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);

		while(Manager<MenuManager>.Instance.Popups.Assigned) {
			yield return new WaitForSeconds(Time.deltaTime);
		}
	}
	#endregion

	#region SaveData
	public virtual void SetData(Hashtable _saveData) {
		saveData = _saveData;
		SetData();
	}

	protected virtual void SetData() {

	}

	/// <summary>
	/// Writes nothing when the table is not filled; className is set by the first Instance or
	/// Initialize lookup.
	/// </summary>
	public virtual void GetData(Hashtable data) {
		if(saveData.IsFilled()) {
			data.Set(className, saveData);
		}
	}

	public virtual void Clear() {
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	#endregion
}
