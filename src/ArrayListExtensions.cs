/*
 * Helpers for the non-generic ArrayList. Reads are bounds-checked and return a new empty container
 * past the end, Set appends when the index is beyond the list, and conversion to typed lists
 * parses each element's string form.
 */
using System.Collections;
using System.Collections.Generic;

public static class ArrayListExtensions {
	public static void Set(this ArrayList arrayList, int index, object value) {
		// Any index at or past Count appends rather than filling gaps: Set(5, x) on a two-item
		// list puts x at index 2.
		if(index < arrayList.Count) {
			arrayList[index] = value;
		}
		else {
			arrayList.Add(value);
		}
	}
	
	public static Hashtable GetHashtable(this ArrayList arrayList, int index) {
		return (arrayList.Count > index) ? arrayList[index].ToHashtable() : new Hashtable();
	}	
	
	public static ArrayList GetArrayList(this ArrayList arrayList, int index) {
		return (arrayList.Count > index) ? arrayList[index].ToArrayList() : new ArrayList();
	}
	
	public static bool IsFilled(this ArrayList arrayList) {
		return arrayList != null && arrayList.Count > 0;
	}
	
	public static bool IsEmpty(this ArrayList arrayList) {
		return arrayList == null || arrayList.Count == 0;
	}
	
	public static List<T> ToList<T>(this ArrayList arrayList) {
		List<T> genericlist = new List<T>(arrayList.Count);
		foreach(object currObject in arrayList) {
			// Each element is converted through its ToString text and the string Parse extension
			// with default(T), not by a cast.
			genericlist.Add(currObject.ToString().Parse(default(T)));
		}
		return genericlist;
	}
	
	public static T[] ToArray<T>(this ArrayList arrayList) {
		return arrayList.ToList<T>().ToArray();
	}
}
