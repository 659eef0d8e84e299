// Stand-in for Prime31.Json (Prime31 plug-ins' JSON): handed on to the MiniJSON stand-in, which uses System.Text.Json.
using System.Collections;
using System.Collections.Generic;

namespace Prime31 {
	public static class Json {
		/// <summary>Prime31's switch to its simple parser; both shapes come from one parser here.</summary>
		public static bool useSimpleJson;

		public static string encode(object obj) {
			return MiniJSON.Json.Serialize(obj);
		}

		/// <summary>Dictionary<string, object> for objects and List<object> for arrays.</summary>
		public static object decode(string json) {
			return MiniJSON.Json.Deserialize(json);
		}

		/// <summary>The older form: Hashtable for objects and ArrayList for arrays.</summary>
		public static object jsonDecode(string json) {
			return ToOldForm(MiniJSON.Json.Deserialize(json));
		}

		private static object ToOldForm(object value) {
			if(value is Dictionary<string, object> table) {
				Hashtable old = new Hashtable();
				foreach(KeyValuePair<string, object> entry in table) {
					old[entry.Key] = ToOldForm(entry.Value);
				}
				return old;
			}
			if(value is List<object> list) {
				ArrayList old = new ArrayList();
				foreach(object item in list) {
					old.Add(ToOldForm(item));
				}
				return old;
			}
			return value;
		}
	}
}
