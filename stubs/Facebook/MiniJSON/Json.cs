// Stand-in for Facebook.MiniJSON.Json (Facebook SDK's JSON): handed on to the MiniJSON stand-in, which uses System.Text.Json.
namespace Facebook.MiniJSON {
	public static class Json {
		public static object Deserialize(string json) {
			return global::MiniJSON.Json.Deserialize(json);
		}

		public static string Serialize(object obj) {
			return global::MiniJSON.Json.Serialize(obj);
		}
	}
}
