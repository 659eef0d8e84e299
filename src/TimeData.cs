/*
 * Static date and time helpers built around one clock. LocalTime is the first server time received
 * plus the seconds since the app started, or the device clock until a server time arrives. Date
 * parts, range checks and GetUnixTimestamp read that clock, while the interval helpers parse
 * strings with DateTime.Parse. Week numbers use the first-four-day rule to convert between Date's
 * day and week fields.
 */
using System;
using System.Globalization;

public class TimeData {

    public const int SECONDS_PER_MINUTE = 60;
    public const int MINUTES_PER_HOUR = 60;
    public const int SECONDS_PER_HOUR = 3600;
    public const int HOURS_PER_DAY = 24;
    public const int MINUTES_PER_DAY = 1440;
    public const int SECONDS_PER_DAY = 86400;

	/// <summary>
	/// MinValue marks that no server time has been received yet.
	/// </summary>
	static DateTime serverTime = DateTime.MinValue;

	public static DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);
	public static DateTime ServerTime {
		set {
			// Only the first value is stored. Later values leave the clock unchanged and instead
			// call HandleReconnect on the game events of type TimeEvent.
			if (serverTime == DateTime.MinValue) {
				serverTime = value;
			} else {
				Manager<EventManager>.Instance.GameEvents.HandleAction(e => e.GameEventType == GameEvent.GameEventTypes.TimeEvent, e => ((TimeEvent)e).HandleReconnect());
			}
		}
	}

	/// <summary>
	/// Adds realtimeSinceStartup to the stored server time, so 12:00:00 stored and 90 seconds since
	/// startup give 12:01:30.
	/// </summary>
	public static DateTime LocalTime	{ get { return serverTime != DateTime.MinValue ? serverTime.AddSeconds(UnityEngine.Time.realtimeSinceStartup) : DateTime.Now.ToLocalTime(); } }
	/// <summary>
	/// A Monday gives MON followed by the culture's short time.
	/// </summary>
	public static string DayAndTimeShort { get { return LocalTime.DayOfWeek.ToString().Substring(0, 3).ToUpper() + " " + LocalTime.ToShortTimeString(); } }
	public static DayOfWeek Today { get { return LocalTime.DayOfWeek; } }

    /// <summary>
    /// addedDays shifts LocalTime before the part is taken, so month and year roll over and January
    /// 31 plus one day gives day 1.
    /// </summary>
    public static int Day(int addedDays = 0) { return LocalTime.AddDays(addedDays).Day; }
	public static Date.Months Month(int addedDays = 0) { return (Date.Months)(LocalTime.AddDays(addedDays).Month - 1); }
    public static int Year(int addedDays = 0) { return LocalTime.AddDays(addedDays).Year; }
	public static Date Date { get { return new Date(Month(), Day(), Year()); } }
    public static string DateAndTime { get { return LocalTime.ToString(); } }

	/// <summary>
	/// Both strings go through the Date(string) constructor, where null or empty means the Epoch.
	/// </summary>
	public static bool IsWithinDates(string startDate, string endDate) {
		return IsWithinDates(new Date(startDate), new Date(endDate));
	}
	
	public static bool IsToday(string date) {
        return DateTime.Parse(date).Date == LocalTime.Date;
	}

	/// <summary>
	/// Week 1 is the first week with at least four days in the year, and weeks start on
	/// firstDayOfWeek.
	/// </summary>
	public static int GetWeekByDate(DateTime date, DayOfWeek firstDayOfWeek) {
		return CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(date, CalendarWeekRule.FirstFourDayWeek, firstDayOfWeek);
	}
	
	/// <summary>
	/// Returns the first day of the given week. For 2015 with Monday, 1 January is a Thursday, so
	/// the offset is 0. That Thursday is in week 1, so week 1 becomes 0, and 0*7 - 3 days gives
	/// Monday 29 December 2014.
	/// </summary>
	public static DateTime GetDateByWeekAndYear(int week, int year, DayOfWeek firstDayOfWeek) {
		DateTime targetDate = new DateTime(year, 1, 1);
		// Can be negative: 1 January on a Saturday gives 4 - 6 = -2, a Thursday in late December
		// of the previous year.
		int daysOffset = DayOfWeek.Thursday - targetDate.DayOfWeek;
		DateTime firstThursday = targetDate.AddDays(daysOffset);
		Calendar cal = CultureInfo.CurrentCulture.Calendar;
		int firstWeek = cal.GetWeekOfYear(firstThursday, CalendarWeekRule.FirstFourDayWeek, firstDayOfWeek);
		// When that Thursday already counts as week 1, one week is removed so week 1 adds no
		// weeks.
		if (firstWeek <= 1) {
			week -= 1;
		}
		return firstThursday.AddDays(week * 7 - (DayOfWeek.Thursday - firstDayOfWeek));
	}
	
	public static int NumberOfWeeks(int year) {
		int possible = WeekOfYearISO8601(year, 12, 31);
		
		if (possible == 53) {
			return 53;
		} else {
			return 52;
		}
	}
	
	/// <summary>
	/// Checks today, shifted by addedDays. When end is on or after start, today must lie between
	/// them. Otherwise the range wraps, such as December 20 to January 5 with ignoreYear, and today
	/// passes if it is on or after start or on or before end.
	/// </summary>
	public static bool IsWithinDates(Date startDate, Date endDate, bool ignoreYear = false, int addedDays = 0) {
		if (IsHigherDate(endDate, startDate, ignoreYear)) {
			return IsHigherDate(Month(addedDays), Day(addedDays), Year(addedDays), startDate.Month, startDate.Day, ignoreYear ? Year(addedDays) : startDate.Year)
				&& IsLowerDate(Month(addedDays), Day(addedDays), Year(addedDays), endDate.Month, endDate.Day, ignoreYear ? Year(addedDays) : endDate.Year);
		} else {
			return IsHigherDate(Month(addedDays), Day(addedDays), Year(addedDays), startDate.Month, startDate.Day, ignoreYear ? Year(addedDays) : startDate.Year)
				|| IsLowerDate(Month(addedDays), Day(addedDays), Year(addedDays), endDate.Month, endDate.Day, ignoreYear ? Year(addedDays) : endDate.Year);
		}
	}
	
	public static bool IsHigherDate(Date originalDate, Date targetDate, bool ignoreYear = false) {
		// ignoreYear puts the current year on both sides, so only month and day decide.
		return IsHigherDate(originalDate.Month, originalDate.Day, ignoreYear ? Year() : originalDate.Year, targetDate.Month, targetDate.Day, ignoreYear ? Year() : targetDate.Year);
	}
	
	/// <summary>
	/// Compares year, then month, then day, and equal dates count as higher, so the range start is
	/// inclusive.
	/// </summary>
	public static bool IsHigherDate(Date.Months originalMonth, int originalDay, int originalYear, Date.Months targetMonth, int targetDay, int targetYear) {
		return (originalYear > targetYear) || (originalYear == targetYear && originalMonth > targetMonth) || (originalYear == targetYear && originalMonth == targetMonth && originalDay >= targetDay);
	}
	
	public static bool IsLowerDate(Date originalDate, Date targetDate) {
		return IsLowerDate(originalDate.Month, originalDate.Day, originalDate.Year, targetDate.Month, targetDate.Day, targetDate.Year);
	}
	
	/// <summary>
	/// Equal dates count as lower too, so the range end is inclusive.
	/// </summary>
	public static bool IsLowerDate(Date.Months originalMonth, int originalDay, int originalYear, Date.Months targetMonth, int targetDay, int targetYear) {
		return (originalYear < targetYear) || (originalYear == targetYear && originalMonth < targetMonth) || (originalYear == targetYear && originalMonth == targetMonth && originalDay <= targetDay);
	}
	
	public static int WeekOfYearISO8601(int year, int month, int day) {
		DateTime dt = new DateTime(year, month, day);
		// Sunday is 0 in DayOfWeek and is mapped to 7, which moves the date to the Thursday of its
		// Monday-based week. Monday 31 December 2018 moves 3 days to 3 January 2019, which is week
		// 1.
		int dow = (int)CultureInfo.CurrentCulture.Calendar.GetDayOfWeek(dt);
		return CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(dt.AddDays(4 - (dow == 0 ? 7 : dow)), 
		                                                         CalendarWeekRule.FirstFourDayWeek, 
		                                                         DayOfWeek.Monday);
	}
	
	public static int GetUnixTimestamp() {
        // Convert.ToInt32 rounds the seconds to the nearest integer, with halves going to the even
        // value.
        return Convert.ToInt32((LocalTime - Epoch).TotalSeconds);
	}

	public static int GetSecondsElapsedEpoch(string currentDate) {
        return Convert.ToInt32((DateTime.Parse(currentDate) - Epoch).TotalSeconds);
	}
	
	public static int GetSecondsElapsed(string saveDate, string currentDate) {
		return Convert.ToInt32((DateTime.Parse(currentDate) - DateTime.Parse(saveDate)).TotalSeconds);
	}
	
	public static int GetSecondsLeft(string saveDate, string currentDate) {
		return GetSecondsLeft(DateTime.Parse(saveDate), DateTime.Parse(currentDate));
	}
	
	/// <summary>
	/// Positive while saveDate is still ahead of currentDate.
	/// </summary>
	public static int GetSecondsLeft(DateTime saveDate, DateTime currentDate) {
		return Convert.ToInt32((saveDate - currentDate).TotalSeconds);
	}
	
	public static int GetMinutesElapsed(string saveDate, string currentDate) {
		return Convert.ToInt32((DateTime.Parse(currentDate) - DateTime.Parse(saveDate)).TotalMinutes);
	}
	
	public static int GetMinutesLeft(DateTime saveDate, DateTime currentDate) {
		return Convert.ToInt32((saveDate - currentDate).TotalMinutes);
	}
	
	public static int GetHoursElapsed(string saveDate, string currentDate) {
		return Convert.ToInt32((DateTime.Parse(currentDate) - DateTime.Parse(saveDate)).TotalHours);
	}
	
	public static int GetDaysElapsed(string saveDate, string currentDate) {
		// The round trip through ToShortDateString drops the time of day, so 23:00 to 01:00 the
		// next day counts as 1 day.
		DateTime saveDateDaysOnly = DateTime.Parse(DateTime.Parse(saveDate).ToShortDateString());
		DateTime currentDateDaysOnly = DateTime.Parse(DateTime.Parse(currentDate).ToShortDateString());

		return Convert.ToInt32((currentDateDaysOnly - saveDateDaysOnly).TotalDays);
	}
	
	public static int DaysInMonth(int month) {
		// 2012 is a leap year, so February gives 29.
		return DateTime.DaysInMonth(2012, month);
	}
	
	public static DateTime UnixTimeStampToDateTime(double unixTimeStamp) {
		// Epoch has no kind set, so ToLocalTime treats it as UTC when converting.
		return Epoch.AddSeconds(unixTimeStamp).ToLocalTime();
	}
}
