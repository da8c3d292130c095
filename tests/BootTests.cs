using UnityEngine;
using Xunit;

public class BootTests : GameTest {

	[Fact]
	public void ReportDisplayInfoRecordsTheDisplayAndKeepsTheFirstLaunchVersion() {
		Application.version = "1.0.0";
		DeviceReporter reporter = Create<DeviceReporter>();
		reporter.Load();
		reporter.ReportDisplayInfo();
		reporter.ReportDisplayInfo();
		Application.version = "1.1.0";
		reporter.ReportDisplayInfo();

		// a restart reads the stats back from PlayerPrefs
		PlayerLoop.Reset();
		reporter = Create<DeviceReporter>();
		reporter.Load();
		Assert.Equal(3, reporter.GetGlCount());
		Assert.Equal("1.0.0", reporter.GetString(DeviceReporter.FlvVersionKey));
		Assert.Equal("1.1.0", reporter.GetString(DeviceReporter.VersionKey));
		Assert.Equal("1920x1080@60fps (Fullscreen)", reporter.GetString(DeviceReporter.ResolutionKey));
	}
}
