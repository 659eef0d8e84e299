/// <summary>
/// Only lowercase a, e, i, o and u count; uppercase returns false.
/// </summary>
public static class CharExtensions {
	public static bool IsVowel(this char mChar) {
		return mChar == 'a' ||
			mChar == 'e' ||
			mChar == 'i' ||
			mChar == 'o' ||
			mChar == 'u';
	}
}
