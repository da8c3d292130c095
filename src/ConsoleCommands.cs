/*
 * Runs the in-game bug report flow. A button click clears the settings screen's authorized clicks,
 * then opens a multi-line text input dialog. The entered text and the exported debug console log
 * are sent together as a "ReportBug" player request. A success or error message dialog follows,
 * depending on the outcome.
 */
using System.Collections.Generic;
using System.IO;
using Opencoding.Console;
using UnityEngine;
using UnityEngine.UI;

public class ConsoleCommands : MonoBehaviour
{
    private Dictionary<string, object> _impressionProperties;
    public static ConsoleCommands Instance { get; private set; }

    /// <summary>
    /// Each construction overwrites the static Instance, so the most recently created component is
    /// the one it points to.
    /// </summary>
    public ConsoleCommands()
    {
        Instance = this;
    }

    public void OnBugReportButtonClick()
    {
        var settingsScreen = ServiceLocator2.GetInstance().GetModelByType<AudioAndGameSettingsScreen>();
        settingsScreen.ClearAuthorizedClicks();
        OnBugReportFromAlphaDialog();
    }

    private void OnBugReportFromAlphaDialog()
    {
        // OnBugReportMessageEntered receives the text the player enters in this dialog.
        DialogManager.GetInstance().TextInput("Common", "BugReportDisclaimer", null, null, null, 30, int.MaxValue, OnBugReportMessageEntered,
            null, null, null, null, null, null, null, InputField.LineType.MultiLineNewline, 300f, -1f, InputField.ContentType.Standard, null, null, null);
    }

    private void OnBugReportMessageEntered(string str)
    {
        var logs = new MemoryStream();
        // The log arrives through the callback, so the stream is read and closed only inside it,
        // after the export has written to it.
        DebugConsole.Instance.ExportLog(logs, true, () =>
        {
            var stream = logs.ToArray();
            var logsString = System.Text.Encoding.UTF8.GetString(stream);
            logs.Close();

            ListUtility.ResetDictionary(ref _impressionProperties, null);
            _impressionProperties.Add("message", str);
            _impressionProperties.Add("logs", logsString);

            DialogSystem.GetInstance().MakePlayerRequest<string>("ReportBug", _impressionProperties, (s =>
            {
                DialogService.GetInstance().Message("Common", "BugReportSuccess", null, null, null, null, false, null,
                    TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Default, null, null, null, null);
            }), (code, s, arg3) =>
            {
                // The error dialog passes true where the success dialog passes false, and it uses
                // the Error style.
                DialogService.GetInstance().Message("Common", "BugReportError", null, null, null, null, true, null,
                    TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Error, null, null, null, null);
                return true;
            }, "Common", "BugReportLoading", true, -1f, false);
        });
    }
}
