/*
 * Colors and offsets a UI button from its type and state, looking up a ButtonColor entry in the
 * menu manager's list on each enable or update. Active uses the type's colors, Inactive uses the
 * InactiveButton entry, and Pressed uses the type's pressed color and also shifts the shadow and
 * label. In edit mode only the colors change. In play mode the shadow and label rest positions are
 * captured once and restored before each state is drawn.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Button : UIObject
{
	#region Enumerations

	public enum Types
	{
		LightBlueButton,
		OrangeButton,
		GreenButton,
		FacebookButton,
		InactiveButton
	}

	public enum States
	{
		Active,
		Inactive,
		Pressed,
		// Other screens name the same states after the enabled/disabled look.
		Default = Active, Normal = Active, Enabled = Active, Hover = Active, Disabled = Inactive
	}

	#endregion

	#region Inspector Variables

	[SerializeField]
	private bool isStatic = false;

	[SerializeField]
	private Types type = Types.LightBlueButton;

	[SerializeField]
	private UISprite background = null;

	[SerializeField]
	private UISprite backgroundShadow = null;

	private Vector3 baseShadowPosition = Vector3.zero;

	[SerializeField]
	private UILabel label = null;
	
	[SerializeField]
	private Vector3 pressedLabelOffset = new Vector3(0.0f, 2.0f, 0.0f);
	
	private Vector3 baseLabelOffset = Vector3.zero;

	#endregion
	
	#region Variables
	
	private States state = States.Active;

	#endregion

	#region Properties

	public bool IsActive
	{
		get
		{
			return state == States.Active;
		}
	}

	#endregion
	
	#region UIObject Overrides
	
	public override void InitializeBase()
	{
		base.InitializeBase();
	}
	
	#endregion
	
	#region Event Handlers
	
	void OnEnable()
	{
		UpdateGraphics();
	}
	
	#endregion
	
	#region Private Methods

	public void UpdateType(Types type)
	{
		this.type = type;

		UpdateGraphics();
	}

	public void UpdateState(States state)
	{
		this.state = state;

		UpdateGraphics();
	}

	private void UpdateGraphics()
	{
		if(Application.isPlaying) {
			// A zero shadow position means the rest positions have not been captured yet, so they
			// are read on the first play-mode update.
			if(baseShadowPosition == Vector3.zero) {
				baseShadowPosition = backgroundShadow.cachedTransform.localPosition;
				baseLabelOffset = label.cachedTransform.localPosition;
			}

			backgroundShadow.cachedTransform.localPosition = baseShadowPosition;
			label.cachedTransform.localPosition = baseLabelOffset;
		}

		switch(state) {
		case States.Active:
			//Type Color
			Manager<MenuManager>.Instance.ButtonColors.Find(c => {
				return c.Type == type;
			}).UpdateButton(background, label);
			break;
		case States.Inactive:
			//Inactive Color
			Manager<MenuManager>.Instance.ButtonColors.Find(c => {
				return c.Type == Types.InactiveButton;
			}).UpdateButton(background, label);
			break;
		case States.Pressed:
			//Pressed Color
			Manager<MenuManager>.Instance.ButtonColors.Find(c => {
				return c.Type == type;
			}).UpdateButton(background, label, true);

			// Pressed mirrors the shadow through the button's origin and nudges the label. A
			// shadow at (0,-2,0) moves to (0,2,0), and with the default offset a label at (0,0,0)
			// moves to (0,2,0).
			backgroundShadow.cachedTransform.localPosition = baseShadowPosition * -1.0f;
			label.cachedTransform.localPosition = baseLabelOffset + pressedLabelOffset;
			break;
		}

		//If button is marked as static, then it is pre-prepared and the script doesn't need to be added to prefab
		if(isStatic) {
			background = null;
			label = null;
			DestroyImmediate(this);
		}
	}

	#endregion
}
