/*
 * Checks the time formatting extensions and the date helpers of TimeData and Date with fixed
 * values, reading results against hand-counted units.
 */
using Xunit;

public class TimeAndDateTests {
	[Fact]
	public void FormatTimeSkipsLeadingZeroUnitsAndShowsAtMostTwo() {
		// 3725 s is 1 h 2 min 5 s, shown as its two largest units, "01:02"; 125 s is 2 min 5 s.
		Assert.Equal("01:02", 3725.FormatTime());
		Assert.Equal("02:05", 125.FormatTime());
		// A day plus 3725 s shows day and hour: "01:01".
		Assert.Equal("01:01", (ScConstValues.numSecondsInDay + 3725).FormatTime());
	}

	[Fact]
	public void ToSingleTimeRoundsUpWhenTheNextUnitHasALeftover() {
		// 90000 s is one day and one hour, rounded up to 2d; 61 s becomes 2m, while an exact 3600
		// stays 1h.
		Assert.Equal("2d", 90000.ToSingleTime());
		Assert.Equal("1h", 3600.ToSingleTime());
		Assert.Equal("2m", 61.ToSingleTime());
		Assert.Equal("45s", 45.ToSingleTime());
	}

	[Fact]
	public void DateComparisonsIncludeTheSameDayAndDaysElapsedIgnoresTheTime() {
		Date start = new Date(Date.Months.March, 10, 2020);
		// The same date counts as both higher and lower.
		Assert.True(TimeData.IsHigherDate(start, new Date(Date.Months.March, 10, 2020)));
		Assert.True(TimeData.IsLowerDate(start, new Date(Date.Months.March, 10, 2020)));
		Assert.False(TimeData.IsHigherDate(start, new Date(Date.Months.January, 1, 2021)));
		// Two minutes across midnight count as one day.
		Assert.Equal(1, TimeData.GetDaysElapsed("2020-03-10 23:59", "2020-03-11 00:01"));
		Assert.Equal(29, TimeData.DaysInMonth(2));
	}

	[Fact]
	public void AnAdvancedDateTakesItsDayAndMonthFromTheWeek() {
		Date date = new Date(Date.Months.January, 1, 2024);
		date.DateType = Date.DateTypes.Advanced;
		date.Week = 10;
		// Week 10 gives a Monday, and that date maps back to week 10.
		Assert.Equal(System.DayOfWeek.Monday, date.ToDateTime().DayOfWeek);
		Assert.Equal(10, TimeData.GetWeekByDate(date.ToDateTime(), System.DayOfWeek.Monday));
	}
}
