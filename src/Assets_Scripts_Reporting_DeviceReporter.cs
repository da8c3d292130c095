/*
 * Writes build, OS, device model and screen details through the inherited SetString, IncrementStat
 * and GetInt calls, and exposes a GL counter read back through several methods. ReportDisplayInfo
 * reads that counter before bumping it, so the order of those two steps decides when FLV is
 * written. One static Instance is shared by every accessor.
 */
using System;
using UnityEngine;

public class DeviceReporter : ReportingBase {
    public const String VersionKey = "GV";
    public const String UnityVersionKey = "UGV";
    public const String GlKey = "GL";
    public const String FlvVersionKey = "FLV";
    public const String DeviceModelKey = "DM";
    public const String ResolutionKey = "DR";
    public const String OperatingSystemKey = "DO";
    public const String GrKey = "GR";
    public const String LrKey = "LR";
    public const String MplsKey = "MPLS";
    public const String MplKey = "MPL";
    public const String MlKey = "ML";
    public const String TsKey = "TS";
    public const String PpKey = "PP";
    public const String FfpKeyFormat = "FFP_{0}";
    
    public static DeviceReporter Instance { get; private set; }
    
    /// <summary>
    /// The last constructed reporter replaces Instance, so all three static accessors return it;
    /// before any construction they return null.
    /// </summary>
    public DeviceReporter() {
        Instance = this;
    }
    
    public void ReportDisplayInfo() {
            // GL is read before the increment below, so FLV is set only while the stored value is
            // still at most 1.
            bool v0 = this.GetGlCount() <= 1;
            if (v0) {
                this.SetString(FlvVersionKey, UnityEngine.Application.version, true);
            }
            this.IncrementStat(GlKey, 1, 0, true);
            this.SetString(VersionKey, UnityEngine.Application.version, true);
            this.SetString(OperatingSystemKey, UnityEngine.SystemInfo.operatingSystem, true);
            this.SetString(DeviceModelKey, UnityEngine.SystemInfo.deviceModel, true);
            // Example: a 1920 by 1080 screen at 60 Hz in fullscreen gives "1920x1080@60fps
            // (Fullscreen)".
            this.SetString(ResolutionKey, string.Format("{0}x{1}@{2}fps ({3})", UnityEngine.Screen.currentResolution.width, UnityEngine.Screen.currentResolution.height, UnityEngine.Screen.currentResolution.refreshRate, (!UnityEngine.Screen.fullScreen) ? "Windowed" : "Fullscreen"), true);
    }
    
    public int GetGlCount() {
        return this.GetInt(GlKey, 0);
    }
    
    public static DeviceReporter GetInstance() => Instance;
    public static DeviceReporter FetchInstance() => Instance;
    public static DeviceReporter ReadInstance() => Instance;
    
    /// <summary>
    /// Returns the same GL value as GetGlCount, as GetTsnBuildCount below does.
    /// </summary>
    public int CountEmailLookups() {
        return this.GetGlCount();
    }
    
    public int GetTsnBuildCount() {
        return this.GetGlCount();
    }
    
}
