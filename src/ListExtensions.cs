using System;
using System.Collections.Generic;

public static class ListExtensions {
	/// <summary>
	/// Runs the action on each element that matches; the list may change inside the action, as a
	/// copy is walked.
	/// </summary>
	public static void HandleAction<T>(this List<T> list, Predicate<T> match, Action<T> action) {
		foreach(T element in list.ToArray()) {
			if(match(element)) {
				action(element);
			}
		}
	}

	public static void HandleAction<T>(this List<T> list, Action<T> action) {
		list.HandleAction(e => true, action);
	}

	/// <summary>
	/// The last element, or the default value for an empty list.
	/// </summary>
	public static T Last<T>(this List<T> list) {
		return list.Count > 0 ? list[list.Count - 1] : default(T);
	}
}
