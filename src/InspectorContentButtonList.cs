/*
 * Builds one button per id string, keyed by that id, and tracks which button is currently selected
 * by reference.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class InspectorContentButtonList
{
	[SerializeField] 	private InspectorContentButton selected;
	[SerializeField] 	private Dictionary<string, InspectorContentButton> buttons = new Dictionary<string, InspectorContentButton>();
	
	/// <summary>
	/// Each button's index is its position in the argument list, and the first id becomes the
	/// selection, so ("A","B") selects A at index 0. With no ids the selection stays null, and a
	/// repeated id makes Dictionary.Add throw.
	/// </summary>
	public InspectorContentButtonList (params string[] ids){
		for (int i=0; i<ids.Length; i++){
			buttons.Add(ids[i], new InspectorContentButton(ids[i], i));
			
			if (selected == null){
				selected = buttons[ids[i]];
			}
		}
	}
	
	public Dictionary<string, InspectorContentButton> Buttons
	{
		get {return buttons;}
	}
	
	public InspectorContentButton Selected
	{
		get{ return selected; }
		set{ selected = value; }
	}
	
	public bool IsSelected(string id)
	{
		// Compares by reference against the stored button, so an unknown id is false rather than
		// throwing.
		return buttons.ContainsKey(id) ? selected == buttons[id] : false;
	}
}
