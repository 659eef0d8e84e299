/*
 * Checks HandleData's text parsers, which each take a fallback first and the saved text second;
 * the pairs show when the text wins and when the fallback comes back.
 */
using UnityEngine;
using Xunit;

public class SaveValuesTests {
	[Fact]
	public void SavedTextParsesBackOrFallsBack() {
		// Numbers are rounded, and a half goes to the even integer: 3.6 gives 4 but 2.5 gives 2.
		Assert.Equal(4, HandleData.StringToInt(0, "3.6"));
		Assert.Equal(2, HandleData.StringToInt(0, "2.5"));
		Assert.Equal(7, HandleData.StringToInt(7, ""));
		Assert.True(HandleData.StringToBool(false, "True"));
		// "yes" gives false, not the fallback; only null keeps it.
		Assert.False(HandleData.StringToBool(true, "yes"));
		Assert.True(HandleData.StringToBool(true, null));
	}

	[Fact]
	public void EnumsNeedTheirExactNameAndVectorsTheirCount() {
		Assert.Equal(Currency.Types.Pearls, HandleData.StringToEnum(Currency.Types.Gems, "Pearls"));
		// Enum names match case for case, so "pearls" falls back to Gems.
		Assert.Equal(Currency.Types.Gems, HandleData.StringToEnum(Currency.Types.Gems, "pearls"));
		Assert.Equal(new Vector3(1f, 2f, 3f), HandleData.StringToVector(Vector3.zero, "1,2,3"));
		// Two numbers are too few for a Vector3, so the fallback comes back.
		Assert.Equal(Vector3.one, HandleData.StringToVector(Vector3.one, "1,2"));
		Assert.Equal(new Vector2(4f, 5f), HandleData.StringToVector(Vector2.zero, "4,5"));
	}
}
