/*
 * Extension helpers on any object for null checks, typed parsing through System.ComponentModel
 * type converters, and wrapping values as non-generic Hashtable or ArrayList collections.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.ComponentModel;

public static class ObjectExtensions
{
	public static T Parse<T>(this object mObject, T originalValue)
	{
		// A null value or one whose ToString is empty returns the fallback, so "".Parse(5) gives
		// 5.
		if (mObject.IsNullOrEmpty() || string.IsNullOrEmpty(mObject.ToString()))
		{
			return originalValue;
		}
		
		TypeConverter typeConverter = TypeDescriptor.GetConverter(typeof(T));
		// IsValid lets invalid text fall back instead of throwing, so "abc".Parse(0) returns 0
		// while "42".Parse(0) returns 42.
		if (typeConverter.Exists() && typeConverter.IsValid(mObject))
		{
			return (T)typeConverter.ConvertFrom(mObject);
		}

		return originalValue;
	}

	public static bool IsNullOrEmpty(this object mObject)
	{
		// The Equals call also treats as null any object whose own Equals override reports
		// equality with null.
		return mObject == null || mObject.Equals(null);
	}

	public static bool Exists(this object mObject)
	{
		return !mObject.IsNullOrEmpty();
	}

	public static Hashtable ToHashtable(this object mObject)
	{
		// Only a Dictionary<string, object> gets copied, because the as cast yields null for any
		// other type.
		return mObject.IsNullOrEmpty() ? new Hashtable() : new Hashtable(mObject as Dictionary<string, object>);
	}

	public static ArrayList ToArrayList(this object mObject)
	{
		return mObject.IsNullOrEmpty() ? new ArrayList() : new ArrayList(mObject as ICollection);
	}
}
