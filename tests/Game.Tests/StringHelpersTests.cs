/*
 * Checks the string extensions for URL decoding, query splitting, words, message checks, escaping,
 * plurals and hashing, each by a few fixed inputs.
 */
using Xunit;

public class StringHelpersTests {
	[Fact]
	public void UrlsDecodeUntilStableAndQueriesSplitOnAmpersandAndSemicolon() {
		// "%2520" is decoded twice: first to "%20", then to a space.
		Assert.Equal("a b", "a%2520b".DecodeUrlString());
		// A value keeps any "=" after its key's first one, and a key without "=" maps to an empty
		// string.
		var query = "https://host.example/p?request=1=2;to=3&flag".DecodeQueryParameters();
		Assert.Equal("1=2", query["request"]);
		Assert.Equal("3", query["to"]);
		Assert.Equal(string.Empty, query["flag"]);
	}

	[Fact]
	public void WordsMessagesAndEscapes() {
		Assert.Equal("cd", "ab cd ef".Word(3));
		Assert.False(" \n\t".IsValidMessage());
		Assert.True(" hi ".IsValidMessage());
		Assert.Equal("a\\/b\\\\c\\\"", "a/b\\c\"".EscapeString());
		Assert.Equal("tomatoes", "tomato".Pluralize());
	}

	[Fact]
	public void SignaturesAreLowercaseHexOfTheFormBody() {
		string signature = "coins=5".ToHashedString();
		// Forty lowercase hex digits.
		Assert.Matches("^[0-9a-f]{40}$", signature);
		Assert.NotEqual(signature, "coins=6".ToHashedString());
	}
}
