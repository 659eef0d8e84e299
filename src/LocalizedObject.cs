using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fills the UILabel on its object with the text stored under a key, formatted with arguments.
/// The text comes from the localization file folderPath/fileName; left empty, these name the
/// screen the label sits in, e.g. "UI/Popups" and "InventoryPopup" ("UI/Objects" and the nearest
/// interface object outside screens). A key left empty is the object's name in upper case. A
/// missing text shows the key. While disabled the label is left to other code.
/// </summary>
public class LocalizedObject : MonoBehaviour
{
	#region Inspector Variables

	[SerializeField]
	private string folderPath = string.Empty;

	[SerializeField]
	private string fileName = string.Empty;

	[SerializeField]
	private string objectName = string.Empty;

	#endregion

	#region Variables

	private UILabel label = null;
	private object[] arguments = null;

	#endregion

	#region Properties

	/// <summary>
	/// The key the label currently shows.
	/// </summary>
	public string ObjectName
	{
		get
		{
			if(string.IsNullOrEmpty(objectName)) {
				objectName = name.ToUpper();
			}

			return objectName;
		}
	}

	private UILabel Label
	{
		get
		{
			if(label == null) {
				label = GetComponent<UILabel>();
			}

			return label;
		}
	}

	#endregion

	#region Unity Methods

	void OnEnable()
	{
		Manager<LocalizationManager>.Instance.ActiveLocalizedObjects.Add(this);
		RefreshLabel();
	}

	void OnDisable()
	{
		Manager<LocalizationManager>.Instance.ActiveLocalizedObjects.Remove(this);
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// Shows the text of the key (an empty key keeps the current one) with the arguments filled in.
	/// </summary>
	public void UpdateLabel(string _objectName, params object[] _arguments)
	{
		if(!string.IsNullOrEmpty(_objectName)) {
			objectName = _objectName;
		}

		arguments = _arguments;
		RefreshLabel();
	}

	/// <summary>
	/// Shows the current key's text again, as after a change of language.
	/// </summary>
	public void RefreshLabel()
	{
		if(!enabled || Label == null) {
			return;
		}

		string text = GetString(ObjectName);
		Label.text = arguments != null && arguments.Length > 0 ? string.Format(text, arguments) : text;
	}

	/// <summary>
	/// The text stored under the key in this label's file, or the key itself when there is none.
	/// </summary>
	public string GetString(string key)
	{
		if(string.IsNullOrEmpty(fileName)) {
			FindFile();
		}

		LocalizationFile file = Manager<LocalizationManager>.Instance.AddLocalizationFile(new List<string>(folderPath.Split('/')), fileName);
		string text;
		return file.Objects.TryGetValue(key, out text) && !string.IsNullOrEmpty(text) ? text : key;
	}

	#endregion

	#region Private Methods

	/// <summary>
	/// Takes the screen (menu, popup, message, transition) above the label as its file, or else
	/// the nearest interface object.
	/// </summary>
	private void FindFile()
	{
		UIObject owner = null;

		for(Transform t = transform; t != null; t = t.parent) {
			UIObject uiObject = t.GetComponent<UIObject>();

			if(uiObject == null) {
				continue;
			}

			if(owner == null) {
				owner = uiObject;
			}

			string folder = uiObject is Message ? "Messages" : uiObject is Popup ? "Popups" : uiObject is Menu ? "Menus" : uiObject is Transition ? "Transitions" : null;

			if(folder != null) {
				folderPath = "UI/" + folder;
				fileName = uiObject.name;
				return;
			}
		}

		// An object made from a prefab takes the prefab's name, without the copy's "(Clone)".
		folderPath = "UI/Objects";
		fileName = (owner != null ? owner.name : name).Replace("(Clone)", string.Empty);
	}

	#endregion
}
