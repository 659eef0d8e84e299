// Stand-in for MiniJSON.Json (MiniJSON): JSON text to and from plain values, handed on to System.Text.Json.
// Objects decode to Dictionary<string, object>, arrays to List<object>, whole numbers to long, other numbers
// to double; encoding takes dictionaries (Hashtable, IDictionary), lists, strings, numbers, bools and null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON {
	public static class Json {
		/// <summary>The value the text holds, or null when it is not JSON.</summary>
		public static object Deserialize(string json) {
			// A null text gives null here, where JsonDocument.Parse would throw
			// ArgumentNullException.
			if(json == null) {
				return null;
			}
			// Only JsonException is caught, so malformed text such as "{" or an empty string gives
			// null.
			try {
				using JsonDocument doc = JsonDocument.Parse(json);
				// Read copies every value out before the document is disposed, since its elements
				// are unusable afterwards.
				return Read(doc.RootElement);
			} catch(JsonException) {
				return null;
			}
		}

		public static string Serialize(object obj) {
			MemoryStream stream = new MemoryStream();
			using(Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping })) {
				Write(writer, obj);
			}
			return System.Text.Encoding.UTF8.GetString(stream.ToArray());
		}

		private static object Read(JsonElement e) {
			switch(e.ValueKind) {
				case JsonValueKind.Object:
					Dictionary<string, object> table = new Dictionary<string, object>();
					foreach(JsonProperty p in e.EnumerateObject()) {
						// Assigning by key keeps the last of duplicate names: {"a":1,"a":2} gives
						// a = 2.
						table[p.Name] = Read(p.Value);
					}
					return table;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach(JsonElement item in e.EnumerateArray()) {
						list.Add(Read(item));
					}
					return list;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					// 7 gives long 7 and 7.5 gives double; the object cast keeps 7 from being
					// widened to double.
					return e.TryGetInt64(out long whole) ? whole : (object)e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		private static void Write(Utf8JsonWriter writer, object value) {
			switch(value) {
				case null:
					writer.WriteNullValue();
					break;
				// Placed ahead of IEnumerable, which string implements, so text is not written as
				// an array of characters.
				case string s:
					writer.WriteStringValue(s);
					break;
				case bool b:
					writer.WriteBooleanValue(b);
					break;
				// Ahead of IEnumerable too, so a dictionary such as a Hashtable becomes an object.
				case IDictionary table:
					writer.WriteStartObject();
					foreach(DictionaryEntry entry in table) {
						writer.WritePropertyName(entry.Key.ToString());
						Write(writer, entry.Value);
					}
					writer.WriteEndObject();
					break;
				case IEnumerable list:
					writer.WriteStartArray();
					foreach(object item in list) {
						Write(writer, item);
					}
					writer.WriteEndArray();
					break;
				case float f:
					writer.WriteNumberValue(f);
					break;
				case double d:
					writer.WriteNumberValue(d);
					break;
				case decimal m:
					writer.WriteNumberValue(m);
					break;
				// Enums come before IConvertible, which they also match with an integer type code,
				// so an enum value is written as its name.
				case Enum _:
				case char _:
					writer.WriteStringValue(value.ToString());
					break;
				// Whole-number types go through decimal, which holds every long and ulong exactly.
				case IConvertible number when number.GetTypeCode() >= TypeCode.SByte && number.GetTypeCode() <= TypeCode.UInt64:
					writer.WriteNumberValue(Convert.ToDecimal(number));
					break;
				default:
					writer.WriteStringValue(value.ToString());
					break;
			}
		}
	}
}
