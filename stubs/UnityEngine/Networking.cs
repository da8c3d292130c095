// Stand-in for the Unity engine's web requests (UnityEngine.Networking)
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
	}
}

namespace UnityEngine.Networking
{

	public class DownloadHandler : IDisposable
	{
		internal byte[] bytes;
		public string text { get { return bytes == null ? null : Encoding.UTF8.GetString(bytes); } }
		public bool isDone { get; internal set; }
		public void Dispose() { }
	}
	public class DownloadHandlerBuffer : DownloadHandler { }
	public class UploadHandler : IDisposable
	{
		internal byte[] bytes;
		public byte[] data { get { return bytes; } }
		public string contentType;
		public void Dispose() { }
	}
	public class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { bytes = data; } }

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }
		internal Task task;
		public override bool isDone { get { if (!base.isDone && task != null && task.IsCompleted) Complete(); return base.isDone; } }
	}

	public class UnityWebRequest : IDisposable
	{
		public const string kHttpVerbGET = "GET";
		public const string kHttpVerbPOST = "POST";
		static readonly HttpClient client = new HttpClient();
		static int inFlight;
		// requests sent and not answered yet: the host lets real time pass while there are some
		public static int InFlight { get { return inFlight; } }
		public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

		UnityWebRequestAsyncOperation operation;
		public string url;
		public string method = kHttpVerbGET;
		public int timeout;
		/// <summary>
		/// Unity's two-argument constructor leaves downloadHandler null; this stub always attaches
		/// a buffer.
		/// </summary>
		public DownloadHandler downloadHandler = new DownloadHandlerBuffer();
		public UploadHandler uploadHandler;
		public long responseCode { get; private set; }
		public string error { get; private set; }
		public Result result { get; private set; }

		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

		public static UnityWebRequest Post(string uri, WWWForm form) { return Post(uri, form.fields.ToDictionary(f => f.Key, f => f.Value)); }
		public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
		{
			var r = new UnityWebRequest(uri, kHttpVerbPOST);
			r.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(FormEncode(formFields))) { contentType = "application/x-www-form-urlencoded" };
			return r;
		}

		internal static string FormEncode(IEnumerable<KeyValuePair<string, string>> fields)
		{
			return string.Join("&", fields.Select(f => EscapeURL(f.Key) + "=" + EscapeURL(f.Value)));
		}
		public static string EscapeURL(string s) { return s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+"); }

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			operation = new UnityWebRequestAsyncOperation { webRequest = this };
			operation.task = Run();
			return operation;
		}

		async Task Run()
		{
			System.Threading.Interlocked.Increment(ref inFlight);
			try
			{
				var message = new HttpRequestMessage(new HttpMethod(method), url);
				if (uploadHandler != null)
				{
					message.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
					string type = uploadHandler.contentType;
					if (type != null) message.Content.Headers.TryAddWithoutValidation("Content-Type", type);
				}
				// A timeout of 0 means no timeout in Unity; here it becomes 100 seconds.
				using (var cts = new System.Threading.CancellationTokenSource(timeout > 0 ? TimeSpan.FromSeconds(timeout) : TimeSpan.FromSeconds(100)))
				{
					HttpResponseMessage response = await client.SendAsync(message, cts.Token).ConfigureAwait(false);
					responseCode = (long)response.StatusCode;
					byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (downloadHandler != null) { downloadHandler.bytes = body; downloadHandler.isDone = true; }
					if (responseCode >= 400) { result = Result.ProtocolError; error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase; }
					else result = Result.Success;
				}
			}
			catch (Exception e)
			{
				result = Result.ConnectionError;
				error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
			}
			finally
			{
				System.Threading.Interlocked.Decrement(ref inFlight);
			}
		}

		/// <summary>
		/// Only the fields change here: the HTTP request keeps running and may later overwrite
		/// result and error, while Unity cancels it.
		/// </summary>
		public void Abort() { error = "Request aborted"; result = Result.ConnectionError; }
		public void Dispose() { }
	}
}
