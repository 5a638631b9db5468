// Stand-in for the Windows registry's time-zone data, which only Windows fills: writes one
// subkey per time zone of this machine under HKLM\SOFTWARE\Microsoft\Windows NT\CurrentVersion\
// Time Zones into Mono's registry (Std = standard name, Display = display name), the values that
// Belveren.Util's TimeZoneUtil reads. Run as root with Mono's C# shell:
//     csharp stubs/TimeZoneRegistry/write-time-zones.cs
using Microsoft.Win32;

// The machine's own zone is not always among the system zones (Etc/UTC, for one).
List<TimeZoneInfo> machineZones = new List<TimeZoneInfo>(TimeZoneInfo.GetSystemTimeZones());
machineZones.Add(TimeZoneInfo.Local);

using (RegistryKey zones = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Time Zones")) {
	foreach (TimeZoneInfo zone in machineZones) {
		// Zone ids such as Europe/London would nest keys, so the separator is replaced.
		using (RegistryKey key = zones.CreateSubKey(zone.Id.Replace('/', '-'))) {
			key.SetValue("Std", zone.StandardName);
			key.SetValue("Display", zone.DisplayName);
		}
	}
}
