/*
 * Add-or-overwrite and default-returning lookups for generic dictionaries, plus emptiness checks
 * that treat a null dictionary as empty.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

public static class DictionaryExtensions {
	public static void Set<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value) {
		if (dictionary.ContainsKey(key)) {
			dictionary[key] = value;
		}
		else {
			dictionary.Add(key, value);
		}
	}
	
	public static TValue Get<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, [Optional]TValue defaultValue) {
		// Falls back to defaultValue, or default(TValue) when the caller omits it, if the
		// dictionary is null or lacks the key.
		return dictionary != null && dictionary.ContainsKey(key) ? dictionary[key] : defaultValue;
	}
	
	public static bool IsFilled<TKey, TValue>(this Dictionary<TKey, TValue> dictionary) {
		return dictionary != null && dictionary.Count > 0;
	}
	
	public static bool IsEmpty<TKey, TValue>(this Dictionary<TKey, TValue> dictionary) {
		return dictionary == null || dictionary.Count == 0;
	}
}
