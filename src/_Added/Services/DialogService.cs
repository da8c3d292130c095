/*
 * Keeps open message dialogs in a queue: the first entry is the one shown (Current) while later
 * ones wait, and Last is the one added most recently. Show builds a dialog with its localized
 * message and appends it. Confirm and Cancel remove the current dialog and then call its callback;
 * Close and CloseAll only mark dialogs closed. DialogSystem polls IsOpen on a loading dialog, so
 * closing that dialog also abandons its request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Message and confirmation dialogs.
public class DialogService : MonoBehaviour
{

	public enum DialogStyle
	{
		Default, Confirmation, Error, Loading, Alert, Alternate, AreaColumn, Assert, BLUE, CFNBCHFJMDN, Critical,
		Exception, GREEN, GREY, High, Info, Locked, Log, Low, Message, NoButton, None, Notice, ORANGE, Ok, PURPLE,
		Progress, Question, RED, Right, Standard, Success, WHITE, Warning, YELLOW, Yes, YesNo, Yes_No = YesNo
	}

	public class Dialog
	{
		public string Key;
		public string[] Parameters;
		public string Message;
		public Action OnConfirm;
		public Action OnCancel;
		/// <summary>
		/// True from Show until Close or CloseAll sets it false; a pending request polls it.
		/// </summary>
		public bool IsOpen;
	}

	public static DialogService Instance { get; private set; }

	/// <summary>
	/// Oldest first: index 0 is the dialog on screen.
	/// </summary>
	private readonly List<Dialog> queue = new List<Dialog>();

	public DialogService()
	{
		Instance = this;
	}

	public static DialogService GetInstance() { return Instance; }
	public static DialogService Get() { return Instance; }

	public Dialog Current { get { return queue.Count > 0 ? queue[0] : null; } }
	public Dialog Last { get; private set; }

	public bool IsActive() { return queue.Count > 0; }

	/// <summary>
	/// A dialog shown while another is open waits behind it, so Current changes only when earlier
	/// dialogs close. Arguments are put in order parameter, then parameters, as in the input
	/// dialogs.
	/// </summary>
	public Dialog Show(string section, string key, string parameter = null, string[] parameters = null, Action onConfirm = null, Action onCancel = null, bool closable = true, string helpUrl = null, TextAnchor alignment = TextAnchor.MiddleCenter, bool large = false, DialogStyle style = DialogStyle.Default, string title = null, string message = null, string confirmText = null, string cancelText = null)
	{
		var args = new List<string>();
		if (parameter != null) args.Add(parameter);
		if (parameters != null) args.AddRange(parameters);
		var dialog = new Dialog
		{
			Key = key,
			Parameters = args.ToArray(),
			Message = message ?? Localize(section, key + "_Message", args.ToArray()),
			OnConfirm = onConfirm,
			OnCancel = onCancel,
			IsOpen = true
		};
		queue.Add(dialog);
		Last = dialog;
		Debug.LogFormat("[Dialog] {0}/{1} ({2}): {3}", section, key, style, dialog.Message);
		return dialog;
	}

	public Dialog ShowDialog(string section, string key, string parameter = null, string[] parameters = null, Action onConfirm = null, Action onCancel = null, bool closable = true, string helpUrl = null, TextAnchor alignment = TextAnchor.MiddleCenter, bool large = false, DialogStyle style = DialogStyle.Default, string title = null, string message = null, string confirmText = null, string cancelText = null)
	{
		return Show(section, key, parameter, parameters, onConfirm, onCancel, closable, helpUrl, alignment, large, style, title, message, confirmText, cancelText);
	}

	public Dialog ShowMessage(string section, string key, string parameter = null, string[] parameters = null, Action onConfirm = null, Action onCancel = null, bool closable = true, string helpUrl = null, TextAnchor alignment = TextAnchor.MiddleCenter, bool large = false, DialogStyle style = DialogStyle.Default, string title = null, string message = null, string confirmText = null, string cancelText = null)
	{
		return Show(section, key, parameter, parameters, onConfirm, onCancel, closable, helpUrl, alignment, large, style, title, message, confirmText, cancelText);
	}

	public Dialog Message(string section, string key, string parameter = null, string[] parameters = null, Action onConfirm = null, Action onCancel = null, bool closable = true, string helpUrl = null, TextAnchor alignment = TextAnchor.MiddleCenter, bool large = false, DialogStyle style = DialogStyle.Default, string title = null, string message = null, string confirmText = null, string cancelText = null)
	{
		return Show(section, key, parameter, parameters, onConfirm, onCancel, closable, helpUrl, alignment, large, style, title, message, confirmText, cancelText);
	}

	public Dialog Open(string section, string key, string parameter = null, string[] parameters = null, Action onConfirm = null, Action onCancel = null, bool closable = true, string helpUrl = null, TextAnchor alignment = TextAnchor.MiddleCenter, bool large = false, DialogStyle style = DialogStyle.Default, string title = null, string message = null, string confirmText = null, string cancelText = null)
	{
		return Show(section, key, parameter, parameters, onConfirm, onCancel, closable, helpUrl, alignment, large, style, title, message, confirmText, cancelText);
	}

	// The confirm (OK) button of the dialog shown
	public void Confirm()
	{
		Dialog dialog = Current;
		if (dialog == null) return;
		// The dialog is removed before its callback runs, so Current is already the next queued
		// dialog, and any dialog the callback shows queues behind those still open.
		Close(dialog);
		if (dialog.OnConfirm != null) dialog.OnConfirm();
	}

	// The cancel (close) button of the dialog shown
	public void Cancel()
	{
		Dialog dialog = Current;
		if (dialog == null) return;
		// Same order as Confirm: remove first, then call OnCancel.
		Close(dialog);
		if (dialog.OnCancel != null) dialog.OnCancel();
	}

	/// <summary>
	/// Any queued dialog may be closed, not just the current one; a dialog that is not in the queue
	/// is only marked closed.
	/// </summary>
	public void Close(Dialog dialog)
	{
		dialog.IsOpen = false;
		queue.Remove(dialog);
	}

	// Closes every dialog, answering none
	public void CloseAll()
	{
		// No callbacks are called; each removed dialog is marked closed, so any request waiting on
		// a loading dialog is aborted as Cancelled.
		foreach (Dialog dialog in queue) dialog.IsOpen = false;
		queue.Clear();
	}

	/// <summary>
	/// Falls back to the key itself, e.g. "Saved_Message".
	/// </summary>
	private static string Localize(string section, string key, string[] args)
	{
		LocalizationService localization = LocalizationService.GetInstance();
		return localization != null ? localization.GetText(section, key, args) : key;
	}
}
