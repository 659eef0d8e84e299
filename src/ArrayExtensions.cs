/*
 * Extension helpers for one- and two-dimensional arrays. Add, Remove and RemoveAt copy elements
 * into a newly allocated array, while Fill writes in place. First, Last and RandomEntry use
 * IsFilled as a guard, so they return default(T) instead of throwing when the array is null or
 * empty.
 */
using UnityEngine;

/// <summary>
/// Arrays are fixed-size, so Add, Remove and RemoveAt return a new array; callers must use the
/// returned value.
/// </summary>
public static class ArrayExtensions {
	public static T[] Add<T>(this T[] array, T value) {
		T[] combinedArray = new T[array.Length + 1];
	
		for (int i = 0; i < array.Length; i++) {
			combinedArray[i] = array[i];
		}
		
		combinedArray[array.Length] = value;
		
		return combinedArray;
	}

    /// <summary>
    /// Only the first element that Equals value is removed, by passing its index to RemoveAt. With
    /// no match, the same array instance comes back rather than a copy.
    /// </summary>
    public static T[] Remove<T>(this T[] array, T value) {
        for (int i = 0; i < array.Length; i++) {
            if (array[i].Equals(value)) {
                return RemoveAt(array, i);
            }
        }
        return array;
    }
	
	public static T[] RemoveAt<T>(this T[] array, int index) {
		T[] combinedArray = null;
		
		if (array.Length > index) {
			if(array.Length == 1) {
				// Removing the only element yields null rather than an empty array; IsEmpty and
				// First treat that null as empty.
				return null;
			}
			combinedArray = new T[array.Length - 1];
			
			for (int i = 0; i < array.Length; i++) {
				if (i != index) {
					// Elements after index shift down by one: removing index 1 from [a,b,c] puts a
					// at 0 and c at 1.
					combinedArray[(i > index) ? i - 1 : i] = array[i];
				}
			}
		}
		
		// An index at or past the end leaves combinedArray null, so the original array is returned
		// unchanged.
		return (combinedArray == null) ? array : combinedArray;
	}
	
	public static void Fill<T>(this T[] array, T value) {
		for (int i = 0; i < array.Length; i++) {
			array[i] = value;
		}
	}
	
	public static void Fill<T>(this T[,] array, T value) {
		for (int i = array.GetLowerBound(0); i <= array.GetUpperBound(0); i++) {
			for (int j = array.GetLowerBound(1); j <= array.GetUpperBound(1); j++) {
				array[i,j] = value;
			}
		}
	}
	
	public static bool IsEmpty<T>(this T[] array) {
		return array == null || array.Length == 0;
	}
	
	public static bool IsFilled<T>(this T[] array) {
		return array != null && array.Length > 0;
	}
	
	public static T First<T>(this T[] array) {
		return IsFilled(array) ? array[0] : default(T);
	}
	
	public static T Last<T>(this T[] array) {
		return IsFilled(array) ? array[array.Length - 1] : default(T);
	}
	
	public static T RandomEntry<T>(this T[] array) {
		// Random.Range with int arguments excludes the upper bound, so any index from 0 to
		// Length-1 can be picked.
		return IsFilled(array) ? array[Random.Range(0, array.Length)] : default(T);
	}
}
