/*
 * Holds one button type's inspector colors and applies them to a sprite and a label. The sprite
 * takes the pressed or the normal color, and the label always takes the text color. Either target
 * may be null, and it is then skipped.
 */
using UnityEngine;

[System.Serializable]
public class ButtonColor
{
	#region Inspector Variables
	
	[SerializeField]
	private Button.Types type = Button.Types.LightBlueButton;
	
	[SerializeField]
	private Color color = Color.white;

	[SerializeField]
	private Color pressedColor = Color.white;

	[SerializeField]
	private Color textColor = Color.white;
	
	#endregion
	
	#region Properties
	
	/// <summary>
	/// Button matches entries against this type when it picks colors.
	/// </summary>
	public Button.Types Type
	{
		get
		{
			return type;
		}
		set
		{
			type = value;
		}
	}
	
	public Color Color
	{
		get
		{
			return color;
		}
		set
		{
			color = value;
		}
	}
	
	public Color PressedColor
	{
		get
		{
			return pressedColor;
		}
		set
		{
			pressedColor = value;
		}
	}

	public Color TextColor
	{
		get
		{
			return textColor;
		}
		set
		{
			textColor = value;
		}
	}

	#endregion

	#region Public Methods

	public void UpdateButton(UISprite sprite, UILabel label, bool isPressed = false)
	{
		if(sprite != null) {
			sprite.color = isPressed ? pressedColor : color;
		}

		if(label != null) {
			label.color = textColor;
		}
	}

	#endregion
}
