/*
 * Holds serialized settings for the directory and file names of the Python scripts that start
 * recording, stop recording and name the last video. The constructor registers the newest instance
 * as the shared Instance.
 */
using System.Diagnostics;
using UnityEngine;

public class RecordingScripts : RecordingBase
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private static RecordingScripts instance;
  [SerializeField]
  private string scriptsDirPath = "D:\\Dev\\Gladiabots\\Python\\";
  [SerializeField]
  private string startRecordingScriptName = "StartRecording.py";
  [SerializeField]
  private string stopRecordingScriptName = "StopRecording.py";
  [SerializeField]
  private string nameVideoScriptName = "NameLastVideo.py";

  public RecordingScripts() => Instance = this;

  public static RecordingScripts Instance
  {
    get => RecordingScripts.instance;
    private set => RecordingScripts.instance = value;
  }
}
