namespace Belveren.Util {
	using System;
	using Microsoft.Win32;

	public static class TimeZoneUtil {

		/// <summary>
		/// This gets the userr friendly display name of the server's time zone - such as
		/// '(UTC-08:00) Pacific Time (US &amp; Canada) / Tijuana'
		/// </summary>
		/// <returns>The name of the server's timezone, or null if it can't be determined.</returns>
		public static string GetServerTimezoneName() {
			// This is gross, but it works. This fetches a list of all the zones in the registry, and finds the display
			// name of whichever one has a standard name equal to the one returned in the dotnet API call: TimeZone.CurrentTimeZone.StandardName.
			const string registryKey = "SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Time Zones";
			// OpenSubKey returns null when the key is absent or unreadable, which makes the next
			// line throw.
			using (RegistryKey mainKey = Registry.LocalMachine.OpenSubKey(registryKey)) {
				string[] subKeyNames = mainKey.GetSubKeyNames();
				foreach (string subKeyName in subKeyNames) {
					using (RegistryKey subKey = mainKey.OpenSubKey(subKeyName)) {
						// Matches the registry's Std value against the current zone's standard
						// name. The first match in enumeration order wins.
						if (subKey != null && string.Equals(subKey.GetValue("Std") as string, TimeZone.CurrentTimeZone.StandardName)) {
							// Returns null when the Display value is missing or not a string.
							return subKey.GetValue("Display") as string;
						}
					}
				}
			}

			return null;
		}
	}
}
