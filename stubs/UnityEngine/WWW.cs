// Stand-in for UnityEngine.WWW and WWWForm (Unity engine): web requests. The game's server is not here, so a
// request ends at once with a connection error; the form gathers its fields as the body the player would send.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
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

		/// <summary>No data arrived, so there is no image.</summary>
		public Texture2D texture { get { return null; } }

		/// <summary>Encodes text for a URL: spaces as "+", other reserved characters as %XX.</summary>
		public static string EscapeURL(string s) {
			return WebUtility.UrlEncode(s);
		}
	}

	public class WWWForm {
		private const string Boundary = "----UnityFormBoundary";
		private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		private readonly List<(string name, byte[] contents, string fileName)> files = new List<(string, byte[], string)>();

		public void AddField(string fieldName, string value) {
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName) {
			files.Add((fieldName, contents, fileName));
		}

		/// <summary>URL-encoded fields, or a multipart body once binary data is added.</summary>
		public byte[] data {
			get {
				if(files.Count == 0) {
					StringBuilder body = new StringBuilder();
					foreach(KeyValuePair<string, string> field in fields) {
						body.Append(body.Length > 0 ? "&" : "").Append(Uri.EscapeDataString(field.Key)).Append('=').Append(Uri.EscapeDataString(field.Value));
					}
					return Encoding.UTF8.GetBytes(body.ToString());
				}
				MemoryStream multipart = new MemoryStream();
				foreach(KeyValuePair<string, string> field in fields) {
					Write(multipart, "--" + Boundary + "\r\nContent-Disposition: form-data; name=\"" + field.Key + "\"\r\n\r\n" + field.Value + "\r\n");
				}
				foreach((string name, byte[] contents, string fileName) file in files) {
					Write(multipart, "--" + Boundary + "\r\nContent-Disposition: form-data; name=\"" + file.name + "\"; filename=\"" + file.fileName + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
					multipart.Write(file.contents, 0, file.contents.Length);
					Write(multipart, "\r\n");
				}
				Write(multipart, "--" + Boundary + "--\r\n");
				return multipart.ToArray();
			}
		}

		private static void Write(Stream stream, string text) {
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			stream.Write(bytes, 0, bytes.Length);
		}
	}
}
