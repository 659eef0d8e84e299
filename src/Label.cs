using UnityEngine;

/// <summary>
/// Styles the UILabel on the same object by state: each state has its own text colour, set in
/// the inspector.
/// </summary>
public class Label : MonoBehaviour
{
	public enum States
	{
		Points,
		Inactive
	}

	[SerializeField]
	private Color pointsColor = Color.white;

	[SerializeField]
	private Color inactiveColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	public void UpdateState(States state)
	{
		GetComponent<UILabel>().color = state == States.Points ? pointsColor : inactiveColor;
	}
}
