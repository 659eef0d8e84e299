/*
 * Checks the game's collection extension methods and pluralizer on small literal inputs, each
 * assert showing one edge: out-of-range indexes, emptying, missing keys, unparsable values and
 * removal during iteration.
 */
using System.Collections;
using System.Collections.Generic;
using Xunit;

public class CollectionHelpersTests {
	[Fact]
	public void ArrayRemoveAtShiftsAndKeepsOutOfRangeAndEmptiesToNull() {
		string[] array = new[] { "a", "b" }.Add("c");
		Assert.Equal(new[] { "a", "c" }, array.RemoveAt(1));
		// An index past the end returns the same array object.
		Assert.Same(array, array.RemoveAt(3));
		// Removing the only element gives null rather than an empty array, and Last of an empty
		// array gives null.
		Assert.Null(new[] { "a" }.RemoveAt(0));
		Assert.Null(new string[0].Last());
	}

	[Fact]
	public void HashtableSetIfRemovesWhenNotAllowedAndGetGivesEmptyForMissing() {
		Hashtable table = new Hashtable();
		table.SetIf("coins", 5, true);
		table.Set("coins", 7);
		Assert.Equal("7", table.Get("coins"));
		table.SetIf("coins", 9, false);
		// SetIf with false removes the key, and Get of a missing key gives an empty string.
		Assert.Equal(string.Empty, table.Get("coins"));
		Assert.True(table.IsEmpty());
	}

	[Fact]
	public void SavedValuesParseBackOrKeepTheDefault() {
		Hashtable saved = new Hashtable { { "list", new List<object> { 1, "2", "x" } }, { "data", new Dictionary<string, object> { { "level", "3" } } } };
		// "x" does not parse, so it becomes 0, the default.
		Assert.Equal(new List<int> { 1, 2, 0 }, saved.GetArrayList("list").ToList<int>());
		Assert.Equal(3, saved.GetHashtable("data")["level"].Parse(0));
		Assert.Empty(saved.GetHashtable("missing"));
		ArrayList list = new ArrayList();
		// An index past the end appends, so the value lands at 0.
		list.Set(4, "appended");
		Assert.Equal("appended", list[0]);
	}

	[Fact]
	public void HandleActionRunsOnMatchesWhileTheListChanges() {
		List<int> list = new List<int> { 1, 2, 3, 4 };
		// The action removes from the list while HandleAction walks it, and both even numbers
		// still go.
		list.HandleAction(i => i % 2 == 0, i => list.Remove(i));
		Assert.Equal(new List<int> { 1, 3 }, list);
		Assert.Equal(3, list.Last());
	}

	[Theory]
	[InlineData("crop", 2, "crops")]
	[InlineData("bush", 2, "bushes")]
	[InlineData("butterfly", 2, "butterflies")]
	[InlineData("leaf", 1, "leaf")]
	[InlineData("knife", 3, "knives")]
	[InlineData("fish", 2, "fish")]
	public void PluralizerFollowsTheFirstMatchingRule(string singular, int count, string expected) {
		Assert.Equal(expected, Pluralizer.Pluralize(count, singular));
	}
}
