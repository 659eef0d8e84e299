using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Keeps the screens of the interface: the menus, popups, messages and transitions under the
/// scene's UIRoot, each found by its object's name. Of every group one object is current; Set
/// replaces it, Close frees it. The HUD parts (base objects, floaters, animations) are found under
/// the same root.
/// </summary>
public class MenuManager : Manager<MenuManager>
{
	#region Enumerations

	public enum TransitionTypes
	{
		None
	}

	/// <summary>
	/// What happens to the current object of the group: Disable closes it, Hide keeps it aside as
	/// Previous so it can be shown again.
	/// </summary>
	public enum DisableTypes
	{
		Disable,
		Hide
	}

	/// <summary>
	/// How the new object appears: Enable refreshes it, Show brings it back as it was hidden.
	/// </summary>
	public enum EnableTypes
	{
		Enable,
		Show
	}

	#endregion

	#region Nested Types

	/// <summary>
	/// The objects of one kind by name, with the one currently shown.
	/// </summary>
	public class Group<T> where T : UIObject
	{
		private Dictionary<string, T> objects = new Dictionary<string, T>();
		private T current = null;
		private T previous = null;
		private bool restorePrevious = false;

		public T Current
		{
			get
			{
				return current;
			}
		}

		/// <summary>
		/// The object hidden by the current one (DisableTypes.Hide).
		/// </summary>
		public T Previous
		{
			get
			{
				return previous;
			}
			set
			{
				previous = value;
			}
		}

		public bool Assigned
		{
			get
			{
				return current != null;
			}
		}

		public bool Exists(string id)
		{
			return objects.ContainsKey(id);
		}

		public T Get(string id)
		{
			T uiObject;
			return objects.TryGetValue(id, out uiObject) ? uiObject : null;
		}

		public bool Contains(UIObject uiObject)
		{
			return uiObject is T && objects.ContainsValue((T)uiObject);
		}

		public void Add(T uiObject)
		{
			objects[uiObject.name] = uiObject;
		}

		/// <summary>
		/// Takes the object out of the group, as when a one-time screen is destroyed.
		/// </summary>
		public void Remove(T uiObject)
		{
			objects.Remove(uiObject.name);

			if(current == uiObject) {
				current = null;
			}

			if(previous == uiObject) {
				previous = null;
			}
		}

		/// <summary>
		/// An empty id only frees the group's place.
		/// </summary>
		public void Set(string id, DisableTypes disableType, EnableTypes enableType, bool _restorePrevious)
		{
			T next = string.IsNullOrEmpty(id) ? null : Get(id);

			if(!string.IsNullOrEmpty(id) && next == null) {
				Debug.LogError(string.Format("[MenuManager] No {0} named {1}", typeof(T).Name, id));
				return;
			}

			if(current != null && current != next) {
				if(disableType == DisableTypes.Hide) {
					current.Hide();
					previous = current;
				} else {
					current.Disable();
				}
			}

			current = next;
			restorePrevious = _restorePrevious;

			if(current != null) {
				if(enableType == EnableTypes.Show) {
					current.Show();
				} else {
					current.Enable();
				}
			}
		}

		/// <summary>
		/// Disables the object; if it is the current one its place is freed, and a previous object
		/// hidden with restoring asked for comes back.
		/// </summary>
		public void Close(T uiObject)
		{
			uiObject.Disable();

			if(current != uiObject) {
				return;
			}

			current = null;

			if(restorePrevious && previous != null) {
				current = previous;
				previous = null;
				restorePrevious = false;
				current.Show();
			}
		}
	}

	#endregion

	#region Inspector Variables

	/// <summary>
	/// One entry per Button.Types; a button looks its colours up here.
	/// </summary>
	[SerializeField]
	private List<ButtonColor> buttonColors = new List<ButtonColor> {
		NewColor(Button.Types.LightBlueButton, new Color(21f / 255f, 241f / 255f, 254f / 255f)),
		NewColor(Button.Types.OrangeButton, new Color(252f / 255f, 167f / 255f, 1f / 255f)),
		NewColor(Button.Types.GreenButton, new Color(90f / 255f, 190f / 255f, 0f)),
		NewColor(Button.Types.FacebookButton, new Color(59f / 255f, 89f / 255f, 152f / 255f)),
		NewColor(Button.Types.InactiveButton, new Color(128f / 255f, 128f / 255f, 128f / 255f))
	};

	/// <summary>
	/// Text colours of the interface; the first is the item badge title's.
	/// </summary>
	[SerializeField]
	private List<ButtonColor> textColors = new List<ButtonColor> {
		NewColor(Button.Types.LightBlueButton, Color.white)
	};

	#endregion

	#region Variables

	private UIRoot root = null;

	private Group<Menu> menus = new Group<Menu>();
	private Group<Popup> popups = new Group<Popup>();
	private Group<Message> messages = new Group<Message>();
	private Group<Transition> transitions = new Group<Transition>();
	private Group<Popup> debugPopups = new Group<Popup>();
	private Group<Message> debugMessages = new Group<Message>();

	private BaseObjectMenu baseObjects = null;
	private FloaterObjects floaterObjects = null;
	private AnimationObjects animationObjects = null;

	#endregion

	#region Properties

	public UIRoot Root
	{
		get
		{
			return root;
		}
	}

	/// <summary>
	/// How much wider the screen is than the root's design width at the root's height; 1 on a
	/// screen of the design aspect.
	/// </summary>
	public float ResolutionFactor
	{
		get
		{
			return ((float)root.manualHeight * Screen.width / Screen.height) / root.DefaultWidth;
		}
	}

	public List<ButtonColor> ButtonColors
	{
		get
		{
			return buttonColors;
		}
	}

	public List<ButtonColor> TextColors
	{
		get
		{
			return textColors;
		}
	}

	public Group<Menu> Menus
	{
		get
		{
			return menus;
		}
	}

	public Group<Popup> Popups
	{
		get
		{
			return popups;
		}
	}

	public Group<Message> Messages
	{
		get
		{
			return messages;
		}
	}

	public Group<Transition> Transitions
	{
		get
		{
			return transitions;
		}
	}

	public Group<Popup> DebugPopups
	{
		get
		{
			return debugPopups;
		}
	}

	public Group<Message> DebugMessages
	{
		get
		{
			return debugMessages;
		}
	}

	/// <summary>
	/// A popup or message is up, so the world takes no touches.
	/// </summary>
	public bool PopupActive
	{
		get
		{
			return popups.Assigned || messages.Assigned;
		}
	}

	public bool MessageActive
	{
		get
		{
			return messages.Assigned;
		}
	}

	public InGameMenu InGameMenu
	{
		get
		{
			return menus.Get("InGameMenu") as InGameMenu;
		}
	}

	public WorldMapMenu WorldMapMenu
	{
		get
		{
			return menus.Get("WorldMapMenu") as WorldMapMenu;
		}
	}

	public InventoryPopup InventoryPopup
	{
		get
		{
			return popups.Get("InventoryPopup") as InventoryPopup;
		}
	}

	public QuickInventory QuickInventory
	{
		get
		{
			return InGameMenu.InventoryButton.QuickInventory;
		}
	}

	public QuickEquipment QuickEquipment
	{
		get
		{
			return InGameMenu.EquipmentButton.QuickEquipment;
		}
	}

	public BaseObjectMenu BaseObjects
	{
		get
		{
			return baseObjects;
		}
	}

	public FloaterObjects FloaterObjects
	{
		get
		{
			return floaterObjects;
		}
	}

	public AnimationObjects AnimationObjects
	{
		get
		{
			return animationObjects;
		}
	}

	#endregion

	#region Initialization

	/// <summary>
	/// Collects the screens under the UIRoot by type and name, initializes each and leaves them
	/// all closed until they are set.
	/// </summary>
	public override void Initialize()
	{
		base.Initialize();

		root = FindObjectOfType(typeof(UIRoot)) as UIRoot;

		List<UIObject> collected = new List<UIObject>();

		foreach(UIObject uiObject in root.GetComponentsInChildren<UIObject>(true)) {
			if(uiObject is DebugMessage) {
				debugMessages.Add((Message)uiObject);
			} else if(uiObject is Message) {
				messages.Add((Message)uiObject);
			} else if(uiObject is DebugPopup) {
				debugPopups.Add((Popup)uiObject);
			} else if(uiObject is Popup) {
				popups.Add((Popup)uiObject);
			} else if(uiObject is Menu) {
				menus.Add((Menu)uiObject);
			} else if(uiObject is Transition) {
				transitions.Add((Transition)uiObject);
			} else {
				continue;
			}

			collected.Add(uiObject);
		}

		baseObjects = Find<BaseObjectMenu>();
		floaterObjects = Find<FloaterObjects>();
		animationObjects = Find<AnimationObjects>();

		foreach(UIObject uiObject in collected) {
			uiObject.InitializeBase();
			uiObject.gameObject.SetActive(false);
		}

		baseObjects.InitializeBase();
		baseObjects.gameObject.SetActive(false);
		floaterObjects.InitializeBase();
		animationObjects.InitializeBase();
	}

	/// <summary>
	/// A colour entry with white text, pressed a fifth darker.
	/// </summary>
	private static ButtonColor NewColor(Button.Types type, Color color)
	{
		return new ButtonColor { Type = type, Color = color, PressedColor = new Color(color.r * 0.8f, color.g * 0.8f, color.b * 0.8f, color.a), TextColor = Color.white };
	}

	private T Find<T>() where T : UIObject
	{
		T[] found = root.GetComponentsInChildren<T>(true);
		return found.Length > 0 ? found[0] : null;
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// The object of the group T belongs to (menus, popups, messages, transitions, or the debug
	/// popups and messages) with the name id, or null.
	/// </summary>
	public T Get<T>(string id) where T : UIObject
	{
		Type type = typeof(T);

		if(typeof(DebugMessage).IsAssignableFrom(type)) {
			return debugMessages.Get(id) as T;
		} else if(typeof(Message).IsAssignableFrom(type)) {
			return messages.Get(id) as T;
		} else if(typeof(DebugPopup).IsAssignableFrom(type)) {
			return debugPopups.Get(id) as T;
		} else if(typeof(Popup).IsAssignableFrom(type)) {
			return popups.Get(id) as T;
		} else if(typeof(Menu).IsAssignableFrom(type)) {
			return menus.Get(id) as T;
		} else if(typeof(Transition).IsAssignableFrom(type)) {
			return transitions.Get(id) as T;
		}

		return null;
	}

	public UIObject Get(UIObject.ObjectTypes objectType, string id)
	{
		switch(objectType) {
		case UIObject.ObjectTypes.Menu:
			return menus.Get(id);
		case UIObject.ObjectTypes.Popup:
			return popups.Get(id);
		case UIObject.ObjectTypes.Message:
			return messages.Get(id);
		case UIObject.ObjectTypes.Transition:
			return transitions.Get(id);
		}

		return null;
	}

	/// <summary>
	/// Makes the named object the current one of its group (see DisableTypes and EnableTypes). With
	/// restorePrevious, closing it shows the object it hid again. An empty id closes the group's
	/// current object.
	/// </summary>
	public void Set<T>(string id, TransitionTypes transitionType = TransitionTypes.None, DisableTypes disableType = DisableTypes.Disable, EnableTypes enableType = EnableTypes.Enable, bool restorePrevious = false) where T : UIObject
	{
		Type type = typeof(T);

		if(typeof(DebugMessage).IsAssignableFrom(type)) {
			debugMessages.Set(id, disableType, enableType, restorePrevious);
		} else if(typeof(Message).IsAssignableFrom(type)) {
			messages.Set(id, disableType, enableType, restorePrevious);
		} else if(typeof(DebugPopup).IsAssignableFrom(type)) {
			debugPopups.Set(id, disableType, enableType, restorePrevious);
		} else if(typeof(Popup).IsAssignableFrom(type)) {
			popups.Set(id, disableType, enableType, restorePrevious);
		} else if(typeof(Menu).IsAssignableFrom(type)) {
			menus.Set(id, disableType, enableType, restorePrevious);
		} else if(typeof(Transition).IsAssignableFrom(type)) {
			transitions.Set(id, disableType, enableType, restorePrevious);
		}
	}

	/// <summary>
	/// Closes a popup or message (see Group.Close).
	/// </summary>
	public void Close(Popup popup)
	{
		if(debugMessages.Contains(popup)) {
			debugMessages.Close((Message)popup);
		} else if(messages.Contains(popup)) {
			messages.Close((Message)popup);
		} else if(debugPopups.Contains(popup)) {
			debugPopups.Close(popup);
		} else if(popups.Contains(popup)) {
			popups.Close(popup);
		} else {
			popup.Disable();
		}
	}

	/// <summary>
	/// Opens the page in the browser; the game is saved first unless told otherwise, since the
	/// player leaves it.
	/// </summary>
	public void OpenWebPage(string url, bool saveGame = true)
	{
		if(saveGame) {
			HandleData.SaveGame();
		}

		Application.OpenURL(url);
	}

	#endregion
}
