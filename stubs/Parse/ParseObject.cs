// Stand-in for Parse.ParseObject (the Parse SDK): one stored object of the game's Parse backend, as named values.
using System.Collections.Generic;

namespace Parse {
	public class ParseObject {
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		/// <summary>
		/// The value stored under the key; a missing key throws KeyNotFoundException, as in the SDK.
		/// </summary>
		public object this[string key] {
			get { return values[key]; }
		}

		public bool ContainsKey(string key) {
			return values.ContainsKey(key);
		}
	}
}
