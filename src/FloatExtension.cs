/// <summary>
/// Clamp and sign tests for floats: Max caps a value at maximum and Min raises it to minimum, each
/// returning the result; IsNeutral checks exact equality with zero.
/// </summary>
public static class FloatExtension {
	public static float Max(this float mFloat, float maximum) {
		float finalValue = (mFloat > maximum) ? maximum : mFloat;
		mFloat = finalValue;
		return finalValue;
	}
	
	public static float Min(this float mFloat, float minimum) {
		float finalValue = (mFloat < minimum) ? minimum : mFloat;
		mFloat = finalValue;
		return finalValue;
	}
	
	public static bool IsPositive(this float mFloat) {
		return mFloat > 0.0f;
	}
	
	public static bool IsNeutral(this float mFloat) {
		return mFloat.Equals(0.0f);
	}
	
	public static bool IsNegative(this float mFloat) {
		return mFloat < 0.0f;
	}
}
