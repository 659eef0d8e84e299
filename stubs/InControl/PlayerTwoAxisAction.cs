// Stand-in for InControl.PlayerTwoAxisAction (the InControl gamepad plug-in): four actions read as one two-axis value.
using UnityEngine;

namespace InControl {
	public class PlayerTwoAxisAction {
		readonly PlayerAction negativeX;
		readonly PlayerAction positiveX;
		readonly PlayerAction negativeY;
		readonly PlayerAction positiveY;

		public PlayerTwoAxisAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY) {
			this.negativeX = negativeX;
			this.positiveX = positiveX;
			this.negativeY = negativeY;
			this.positiveY = positiveY;
		}

		/// <summary>
		/// Right minus left and up minus down, so holding left gives (-1, 0).
		/// </summary>
		public Vector2 Value {
			get { return new Vector2(positiveX.Value - negativeX.Value, positiveY.Value - negativeY.Value); }
		}
	}
}
