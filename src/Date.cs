/*
 * Serializable calendar date kept as a zero-based month enum, day, week and year, plus a cached
 * display string. Property setters go through UpdateValue, which ignores unchanged values and, in
 * Advanced mode, rebuilds day and month from week and year after a week, year or first-day change.
 * SetDate goes the other way and derives week from month, day and year. Every change refreshes the
 * display name.
 */
using UnityEngine;
using System;

[Serializable]
public class Date {
	public enum DateTypes { Specific, Advanced }
	[Flags]
	public enum AdvancedDateTypes { Day = 0x1, Week = 0x2, Month = 0x4, Year = 0x8 };
	/// <summary>
	/// Zero-based, so January is 0 and every conversion to or from DateTime months (1 to 12) adds
	/// or subtracts one.
	/// </summary>
	public enum Months { January, February, March, April, May, June, July, August, September, October, November, December }
	
	[SerializeField] DateTypes dateType;
	[SerializeField] Months month;
	[SerializeField] AdvancedDateTypes selectedDateTypes = AdvancedDateTypes.Day | AdvancedDateTypes.Month | AdvancedDateTypes.Year;
	[SerializeField] int day = 1;
	[SerializeField] int week = 1;
	[SerializeField] int year = 2014;
	[SerializeField] DayOfWeek firstDayOfWeek = DayOfWeek.Monday;
	[SerializeField] string displayName = string.Empty;
	
	public DateTypes DateType { get { return dateType; } set { dateType = value; } }
	public AdvancedDateTypes SelectedDateTypes { get { return selectedDateTypes; } set { selectedDateTypes = value; } }
	public int Day { get { return day; } set { UpdateValue(ref day, value); } }
	public int Week { get { return week; } set { UpdateValue(ref week, value, true); } }
	public Months Month { get { return month; } set { UpdateValue(ref month, value); } }
	public int Year { get { return year; } set { UpdateValue(ref year, value, true); } }
	public DayOfWeek FirstDayOfWeek { get { return firstDayOfWeek; } set { UpdateValue(ref firstDayOfWeek, value, true); } }
	public string DisplayName { get { return displayName; } }

	public Date() {}

	public Date(string date) {
		// Null or empty input gives TimeData.Epoch. Other text goes through DateTime.Parse with
		// the current culture, so "2015-03-07" becomes March 7, 2015.
		System.DateTime dateTime = !string.IsNullOrEmpty(date) ? System.DateTime.Parse(date) : TimeData.Epoch;
		SetDate((Months)(dateTime.Month - 1), dateTime.Day, dateTime.Year);
	}

	public Date(Months _month, int _day, int _year) {
		SetDate(_month, _day, _year);
	}
	
	/// <summary>
	/// Writes the fields directly, so nothing is recomputed, and firstDayOfWeek keeps its default
	/// of Monday.
	/// </summary>
	public Date(Date reference, bool includeTypes = false) {
		day = reference.Day;
		week = reference.Week;
		month = reference.Month;
		year = reference.Year;
		
		if (includeTypes) {
			dateType = reference.DateType;
			selectedDateTypes = reference.SelectedDateTypes;
		}

		UpdateDisplayName();
	}
	
	public void SetDate(Months _month, int _day, int _year) {
		month = _month;
		day = _day;
		year = _year;
		week = TimeData.GetWeekByDate(ToDateTime(), firstDayOfWeek);
		UpdateDisplayName();
	}

	public void UpdateValue<T>(ref T original, T target, bool handleSelectedDateTypes = false) {
		if (original.Equals(target))
			return;
		
		original = target;

		// Only the Week, Year and FirstDayOfWeek setters pass true, so a Day or Month change
		// leaves week as it was.
		if (handleSelectedDateTypes && dateType == DateTypes.Advanced) {
			System.DateTime date = TimeData.GetDateByWeekAndYear(week, year, firstDayOfWeek);
			day = date.Day;
			month = (Months)(date.Month - 1);
		}
		UpdateDisplayName();
	}

	public void UpdateDisplayName() {
		displayName = string.Format("{0} {1} {2}", day, month, year);
	}
	
	public System.DateTime ToDateTime() {
		return new System.DateTime(year, (int)month + 1, day);
	}
	
	public override string ToString() {
		return ToDateTime().ToShortDateString();
	}
}
