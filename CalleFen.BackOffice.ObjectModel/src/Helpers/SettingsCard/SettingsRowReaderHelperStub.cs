/*
 * Replaces every reader member with a version that never looks anything up. Child rows are always
 * empty and every value resolves to the supplied default, and the ref overloads still fill an
 * empty caller variable. It is built through the protected base constructor, so the base fields
 * stay null and are never touched.
 */
using System.Collections.Generic;
using System.Linq;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.BackOffice.Helpers.SettingsCard
{
	internal class SettingsRowReaderHelperStub : SettingsRowReaderHelper
	{
		public override IEnumerable<RowData> GetChildRowsSettings(string settingName, bool throwExceptionIfNotFound = false)
		{
			return Enumerable.Empty<RowData>();
		}

		public override string GetSettingValue(ref string setting, string settingName, string defaultValue = "",
			bool throwExceptionIfNotFound = false)
		{
			if (string.IsNullOrWhiteSpace(setting))
			{
				setting = defaultValue;
			}
			return setting;
		}

		public override T GetSettingValue<T>(ref T? setting, string settingName, T defaultValue = default(T),
			bool throwExceptionIfNotFound = false)
		{
			if (setting == null)
			{
				setting = defaultValue;
			}
			return setting.GetValueOrDefault(defaultValue);
		}

		public override T GetSettingValue<T>(string settingName, T defaultValue = default(T), bool throwExceptionIfNotFound = false)
		{
			return defaultValue;
		}
	}
}
