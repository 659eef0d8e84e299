// Stand-in for UnityEngine.WWW and WWWForm (Unity engine): web requests. The game's server is not here, so a
// request ends at once with a connection error; the form gathers its fields as the URL-encoded body.
using System;
using System.Text;

namespace UnityEngine {
	public class WWW {
		public WWW(string url) {
			this.url = url;
		}

		public WWW(string url, WWWForm form) : this(url) {
		}

		public string url { get; private set; }
		public bool isDone { get { return true; } }
		public string error { get { return "Cannot connect to destination host"; } }
		public string text { get { return ""; } }
	}

	public class WWWForm {
		private readonly StringBuilder body = new StringBuilder();

		public void AddField(string fieldName, string value) {
			if(body.Length > 0) {
				body.Append('&');
			}
			body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value));
		}

		public byte[] data {
			get { return Encoding.UTF8.GetBytes(body.ToString()); }
		}
	}
}
