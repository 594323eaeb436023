/*
 * Reads named settings under one base row through a caller-supplied lookup that maps a base row
 * and a name to a setting row or null. Typed values come from the setting row's "Value" object: a
 * string is parsed when T is Guid, and a double is narrowed when T is float. The ref overloads
 * store the result in the caller's variable, so the lookup runs only while that variable is empty.
 * Every member is virtual so that a subclass built with the parameterless constructor can replace
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.BackOffice.Helpers.SettingsCard
{
	internal class SettingsRowReaderHelper
	{
		private readonly Func<RowData, string, RowData> getSettingRowFunc;

		private readonly RowData settingsBaseRow;

		public SettingsRowReaderHelper(RowData settingRow, Func<RowData, string, RowData> getSettingRowFunc)
		{
			if (settingRow == null)
			{
				throw new ArgumentNullException("settingRow");
			}
			if (getSettingRowFunc == null)
			{
				throw new ArgumentNullException("getSettingRowFunc");
			}
			settingsBaseRow = settingRow;
			this.getSettingRowFunc = getSettingRowFunc;
		}

		/// <summary>
		/// This constructor leaves both fields null, so a subclass that uses it must override every
		/// member that reads them.
		/// </summary>
		protected SettingsRowReaderHelper()
		{
		}

		public virtual IEnumerable<RowData> GetChildRowsSettings(string settingName, bool throwExceptionIfNotFound = false)
		{
			var setting = getSettingRowFunc(settingsBaseRow, settingName);
			if (setting == null)
			{
				if (throwExceptionIfNotFound)
				{
					throw new Exception("Setting not Found");
				}
				return Enumerable.Empty<RowData>();
			}
			return setting.ChildRows;
		}

		public virtual string GetSettingValue(ref string setting, string settingName, string defaultValue = "",
			bool throwExceptionIfNotFound = false)
		{
			if (string.IsNullOrWhiteSpace(setting))
			{
				// The lookup passes a null default, so a missing or blank value falls to
				// defaultValue below. For example, an empty setting with a stored value of "  "
				// yields defaultValue, which is also written back through the ref.
				setting = GetSettingValue<string>(settingName, null, throwExceptionIfNotFound);
				if (string.IsNullOrWhiteSpace(setting))
				{
					setting = defaultValue;
				}
			}
			return setting;
		}

		public virtual T GetSettingValue<T>(ref T? setting, string settingName, T defaultValue = default(T),
			bool throwExceptionIfNotFound = false) where T : struct
		{
			if (setting == null)
			{
				setting = GetSettingValue(settingName, defaultValue, throwExceptionIfNotFound);
			}
			return setting.GetValueOrDefault(defaultValue);
		}

		public virtual T GetSettingValue<T>(string settingName, T defaultValue = default(T), bool throwExceptionIfNotFound = false)
		{
			var setting = getSettingRowFunc(settingsBaseRow, settingName);
			if (setting == null)
			{
				if (throwExceptionIfNotFound)
				{
					throw new Exception("Setting not found");
				}
				return defaultValue;
			}

			var innerResult = setting.GetObject("Value");

			Guid guid;
			// When T is Guid, a stored string that parses is replaced by a Guid so that the "is T"
			// test below passes.
			if (typeof (T) == typeof (Guid) && Guid.TryParse(Convert.ToString(innerResult), out guid))
			{
				innerResult = guid;
			}

			// This runs before the "is T" test because a boxed double is never a float. For
			// example, a stored 2.5 is returned as 2.5f.
			if (innerResult is double && typeof (T) == typeof (float))
			{
				return (T) (object) (float) ((double) innerResult);
			}

			if (innerResult is T)
			{
				return (T) innerResult;
			}
			// Any other type mismatch, including a null stored value, yields defaultValue without
			// an error.
			return defaultValue;
		}
	}
}
