/*
 * SendRequest builds the form, picks the URL and timeout, may show a loading dialog, and starts
 * the Send coroutine, so the answer comes back through callbacks. Send waits for the request to
 * finish or for the loading dialog to close. Read then turns the HTTP result and the JSON body
 * into a ResponseCode and a typed answer. Success goes to onSuccess; anything else goes to the
 * error handler and may open a generic error dialog. The class also opens web pages, in an in-game
 * browser or in the system's browser.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;

// Talks to the game's web service: a request is a form POST of its parameters to <server URL><service>
public class DialogSystem : MonoBehaviour
{

	/// <summary>
	/// Read produces Success, ServerError, RequestTimeout, ClientError or ConnectionError; Send
	/// produces Cancelled when a request is abandoned.
	/// </summary>
	public enum ResponseCode
	{
		Success,
		ServerError,
		RequestTimeout,
		ClientError,
		ConnectionError,
		Cancelled,
		// the names other files' error handlers give the server's error answer
		AIEditor = ServerError, Accepted = ServerError, BugReport = ServerError, Closed = ServerError,
		Confirm = ServerError, Custom = ServerError, Debug = ServerError, Declined = ServerError, Error = ServerError,
		Exception = ServerError, Failure = ServerError, Game = ServerError, Info = ServerError,
		InvalidToken = ServerError, LimitExceeded = ServerError, MatchMode = ServerError,
		MatchedServerErrorCode = ServerError, Migration = ServerError, MultiplayerError = ServerError,
		NoRecordableMatch = ServerError, None = ServerError, Notice = ServerError, Redirect = ServerError,
		STATUS_ERROR = ServerError, Status = ServerError, Tutorial = ServerError, Warning = ServerError
	}

	/// <summary>
	/// When set and not empty, this environment variable overrides the serialized server URL for
	/// every request.
	/// </summary>
	public const string ServerUrlVariable = "GLADIABOTS_SERVER_URL";
	private const string InGameBrowserKey = "InGameBrowser";

	public static DialogSystem Instance { get; private set; }

	[SerializeField]
	private string serverURL = "http://127.0.0.1:5123/";

	[SerializeField]
	private float requestTimeout = 30f;

	public DialogSystem()
	{
		Instance = this;
	}

	public static DialogSystem Get() { return Instance; }
	public static DialogSystem GetInstance() { return Instance; }
	public static DialogSystem GetInstance2() { return Instance; }
	public static DialogSystem GetShared() { return Instance; }

	// The environment variable, else the setting
	protected virtual string GetServerUrl()
	{
		string url = Environment.GetEnvironmentVariable(ServerUrlVariable);
		if (string.IsNullOrEmpty(url)) url = serverURL;
		return url.EndsWith("/") ? url : url + "/";
	}

	public virtual void SendRequest<T>(string service, Dictionary<string, object> parameters = null, Action<T> onSuccess = null, Func<ResponseCode, string, bool, bool> errorHandler = null, string loadingTitle = null, string loadingMessage = null, bool showErrorDialog = true, float timeout = -1f, bool showLoading = true)
	{
		var form = new WWWForm();
		// Strings are sent as they are; other values are JSON-encoded, e.g. 5 as "5", true as
		// "true", a list as "[1,2]" and null as "null".
		if (parameters != null)
			foreach (KeyValuePair<string, object> parameter in parameters)
				form.AddField(parameter.Key, parameter.Value as string ?? JsonConvert.SerializeObject(parameter.Value));
		UnityWebRequest request = UnityWebRequest.Post(GetServerUrl() + service, form);
		// UnityWebRequest takes whole seconds, so the time is rounded up: 2.5 gives 3. Zero or a
		// negative value uses requestTimeout, which is 30 by default.
		request.timeout = Mathf.CeilToInt(timeout > 0f ? timeout : requestTimeout);
		DialogService.Dialog loading = null;
		// A loading dialog appears only with showLoading and a loadingMessage. The title and
		// message are passed as the dialog's section and key, so the text shown is the
		// localization of loadingMessage plus "_Message".
		if (showLoading && loadingMessage != null && DialogService.GetInstance() != null)
			loading = DialogService.GetInstance().Show(loadingTitle, loadingMessage, null, null, null, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Loading);
		StartCoroutine(Send(service, request, loading, onSuccess, errorHandler, showErrorDialog));
	}

	public void SendCommand<T>(string service, Dictionary<string, object> parameters = null, Action<T> onSuccess = null, Func<ResponseCode, string, bool, bool> errorHandler = null, string loadingTitle = null, string loadingMessage = null, bool showErrorDialog = true, float timeout = -1f, bool showLoading = true)
	{
		SendRequest(service, parameters, onSuccess, errorHandler, loadingTitle, loadingMessage, showErrorDialog, timeout, showLoading);
	}

	public void SendHubEvent<T>(string service, Dictionary<string, object> parameters = null, Action<T> onSuccess = null, Func<ResponseCode, string, bool, bool> errorHandler = null, string loadingTitle = null, string loadingMessage = null, bool showErrorDialog = true, float timeout = -1f, bool showLoading = true)
	{
		SendRequest(service, parameters, onSuccess, errorHandler, loadingTitle, loadingMessage, showErrorDialog, timeout, showLoading);
	}

	public void MakePlayerRequest<T>(string service, Dictionary<string, object> parameters = null, Action<T> onSuccess = null, Func<ResponseCode, string, bool, bool> errorHandler = null, string loadingTitle = null, string loadingMessage = null, bool showErrorDialog = true, float timeout = -1f, bool showLoading = true)
	{
		SendRequest(service, parameters, onSuccess, errorHandler, loadingTitle, loadingMessage, showErrorDialog, timeout, showLoading);
	}

	// Cancelling the loading dialog cancels the request
	private IEnumerator Send<T>(string service, UnityWebRequest request, DialogService.Dialog loading, Action<T> onSuccess, Func<ResponseCode, string, bool, bool> errorHandler, bool showErrorDialog)
	{
		UnityWebRequestAsyncOperation operation = request.SendWebRequest();
		while (!operation.isDone && (loading == null || loading.IsOpen)) yield return null;
		// The code stays Cancelled unless the request finished before its loading dialog closed; a
		// cancelled request still reaches errorHandler but never opens the generic error dialog.
		ResponseCode code = ResponseCode.Cancelled;
		string errorCode = null;
		T answer = default(T);
		if (operation.isDone)
		{
			// Closing the loading dialog first lets the next queued dialog show, including an
			// error dialog opened below.
			if (loading != null) DialogService.GetInstance().Close(loading);
			code = Read(request, out errorCode, out answer);
		}
		else
		{
			request.Abort();
		}
		request.Dispose();
		// ToString on an enum value shared by many names may print any of them, so ServerError is
		// written out; errorCode is the server's "E" value, or empty.
		UnityEngine.Debug.LogFormat("Server {0}: {1} {2}", service, code == ResponseCode.ServerError ? "ServerError" : code.ToString(), errorCode);
		if (code == ResponseCode.Success)
		{
			if (onSuccess != null) onSuccess(answer);
			yield break;
		}
		// errorHandler gets the code, the server's error code and showErrorDialog, and returns
		// true when it dealt with the error; only otherwise may the generic "UnknownRequestError"
		// dialog of section "Common" appear.
		bool handled = errorHandler != null && errorHandler(code, errorCode, showErrorDialog);
		if (!handled && showErrorDialog && code != ResponseCode.Cancelled && DialogService.GetInstance() != null)
			DialogService.GetInstance().Show("Common", "UnknownRequestError", null, null, null, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Error);
	}

	private static ResponseCode Read<T>(UnityWebRequest request, out string errorCode, out T answer)
	{
		errorCode = null;
		answer = default(T);
		if (request.result == UnityWebRequest.Result.ConnectionError)
			return request.error == "Request timeout" ? ResponseCode.RequestTimeout : ResponseCode.ConnectionError;
		if (request.result == UnityWebRequest.Result.ProtocolError)
			return request.responseCode >= 500 ? ResponseCode.ServerError : ResponseCode.ClientError;
		try
		{
			JObject json = JObject.Parse(request.downloadHandler.text);
			JToken error;
			// A body such as {"E":"InvalidToken"} is a server error whose errorCode is that value;
			// any other object is converted to T as a whole.
			if (json.TryGetValue("E", out error))
			{
				errorCode = (string)error;
				return ResponseCode.ServerError;
			}
			answer = json.ToObject<T>();
			return ResponseCode.Success;
		}
		catch (JsonException)
		{
			return ResponseCode.ClientError;
		}
	}

	/// <summary>
	/// Override to change the title, back button or full screen for every page opened in-game.
	/// </summary>
	protected virtual WebBrowserBridge.BrowserSettings GetBrowserSettings() { return GetDefaultBrowserSettings(); }

	protected virtual WebBrowserBridge.BrowserSettings GetDefaultBrowserSettings() { return new WebBrowserBridge.BrowserSettings { Title = Application.productName, ShowBackButton = true, FullScreen = true }; }

	/// <summary>
	/// The in-game browser stays on until this setting is turned off; its default is 1.
	/// </summary>
	public bool IsInGameBrowserEnabled() { return PlayerPrefs.GetInt(InGameBrowserKey, 1) == 1; }

	public void SetInGameBrowserEnabled(bool enabled) { PlayerPrefs.SetInt(InGameBrowserKey, enabled ? 1 : 0); }

	// Opens the page in the in-game browser when asked and there is one, else in the system's browser
	public void OpenUrl(string url, string title = null, bool inGame = true)
	{
		// A null or empty URL opens nothing.
		if (string.IsNullOrEmpty(url)) return;
		if (inGame && IsInGameBrowserEnabled() && WebBrowserBridge.IsSupported())
		{
			WebBrowserBridge.BrowserSettings settings = GetBrowserSettings();
			// The default settings are built anew on each call, so with them a given title changes
			// only this page.
			if (title != null) settings.Title = title;
			WebBrowserBridge.Open(url, settings);
		}
		else
		{
			Application.OpenURL(url);
		}
	}

	public void OpenWebPage(string url, string title = null, bool inGame = true) { OpenUrl(url, title, inGame); }
	public void OpenWithAuthentication(string url, string title = null, bool inGame = true) { OpenUrl(url, title, inGame); }
	public void ShowLeaderboard(string url, string title = null, bool inGame = true) { OpenUrl(url, title, inGame); }
	public void ShowRanking(string url, string title = null, bool inGame = true) { OpenUrl(url, title, inGame); }
	public void ShowMessage(string url, string title = null, bool inGame = true) { OpenUrl(url, title, inGame); }
}
