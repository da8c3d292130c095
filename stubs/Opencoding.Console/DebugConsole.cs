// Stand-in for the in-game debug console (Opencoding.Console): it keeps every log line the game writes and exports them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Opencoding.Console
{

	public class DebugConsole : MonoBehaviour
	{
		public static DebugConsole Instance { get; private set; }
		readonly List<string> lines = new List<string>();

		public DebugConsole()
		{
			Instance = this;
			Application.logMessageReceived += OnLog;
		}

		void OnLog(string text, string stackTrace, LogType type)
		{
			lines.Add(type == LogType.Log ? text : type + ": " + text);
		}

		void OnDestroy()
		{
			Application.logMessageReceived -= OnLog;
			if (Instance == this) Instance = null;
		}

		// Writes the kept log to the stream, then calls back (the real console may do it on a later frame)
		public void ExportLog(Stream stream, bool includeSystemInfo, Action onComplete)
		{
			var text = new StringBuilder();
			if (includeSystemInfo)
				text.AppendLine(string.Format("{0} {1} on {2} ({3})", Application.productName, Application.version, SystemInfo.operatingSystem, SystemInfo.deviceModel));
			foreach (string line in lines) text.AppendLine(line);
			byte[] bytes = Encoding.UTF8.GetBytes(text.ToString());
			stream.Write(bytes, 0, bytes.Length);
			if (onComplete != null) onComplete();
		}
	}
}
