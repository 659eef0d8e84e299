/*
 * Integer formatting: number words, zero-padded IDs, singular or plural localization keys, and
 * time spans given in seconds. FormatTime peels units off in the order given through ConvertTime
 * and writes at most two units, starting at the first nonzero one. It builds the text in a shared
 * static StringBuilder, with labels from LocalizedTimeNotation. ToSingleTime instead rounds up to
 * the largest nonzero unit.
 */
using System.Text;
using UnityEngine;

public static class IntExtensions {
	/// <summary>
	/// Every FormatTime call clears this before use and copies the result out with ToString.
	/// </summary>
	private static StringBuilder formatBuilder = new StringBuilder();

	private static string[] ones = {"zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine"};
	private static string[] teens = {"ten", "eleven", "twelve", "thirteen", "fourteen", "fifteen", "sixteen", "seventeen", "eighteen", "nineteen"};
	private static string[] tens = {string.Empty, "ten", "twenty", "thirty", "forty", "fifty", "sixty", "seventy", "eighty", "ninety"};
	private static string[] thousands = { string.Empty, "thousand", "million", "billion", "trillion", "quadrillion" };
	
	private static string[] shortTimeNotation = {"s", "m", "h", "d", "w", "m", "y"};
	private static string[] singularTimeNotation = {"second", "minute", "hour", "day", "week", "month", "year"};
	private static string[] pluralTimeNotatation = {"seconds", "minutes", "hours", "days", "weeks", "months", "years"};
	
	/// <summary>
	/// Caps how many units FormatTime writes; lower units are dropped, not rounded.
	/// </summary>
	private static int maxTimeNotations = 2;
	
	public enum TimeModes {
		Seconds = 0,
		Minutes,
		Hours,
		Days,
		Weeks,
		Months,
		Years
	}
	
	public enum TimeNotations {
		Seperator = 0,
		Short,
		Full
	}
	
	public static string LocalizationObjectID(this int mInt, string id, string singular = "SINGULAR", string plural = "PLURAL") {
		// Only exactly 1 takes the singular suffix: 1 gives id_SINGULAR, while 0 and 2 give
		// id_PLURAL.
		return string.Format("{0}_{1}", id, mInt == 1 ? singular : plural);
	}
	
	public static string ToWord(this int mInt) {
		string numberString = mInt.ToString();

		if (mInt.IsPositive() && mInt <= 20) {
			// Values 1 to 20 come from the localization table keyed by the number. Fallbacks are
			// ones for one digit, teens for 10 to 19, and tens[2] for 20.
			return Manager<LocalizationManager>.Instance.FindLocalizedObject("UI/Elements", "DigitElements", mInt.ToString(), numberString.Length == 1 ? ones[mInt] : ((mInt - 10 <= 9) ? teens[mInt - 10] : tens[2]));
		}
			

		string word = string.Empty;

		bool bgroup = false;
		bool hitUnit = true;

		StringBuilder digitBuilder = new StringBuilder ();

		// Digits are read right to left. position % 3 gives the place within a group of three, and
		// position / 3 picks the scale word.
		for (int i = numberString.Length - 1; i >= 0; i--) {
			int value = numberString [i] - '0';
			int position = numberString.Length - (i + 1);

			switch (position % 3) {
			case 0:
				bgroup = true;

				if (i == 0) {
					word = ones [value];
				}
				else if(numberString [i - 1] == '1') {
					// A preceding 1 forms a teen, and i-- skips that tens digit, so 115 gives one
					// hundred fifteen.
					word = teens [value];
					i--;
				}	
				else if (value != 0) {
					word = ones [value];
				}
				else {
					word = string.Empty;
					// A zero unit digit still names its group only if the group's tens or hundreds
					// digit is nonzero, so 1000 gives one thousand.
					bgroup = (numberString [i - 1] != '0') || (i > 1 && numberString [i - 2] != '0');
				}

				if (bgroup) {
					if (position > 0) {
						// The lowest group with words gets a space after its scale word and higher
						// groups get a comma: 1234 becomes one thousand, two hundred thirty-four.
						word = string.Format ("{0}{1}{2}", (word.Length > 0) ? word + " " : word, thousands [position / 3], (hitUnit) ? " " : ", ");
					}

					hitUnit = false;
				}

				digitBuilder.Insert (0, word);

				break;
			case 1: 
				if (value > 0) {
					// A hyphen joins a nonzero unit, as in thirty-four.
					word = string.Format("{0}{1}", tens[value], (numberString[i + 1] != '0') ? "-" : " ");
					digitBuilder.Insert (0, word);
				}
				
				break;
			case 2: 
				if (value > 0) {
					word = string.Format("{0} hundred ", ones[value]);
					digitBuilder.Insert (0, word);
				}
				
				break;
			}
		}

		return digitBuilder.ToString().Trim();
	}

	public static string ToID(this int mInt) {
		// Pads to at least three digits: 7 gives 007, while 1234 stays 1234.
		return mInt.ToString("D3");
	}

	public static string FormatID(this int mInt, object id) {
		return string.Format("{0}_{1}", id, mInt.ToID());
	}

	private static string LocalizedTimeNotation(TimeNotations timeNotation, TimeModes timeMode, int time) {
		switch(timeNotation) {
			case TimeNotations.Seperator: 
				return Manager<LocalizationManager>.Instance.FindLocalizedObject("UI/Elements", "TimeElements", string.Format("{0}_SINGLE", timeMode.ToString().ToUpper()), shortTimeNotation[(int)timeMode]);				
			case TimeNotations.Short:
				return Manager<LocalizationManager>.Instance.FindLocalizedObject("UI/Elements", "TimeElements", string.Format("{0}_SINGLE", timeMode.ToString().ToUpper()), shortTimeNotation[(int)timeMode]);
			case TimeNotations.Full	:
				// Full labels are keyed by singular or plural. Each notation falls back to the
				// short letter, in which minutes and months share m.
				return Manager<LocalizationManager>.Instance.FindLocalizedObject("UI/Elements", "TimeElements", string.Format("{0}_FULL_{1}", timeMode.ToString().ToUpper(), time.IsSingular() ? "SINGULAR" : "PLURAL"), shortTimeNotation[(int)timeMode]);
			default: 
				return string.Empty;
		}
	}
	
	public static string FormatTime(this int seconds, TimeNotations timeNotation = TimeNotations.Seperator, string seperator = ":", params TimeModes[] timeModes) {
		formatBuilder.Clear();
		
		if(timeModes.IsEmpty()) {
			timeModes = new TimeModes[4] {TimeModes.Days, TimeModes.Hours, TimeModes.Minutes, TimeModes.Seconds};
		}

		int[] formattedTimes = new int[timeModes.Length];
		
		int loops = 0;
		for(int i = 0; i < timeModes.Length; i++) {
			seconds = seconds.ConvertTime(timeModes[i], ref formattedTimes[i]);
			
			// Leading zero units are skipped until something is written, so an input of 0 returns
			// an empty string.
			if(formattedTimes[i].IsNeutral() && formatBuilder.IsNullOrEmpty()) {
				continue;
			}

			loops++;
			switch(timeNotation) {
				case TimeNotations.Seperator: 
					// The seperator parameter is placed between units.
					formatBuilder.AppendRange(formattedTimes[i].ToString("D2"), (i < timeModes.Length - 1 && loops < maxTimeNotations) ? seperator : string.Empty);
					break;
				case TimeNotations.Short:
					formatBuilder.AppendRange((loops > 1) ? " " : string.Empty, formattedTimes[i].ToString("D2"), LocalizedTimeNotation(timeNotation, timeModes[i], formattedTimes[i]));
					break;
				case TimeNotations.Full:
					formatBuilder.AppendRange((loops > 1) ? " " : string.Empty, formattedTimes[i].ToString(), LocalizedTimeNotation(timeNotation, timeModes[i], formattedTimes[i]));
					break;
			}
						
			if (loops >= maxTimeNotations) {
				break;
			}
		}
		
		return formatBuilder.ToString();
	}

	public static int ConvertTime(this int seconds, TimeModes convertTo, ref int formattedTime) {
		switch(convertTo) {
			case TimeModes.Days:
				return seconds.ConvertTime(ScConstValues.numSecondsInDay, ref formattedTime);
			case TimeModes.Hours:
				return seconds.ConvertTime(ScConstValues.numSecondsInHour, ref formattedTime);
			case TimeModes.Minutes:
				return seconds.ConvertTime(ScConstValues.numSecondsInMinute, ref formattedTime);
			case TimeModes.Seconds:
				return seconds.ConvertTime(1, ref formattedTime);
			default:
				// Weeks, Months and Years are not converted: the seconds pass through and
				// formattedTime keeps its prior value.
				return seconds;
		}
	}
	
	public static int ConvertTime(this int seconds, int separateBy, ref int formattedTime) {
		// Floors the quotient into formattedTime and returns the remainder: 125 separated by 60
		// gives 2 and returns 5.
		formattedTime = Mathf.FloorToInt(seconds / (float)separateBy);
		return seconds - formattedTime * separateBy;
	}
	
	public static string ToSingleTime(this int seconds) {
		
		int days = Mathf.FloorToInt(seconds / (float)ScConstValues.numSecondsInDay);
		seconds -= days * ScConstValues.numSecondsInDay;
		
		int hours = Mathf.FloorToInt(seconds / (float)ScConstValues.numSecondsInHour);
		seconds -= hours * ScConstValues.numSecondsInHour;
		
		int minutes = Mathf.FloorToInt(seconds / (float)ScConstValues.numSecondsInMinute);
		seconds -= minutes * ScConstValues.numSecondsInMinute;
		
		if(days.IsPositive()) {
			// Rounds up whenever the next unit is nonzero: 1 day 1 hour gives 2d, 1 hour 2 minutes
			// gives 2h, and 1 day 0 hours 30 minutes gives 1d.
			return string.Format("{0}d", days + (hours.IsPositive() ? 1 : 0));
		}
		else if(hours.IsPositive()) {
			return string.Format("{0}h", hours + (minutes.IsPositive() ? 1 : 0));
		}
		else if(minutes.IsPositive()) {
			return string.Format("{0}m", minutes + (seconds.IsPositive() ? 1 : 0));
		}
		return string.Format("{0}s", seconds);
	}
	
	public static int Max(this int mInt, int maximum) {
		int finalValue = (mInt > maximum) ? maximum : mInt;
		mInt = finalValue;
		return finalValue;
	}
	
	public static int Min(this int mInt, int minimum) {
		int finalValue = (mInt < minimum) ? minimum : mInt;
		mInt = finalValue;
		return finalValue;
	}
	
	public static bool IsPositive(this int mInt) {
		return mInt > 0;
	}
	
	public static bool IsNeutral(this int mInt) {
		return mInt.Equals(0);
	}
	
	public static bool IsSingular(this int mInt) {
		return mInt.Equals(1);
	}
	
	public static bool IsNegative(this int mInt) {
		return mInt < 0;
	}
}
