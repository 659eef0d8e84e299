/// <summary>
/// The easing curves AnimatedMesh moves and scales with: Linear is even, Hermite eases in and out,
/// Berp overshoots and springs back.
/// </summary>
public enum LerpTypes
{
	Linear,
	Hermite,
	Berp
}
