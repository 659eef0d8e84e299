/// <summary>
/// Whether a pooled interface object is in use (Occupied) or can be taken again (Free).
/// </summary>
public enum OccupationStates
{
	Free,
	Occupied
}
