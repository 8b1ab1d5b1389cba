// Stand-in for the Unity engine's web access: WWW and WWWForm (real HTTP through HttpClient) and Ping (sends nothing).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	public class WWWForm {
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
	}

	// Started at once in the background: a GET, or a form POST; isDone turns true when the answer is in.
	public class WWW : IDisposable {
		static readonly HttpClient http = new HttpClient(new HttpClientHandler { UseProxy = false });
		volatile bool done;
		string err;
		byte[] data = new byte[0];

		public string url { get; }

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form) {
			this.url = url;
			Task.Run(() => Fetch(form));
		}

		async Task Fetch(WWWForm form) {
			try {
				Uri uri = new Uri(url);
				// Any host but the local machine fails here with a resolve error. Unity's WWW
				// would contact it.
				if (!uri.IsLoopback) throw new HttpRequestException("Cannot resolve destination host");
				using HttpResponseMessage r = form == null ? await http.GetAsync(uri)
					: await http.PostAsync(uri, new FormUrlEncodedContent(form.fields));
				data = await r.Content.ReadAsByteArrayAsync();
				if (!r.IsSuccessStatusCode) err = $"{(int)r.StatusCode} {r.ReasonPhrase}";
			} catch (Exception e) {
				err = e.Message;
			} finally {
				done = true;
			}
		}

		public bool isDone => done;
		public string error => done ? err : null;
		public byte[] bytes => done ? data : new byte[0];
		public string text => done ? Encoding.UTF8.GetString(data) : "";

		public Texture2D texture {
			get {
				Texture2D t = new Texture2D(8, 8);
				t.LoadImage(bytes);
				return t;
			}
		}

		public void Dispose() { }

		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
	}

	public sealed class Ping {
		public Ping(string address) { ip = address; }
		public string ip { get; }
		public bool isDone => true;
	}
}
