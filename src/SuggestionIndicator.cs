/*
 * Picks which equipment to suggest to the player and places the suggestion indicator on that
 * item's target tile. Outside tool mode and with equipment owned, it refreshes the action location
 * of every equipment item only when something relevant changed. It then takes the suggestable
 * items in ascending priority index and shows the first through the quick equipment menu.
 * Otherwise the suggestion is cleared and the target falls to the origin. Suggestion floaters are
 * animated suggested-equipment buttons keyed by the item ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SuggestionIndicator : AreaIndicator {
	private Item suggestedEquipment;
	private Vector3 lastCharPos;
	private Vector3 lastClickPos;
	/// <summary>
	/// Set by UpdateSuggestions to force one recompute of action locations on the next Update.
	/// </summary>
	private bool doUpdate;
	
	public SuggestionIndicator(Transform _indicator, Character _character, bool _hasFloaters, bool _hasMovableFloater = true, ButtonFloater.ButtonFloaterTypes _buttonFloaterType = ButtonFloater.ButtonFloaterTypes.None, Dictionary<string, Entity> _targets = null) : base(_indicator, _character, _hasFloaters, _buttonFloaterType, _hasMovableFloater, _targets) {
	}
	
	public override void Update(Vector3 _targetArea = default(Vector3)) {
		if (!IsTouchOrMouseInteractionAllowed()) {
			return;
		}
		showIndicator = true;
		if (Manager <MenuManager>.Instance.InGameMenu.MenuMode != InGameMenu.MenuModes.ToolMode && !Manager <MenuManager>.Instance.InGameMenu.EquipmentButton.Updating && Manager <GameManager>.Instance.ItemSystem.Equipment.Objects.IsFilled() && !Manager <GameManager>.Instance.Player.IsInactive) {
			// Recomputes only when the character moved or is rotating, the input position changed,
			// a touch ended, the suggested item is a catching tool, or a refresh was requested.
			if (lastCharPos != character.CenterPosition || character.IsRotating || lastClickPos != Manager <GameManager>.Instance.InputSystem.InputPosition || Manager <GameManager>.Instance.InputSystem.TouchEnded() || (suggestedEquipment != null && suggestedEquipment.CurrentStage.EquipmentData.Action == ItemEquipmentData.Actions.Catching) || doUpdate) {
				Manager <GameManager>.Instance.ItemSystem.Equipment.Objects.ForEach((i) => {
					// Uses the last clicked tile as origin when one is set, since a zero vector
					// means none; otherwise the character's position is used.
					GridData.UpdateActionLocation(character.WorldLayer, Manager <GameManager>.Instance.Player.Controls.LastClickedTile != Vector3.zero ? Manager <GameManager>.Instance.Player.Controls.LastClickedTile : character.CachedTransform.position, Vector3.zero, i, true);
				});
				lastCharPos = character.CenterPosition;
				lastClickPos = Manager <GameManager>.Instance.InputSystem.InputPosition;
				doUpdate = false;
			}
			List<Item> avaliableEquipment = Manager <GameManager>.Instance.ItemSystem.Equipment.Objects.FindAll(i => i.CurrentStage.EquipmentData.IsSuggestable);
			// A lower priority index sorts first, so with indices 3 and 1 the item with index 1 is
			// suggested.
			avaliableEquipment.Sort(SortByPriority);
			_targetArea = avaliableEquipment.IsFilled() ? avaliableEquipment[0].CurrentStage.EquipmentData.AvailableTarget : Vector3.zero;
			// When the clicked tile or the candidate target is farm ground, the suggestion is
			// dropped unless both are the same tile.
			if ((Manager <GameManager>.Instance.Player.World3D.WorldData.IsFarmGroundAt((int) Manager <GameManager>.Instance.Player.Controls.LastClickedTile.x, (int) Manager <GameManager>.Instance.Player.Controls.LastClickedTile.z) || Manager <GameManager>.Instance.Player.World3D.WorldData.IsFarmGroundAt((int) _targetArea.x, (int) _targetArea.z)) && !GridData.IsSameTile(_targetArea, Manager <GameManager>.Instance.Player.Controls.LastClickedTile)) {
				_targetArea = ResetButton();
			}
			else if (FloaterObject.MovingFloaterObject != null) {
				_targetArea = ResetButton();
			}
			else {
				_targetArea = avaliableEquipment.IsFilled() ? UpdateButton(avaliableEquipment[0]) : ResetButton();
			}
		}
		else{
			_targetArea = ResetButton();
		}
		// Hidden when it would overlap the drop indicator's target or lie on water, though the
		// target is still passed to the base update.
		if (Manager <GameManager>.Instance.Player.AreaIndicators.DropIndicator.TargetArea == _targetArea || Manager <GameManager>.Instance.ExteriorWorldData.IsWaterAt(Mathf.RoundToInt(_targetArea.x), Mathf.RoundToInt(_targetArea.z))) {
			showIndicator = false;
		}
		base.Update(_targetArea);
	}
	
	private Vector3 UpdateButton(Item item) {
		Manager <MenuManager>.Instance.QuickEquipment.UpdateSuggested(item);
		suggestedEquipment = item;
		return item.CurrentStage.EquipmentData.AvailableTarget;
	}
	
	private Vector3 ResetButton() {
		Manager <MenuManager>.Instance.QuickEquipment.UpdateSuggested(null, false);
		suggestedEquipment = null;
		return Vector3.zero;
	}
	
	protected override void UpdateTarget() {
		if (targetArea != Vector3.zero && suggestedEquipment != null) {
			ObjectTileData data = character.World3D.WorldData.GetObjectTileDataLayer(targetArea, character.WorldLayer);
			// Uses the entity on the target tile as the floater owner when there is one, else the
			// suggested item itself.
			Entity entity = data != null && data.EntityObject != null ? data.EntityObject : suggestedEquipment;
			UpdateTarget(suggestedEquipment.Data.ID, entity);
			// An interaction floater under this entity's property name that belongs to another
			// entity is replaced by a suggested floater for this one, if the entity is
			// interactable.
			if (Manager <GameManager>.Instance.Player.AreaIndicators.InteractionIndicator.Floaters.ContainsKey(entity.PropertyName) && Manager <GameManager>.Instance.Player.AreaIndicators.InteractionIndicator.Floaters[entity.PropertyName].Entity != entity && entity.Interactable) {
				Manager <GameManager>.Instance.Player.AreaIndicators.InteractionIndicator.Floaters[entity.PropertyName] = base.GetButtonFloater(entity.PropertyName, entity, true);
			}
			if (Floater.Type == FloaterObjects.FloaterTypes.StaticButtonFloater) {
				((StaticButtonFloater) Floater).UpdateItem(suggestedEquipment);
			}
		}
		else{
			base.UpdateTarget();
		}
	}
	
	protected override ButtonFloater GetButtonFloater(string id, Entity entity, bool suggested = false) {
		// Ignores id and suggested: the key is always the suggested item's ID, so
		// suggestedEquipment must be set before this is called.
		return entity.FloaterData.Add(FloaterObjects.FloaterTypes.AnimatedButtonFloater, suggestedEquipment.Data.ID, ButtonFloater.ButtonFloaterTypes.SuggestedEquipment, true, false) as ButtonFloater;
	}
	
	public void UpdateSuggestions() {
		doUpdate = true;
	}
	private int SortByPriority(Item a, Item b) {
		return a.CurrentStage.EquipmentData.PriorityIndex.CompareTo(b.CurrentStage.EquipmentData.PriorityIndex);
	}
}
