/*
 * Set helpers that check membership before adding or removing, and emptiness tests in which a null
 * set counts as empty.
 */
using System.Collections.Generic;

public static class HashSetExtensions {
	public static void SafelyAdd<T>(this HashSet<T> hashSet, T value) {
		if(!hashSet.Contains(value)) {
			hashSet.Add(value);
		}
	}
	
	public static void SafelyRemove<T>(this HashSet<T> hashSet, T value) {
		if(hashSet.Contains(value)) {
			hashSet.Remove(value);
		}
	}
	
	public static bool IsEmpty<T>(this HashSet<T> hashSet) {
		return hashSet == null || hashSet.Count == 0;
	}
	
	public static bool IsFilled<T>(this HashSet<T> hashSet) {
		return hashSet!= null && hashSet.Count > 0;
	}
}
