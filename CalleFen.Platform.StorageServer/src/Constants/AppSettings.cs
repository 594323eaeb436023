using System;
using System.Globalization;

namespace CalleFen.Platform.StorageServer.Constants
{
	/// <summary>
	/// Reads the server settings of the host (<see cref="IApplication.AppSettings"/>). A setting that is
	/// absent, empty or not of the type asked for gives the default.
	/// </summary>
	internal static class AppSettings
	{
		public static string GetStringSetting(IApplication application, string key)
		{
			return GetStringSetting(application, key, String.Empty);
		}

		public static string GetStringSetting(IApplication application, string key, string defaultValue)
		{
			string value = application.AppSettings != null ? application.AppSettings[key] : null;
			return String.IsNullOrEmpty(value) ? defaultValue : value;
		}

		public static bool GetBooleanSetting(IApplication application, string key)
		{
			return GetBooleanSetting(application, key, false);
		}

		/// <summary>
		/// "true"/"false" in any case, or a number, where any number but 0 is true.
		/// </summary>
		public static bool GetBooleanSetting(IApplication application, string key, bool defaultValue)
		{
			string value = GetStringSetting(application, key, null);
			bool result;
			int number;
			if (value == null)
				return defaultValue;
			if (Boolean.TryParse(value.Trim(), out result))
				return result;
			if (Int32.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
				return number != 0;
			return defaultValue;
		}

		public static int GetInt32Setting(IApplication application, string key)
		{
			return GetInt32Setting(application, key, 0);
		}

		public static int GetInt32Setting(IApplication application, string key, int defaultValue)
		{
			string value = GetStringSetting(application, key, null);
			int result;
			return value != null && Int32.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result)
				? result : defaultValue;
		}
	}
}
