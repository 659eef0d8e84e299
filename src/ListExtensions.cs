using System;
using System.Collections.Generic;
using System.Reflection;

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

	public static bool IsFilled<T>(this List<T> list) {
		return list != null && list.Count > 0;
	}

	public static bool IsEmpty<T>(this List<T> list) {
		return list == null || list.Count == 0;
	}

	/// <summary>
	/// The first element, or the default value for an empty list.
	/// </summary>
	public static T First<T>(this List<T> list) {
		return list.IsFilled() ? list[0] : default(T);
	}

	/// <summary>
	/// A random element, or the default value for an empty list; the integer Random.Range leaves
	/// out its upper bound, so every index can be picked.
	/// </summary>
	public static T RandomEntry<T>(this List<T> list) {
		return list.IsFilled() ? list[UnityEngine.Random.Range(0, list.Count)] : default(T);
	}

	/// <summary>
	/// Adds the element only if the list does not hold it yet.
	/// </summary>
	public static void SafelyAdd<T>(this List<T> list, T element) {
		if(!list.Contains(element)) {
			list.Add(element);
		}
	}

	/// <summary>
	/// Removes the element if the list holds it.
	/// </summary>
	public static void SafelyRemove<T>(this List<T> list, T element) {
		if(list.Contains(element)) {
			list.Remove(element);
		}
	}

	/// <summary>
	/// Puts newElement in the place of oldElement; nothing happens when oldElement is not in the list.
	/// </summary>
	public static void Replace<T>(this List<T> list, T oldElement, T newElement) {
		int index = list.IndexOf(oldElement);
		if(index >= 0) {
			list[index] = newElement;
		}
	}

	/// <summary>
	/// Moves the element to the index, which is clamped to the list; an element not in the list is
	/// left out.
	/// </summary>
	public static void Reposition<T>(this List<T> list, T element, int index) {
		if(list.Remove(element)) {
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), element);
		}
	}

	/// <summary>
	/// Resizes the list to count: new entries are made with the element type's constructor (args
	/// passed on, none when null), and entries past count are dropped from the end.
	/// </summary>
	public static void Update<T>(this List<T> list, int count, params object[] args) {
		while(list.Count > count) {
			list.RemoveAt(list.Count - 1);
		}
		while(list.Count < count) {
			list.Add((T)Activator.CreateInstance(typeof(T), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null));
		}
	}

	/// <summary>
	/// Resizes the list to count, filling new entries with the value.
	/// </summary>
	public static void Update<T>(this List<T> list, T value, int count) {
		while(list.Count > count) {
			list.RemoveAt(list.Count - 1);
		}
		while(list.Count < count) {
			list.Add(value);
		}
	}

	/// <summary>
	/// Runs the action on every element, then empties the list.
	/// </summary>
	public static void Clear<T>(this List<T> list, Action<T> action) {
		list.ForEach(action);
		list.Clear();
	}
}
