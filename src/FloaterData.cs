using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-entity record of floating labels and buttons, keyed by ID, with button floaters kept sorted
/// by type.
/// </summary>
public class FloaterData {

		// Private Properties/
		private Entity entity;
		private Dictionary<string, FloaterObject> floaters = new Dictionary<string, FloaterObject>(); 
		private List<ButtonFloater> buttonFloaters = new List<ButtonFloater>(); 

		public FloaterData(Entity _entity){ entity = _entity; }

		// Getters/
		public Dictionary<string, FloaterObject> Floaters {get{ return floaters; }}
		public List<ButtonFloater> ButtonFloaters { get { return buttonFloaters;}}

		// Defualt Functions/

		/// <param name="floaterType">Floater type.</param>
		/// <param name="id">the floaters ID and the name of the gameobject being instantiated</param>
		public FloaterObject Add(FloaterObjects.FloaterTypes floaterType, string id, ButtonFloater.ButtonFloaterTypes buttonFloaterType = 0, bool suggested = false, bool returnExistingFloater = false) {

			// Check if floater exist already/
			FloaterObject floater = Manager<MenuManager>.Instance.FloaterObjects.GetFloater(floaterType, id, entity, buttonFloaterType, suggested);
			// A null floater from the pool means nothing is tracked for this entity.
			if (floater == null) { return null; }
			floater.name = id;
			// The pooled floater's own type wins over the requested one for the switch below.
			floaterType = floater.Type;

			// Updating list of Floaters in right order
			if(floater.IsButtonFloaterType && !buttonFloaters.Contains(floater as ButtonFloater)){
				buttonFloaters.Add(floater as ButtonFloater);
				buttonFloaters.Last().ButtonFloaterType = buttonFloaterType;
				buttonFloaters.Sort(SortByButtonFloaterType);
			}

			// Update item and position:
			floater.UpdateFloater(entity, entity.CenterPosition);
			switch (floaterType) {
				case FloaterObjects.FloaterTypes.BasicFloater: { (floater as BasicFloater).UpdateMesh(id); break; }
				// The StaticButtonFloater case indexes the item resources by id, which throws if
				// the id is not an item.
				case FloaterObjects.FloaterTypes.StaticButtonFloater: { (floater as StaticButtonFloater).UpdateItem(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[id].Component); break; }
			}

			// Return is Floater already exsits:
			id = floater.ID;
			// A duplicate is still updated and placed first, but not re-enabled or re-added.
			if (floaters.ContainsKey(id)) { return returnExistingFloater ? Floaters[id] : null; }

			// Enable floater:
			if (!floater.Enabled) { floater.Enable(); }

			// Otherwise - Add it to the library!!
			floaters.Add(id, floater);
			return floater;
		}

		/// <summary>
		/// Compare class function used to sort button floaters base on they priorty when added to the FloaterData class/
		/// </summary>
		private int SortByButtonFloaterType(ButtonFloater a, ButtonFloater b){
			return ((int)a.ButtonFloaterType).CompareTo((int)b.ButtonFloaterType);
		}

		public void Remove(string id, bool destroy) {
			if (floaters.ContainsKey(id)) {
				// The button list is cleared before the dictionary entry, and the pool entry is
				// destroyed only on request.
				buttonFloaters.SafelyRemove(floaters[id] as ButtonFloater);
				if (destroy) { Manager<MenuManager>.Instance.FloaterObjects.Remove(floaters[id]); }
				floaters.Remove(id);
			}
		}

		/// <summary>
		/// Updates all floater positions and component logic in 1 grouped list,
		/// trimming extra update calls.
		/// </summary>
		public void UpdateFloaterPositions() {
			foreach (FloaterObject floater in floaters.Values){
				// All floaters take the entity's transform position, not CenterPosition as on add.
				floater.WorldPosition = entity.CachedTransform.position;
				floater.UpdatePosition(true);
			}
		}
	}
