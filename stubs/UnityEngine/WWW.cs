// Stand-in for UnityEngine.WWW and WWWForm (Unity engine): web requests, sent for real and answered in the
// background (a coroutine that yields the request waits until isDone). Requests go only to this machine: with
// Server set (the Host's setting) the fixed host a URL names is replaced by it, and without it a request ends at
// once with a connection error. The form gathers its fields as the body the player would send.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	public class WWW {
		private const string NoConnection = "Cannot connect to destination host";
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		/// <summary>The game server stand-in on this machine, e.g. "http://127.0.0.1:8080"; null: no server.</summary>
		public static string Server;

		private readonly Task<(string text, string error)> request;

		public WWW(string url) : this(url, null) {
		}

		public WWW(string url, WWWForm form) {
			this.url = url;
			request = string.IsNullOrEmpty(Server) ? Task.FromResult(("", NoConnection)) : Send(Server.TrimEnd('/') + new Uri(url).PathAndQuery, form);
		}

		public string url { get; private set; }
		public bool isDone { get { return request.IsCompleted; } }
		public string error { get { return isDone ? request.Result.error : null; } }
		public string text { get { return isDone ? request.Result.text : ""; } }

		/// <summary>No image is served, so there is none.</summary>
		public Texture2D texture { get { return null; } }

		/// <summary>Encodes text for a URL: spaces as "+", other reserved characters as %XX.</summary>
		public static string EscapeURL(string s) {
			return WebUtility.UrlEncode(s);
		}

		private static async Task<(string, string)> Send(string target, WWWForm form) {
			try {
				HttpResponseMessage response;
				if(form == null) {
					response = await client.GetAsync(target).ConfigureAwait(false);
				} else {
					ByteArrayContent body = new ByteArrayContent(form.data);
					body.Headers.ContentType = MediaTypeHeaderValue.Parse(form.ContentType);
					response = await client.PostAsync(target, body).ConfigureAwait(false);
				}
				string text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
				return response.IsSuccessStatusCode ? (text, null) : (text, (int)response.StatusCode + " " + response.ReasonPhrase);
			} catch(Exception) {
				return ("", NoConnection);
			}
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

		/// <summary>The body's type, as sent in the request's header.</summary>
		public string ContentType {
			get { return files.Count == 0 ? "application/x-www-form-urlencoded" : "multipart/form-data; boundary=" + Boundary; }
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
