using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A picture puzzle with a button on each missing piece. Tapping a button places one puzzle piece
/// from the inventory there; with every piece placed the puzzle is complete.
/// </summary>
public class PuzzlePopup : Popup
{
	#region Constants

	private const string PUZZLE_PIECE_ID = "PUZZLE_PIECE";

	#endregion

	#region Variables

	private List<PuzzleButton> puzzleButtons = new List<PuzzleButton>();
	private List<PuzzleButton> placedButtons = new List<PuzzleButton>();

	#endregion

	#region Initialization

	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("Puzzle", cachedTransforms["PopupPanel"].FindChild("Content/Puzzle"));

		puzzleButtons.AddRange(cachedTransforms["Puzzle"].GetComponentsInChildren<PuzzleButton>(true));
		puzzleButtons.HandleAction(b => b.InitializeBase());
	}

	#endregion

	#region Visibility

	/// <summary>
	/// Only the pieces not placed yet show a button.
	/// </summary>
	public override void Enable()
	{
		base.Enable();

		puzzleButtons.HandleAction(b => b.UpdateActive(!placedButtons.Contains(b)));
	}

	#endregion

	#region Puzzle

	/// <summary>
	/// Places a piece on the button's spot when the player holds one: the piece leaves the
	/// inventory and true lets the button play its animation. Without a piece nothing happens.
	/// </summary>
	public bool RemovePuzzleButton(PuzzleButton puzzleButton)
	{
		ItemCollection inventory = Manager<GameManager>.Instance.ItemSystem.Inventory;
		Item puzzlePiece = inventory.Objects.Find(i => i.ID == PUZZLE_PIECE_ID);

		if (placedButtons.Contains(puzzleButton) || puzzlePiece == null)
		{
			return false;
		}

		inventory.RemoveObject(puzzlePiece, 1, true);
		placedButtons.Add(puzzleButton);

		HandleData.SaveGame();

		return true;
	}

	#endregion
}
