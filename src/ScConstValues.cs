/// <summary>
/// Constant values shared by the time conversions.
/// </summary>
public static class ScConstValues {
	public const int numSecondsInMinute = 60;
	public const int numSecondsInHour = 60 * numSecondsInMinute;
	public const int numSecondsInDay = 24 * numSecondsInHour;
}
