// Stand-in for Facebook.Unity.ResultBase (Facebook SDK for Unity): a reply read from its raw JSON text.
using System.Text.Json;

namespace Facebook.Unity {
	public abstract class ResultBase : IResult {
		protected ResultBase(string rawResult, string error) {
			RawResult = rawResult;
			Error = error;
			Cancelled = ReadCancelled(rawResult);
		}

		public string Error { get; private set; }

		public string RawResult { get; private set; }

		/// <summary>
		/// Like the SDK, a reply counts as cancelled when its JSON holds "cancelled" as true or "true".
		/// </summary>
		public bool Cancelled { get; private set; }

		static bool ReadCancelled(string rawResult) {
			if (string.IsNullOrEmpty(rawResult)) {
				return false;
			}
			try {
				using (JsonDocument document = JsonDocument.Parse(rawResult)) {
					JsonElement cancelled;
					if (document.RootElement.ValueKind != JsonValueKind.Object || !document.RootElement.TryGetProperty("cancelled", out cancelled)) {
						return false;
					}
					return cancelled.ValueKind == JsonValueKind.True || (cancelled.ValueKind == JsonValueKind.String && cancelled.GetString() == "true");
				}
			}
			catch (JsonException) {
				return false;
			}
		}
	}
}
