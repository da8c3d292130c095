// Stand-in for the Unity engine's web requests (UnityEngine.Networking): each request is handed on to
// HttpClient and completes on a later frame, as in the player.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	public class WWWForm {
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public byte[] data { get { return Encoding.UTF8.GetBytes(Networking.UnityWebRequest.FormEncode(fields)); } }
		public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
	}
}

namespace UnityEngine.Networking {

	public class DownloadHandler : IDisposable {
		internal byte[] bytes;
		public byte[] data { get { return bytes; } }
		public string text { get { return bytes == null ? null : Encoding.UTF8.GetString(bytes); } }
		public bool isDone { get; internal set; }
		public void Dispose() { }
	}
	public class DownloadHandlerBuffer : DownloadHandler { }
	public class UploadHandler : IDisposable {
		internal byte[] bytes;
		public byte[] data { get { return bytes; } }
		public string contentType;
		public void Dispose() { }
	}
	public class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { bytes = data; } }

	public class UnityWebRequestAsyncOperation : AsyncOperation {
		public UnityWebRequest webRequest { get; internal set; }
		internal Task task;
		public override bool isDone { get { if (!base.isDone && task != null && task.IsCompleted) Complete(); return base.isDone; } }
	}

	public class UnityWebRequest : IDisposable {
		public const string kHttpVerbGET = "GET";
		public const string kHttpVerbPOST = "POST";
		static readonly HttpClient client = new HttpClient();
		static int inFlight;
		// requests sent and not answered yet: the host lets real time pass while there are some
		public static int InFlight { get { return inFlight; } }
		public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

		readonly Dictionary<string, string> headers = new Dictionary<string, string>();
		Dictionary<string, string> responseHeaders = new Dictionary<string, string>();
		UnityWebRequestAsyncOperation operation;
		public string url;
		public string method = kHttpVerbGET;
		public int timeout;
		public bool chunkedTransfer;
		public bool useHttpContinue = true;
		public int redirectLimit = 32;
		public DownloadHandler downloadHandler = new DownloadHandlerBuffer();
		public UploadHandler uploadHandler;
		public long responseCode { get; private set; }
		public string error { get; private set; }
		public Result result { get; private set; }
		public bool isDone { get { return operation != null && operation.isDone; } }
		public bool isNetworkError { get { return result == Result.ConnectionError; } }
		public bool isHttpError { get { return result == Result.ProtocolError; } }
		public float downloadProgress { get { return isDone ? 1f : 0f; } }
		public float uploadProgress { get { return isDone ? 1f : 0f; } }
		public ulong downloadedBytes { get { return (ulong)(downloadHandler?.data?.Length ?? 0); } }

		public UnityWebRequest() { }
		public UnityWebRequest(string url) { this.url = url; }
		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) {
			this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
		}

		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET); }
		public static UnityWebRequest Post(string uri, WWWForm form) { return Post(uri, form.fields.ToDictionary(f => f.Key, f => f.Value)); }
		public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields) {
			var r = new UnityWebRequest(uri, kHttpVerbPOST);
			r.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(FormEncode(formFields))) { contentType = "application/x-www-form-urlencoded" };
			return r;
		}
		public static UnityWebRequest Post(string uri, string postData) {
			var r = new UnityWebRequest(uri, kHttpVerbPOST);
			r.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? "")) { contentType = "application/x-www-form-urlencoded" };
			return r;
		}
		public static UnityWebRequest Put(string uri, string bodyData) {
			var r = new UnityWebRequest(uri, "PUT");
			r.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(bodyData ?? ""));
			return r;
		}
		public static UnityWebRequest Delete(string uri) { return new UnityWebRequest(uri, "DELETE"); }

		internal static string FormEncode(IEnumerable<KeyValuePair<string, string>> fields) {
			return string.Join("&", fields.Select(f => EscapeURL(f.Key) + "=" + EscapeURL(f.Value)));
		}
		public static string EscapeURL(string s) { return s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+"); }
		public static string UnEscapeURL(string s) { return s == null ? null : Uri.UnescapeDataString(s.Replace("+", " ")); }

		public void SetRequestHeader(string name, string value) { headers[name] = value; }
		public string GetRequestHeader(string name) { return headers.TryGetValue(name, out string v) ? v : null; }
		public string GetResponseHeader(string name) { return responseHeaders.TryGetValue(name, out string v) ? v : null; }
		public Dictionary<string, string> GetResponseHeaders() { return responseHeaders; }

		public UnityWebRequestAsyncOperation SendWebRequest() {
			operation = new UnityWebRequestAsyncOperation { webRequest = this };
			operation.task = Run();
			return operation;
		}
		public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }

		async Task Run() {
			System.Threading.Interlocked.Increment(ref inFlight);
			try {
				var message = new HttpRequestMessage(new HttpMethod(method), url);
				if (uploadHandler != null) {
					message.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
					string type = GetRequestHeader("Content-Type") ?? uploadHandler.contentType;
					if (type != null) message.Content.Headers.TryAddWithoutValidation("Content-Type", type);
				}
				foreach (var h in headers.Where(h => h.Key != "Content-Type")) message.Headers.TryAddWithoutValidation(h.Key, h.Value);
				using (var cts = new System.Threading.CancellationTokenSource(timeout > 0 ? TimeSpan.FromSeconds(timeout) : TimeSpan.FromSeconds(100))) {
					HttpResponseMessage response = await client.SendAsync(message, cts.Token).ConfigureAwait(false);
					responseCode = (long)response.StatusCode;
					responseHeaders = response.Headers.Concat(response.Content.Headers).ToDictionary(h => h.Key, h => string.Join(",", h.Value));
					byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (downloadHandler != null) { downloadHandler.bytes = body; downloadHandler.isDone = true; }
					if (responseCode >= 400) { result = Result.ProtocolError; error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase; }
					else result = Result.Success;
				}
			} catch (Exception e) {
				result = Result.ConnectionError;
				error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
			} finally {
				System.Threading.Interlocked.Decrement(ref inFlight);
			}
		}

		public void Abort() { error = "Request aborted"; result = Result.ConnectionError; }
		public void Dispose() { }
	}
}
