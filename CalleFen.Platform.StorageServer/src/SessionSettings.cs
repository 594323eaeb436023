/*
 * Holds named session settings as SettingType records that carry a string value, a type tag and a
 * read-only flag, and converts them to and from settings XML. The typed SetValue overloads store
 * everything as strings: ints in decimal, bools as "1"/"0", Guids upper-case without braces,
 * DateTimes in the invariant sortable pattern. The typed getters convert back and fall back to a
 * default when a name is missing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using CalleFen.Platform.Xml.Schemas;
using CalleFen.Platform.StorageServer.Database;

namespace CalleFen.Platform.StorageServer
{
	public sealed class SessionSettings
	{
		#region Private fields

		/// <summary>
		/// Keys are compared with the default, case-sensitive string comparer.
		/// </summary>
		private Dictionary<string, SettingType> m_settings;

		#endregion

		#region Constructor

		internal SessionSettings()
		{
			m_settings = new Dictionary<string, SettingType>();
		}

		#endregion

		#region (De)serialization methods

		/// <summary>
		/// Each entry goes through SetValue, so a name that repeats in the XML overwrites the
		/// earlier value unless that earlier entry is read-only, in which case it throws.
		/// </summary>
		internal static SessionSettings Deserialize(string settingsXml)
		{
			SessionSettings settings = new SessionSettings();
			Settings data = Helpers.XmlHelper<Settings>.Deserialize(settingsXml);
			foreach (SettingType st in data.Setting)
				settings.SetValue(st.Name, st.Value, st.Type, st.ReadOnly);

			return settings;
		}

		internal string Serialize()
		{
			SettingType[] settingList = new SettingType[m_settings.Count];
			m_settings.Values.CopyTo(settingList, 0);
			Settings data = new Settings();
			data.Setting = settingList;

			string value = Helpers.XmlHelper<Settings>.Serialize(data);
			// Any attribute whose whole value is "true" or "false", including ReadOnly, is
			// rewritten to "1"/"0".
			return value.Replace("=\"true\"", "=\"1\"").Replace("=\"false\"", "=\"0\"");
		}

		internal SettingType[] GetSettingsList()
		{
			SettingType[] settingList = new SettingType[m_settings.Values.Count];
			m_settings.Values.CopyTo(settingList, 0);
			
			return settingList;
		}

		#endregion

		#region Object interaction methods

		/// <summary>
		/// Returns the stored string, but the caller's default object untouched, so a getter's
		/// default can be an int or a Guid.
		/// </summary>
		public object GetValue(string settingName, object defValue)
		{
			SettingType setting = null;
			if (m_settings.TryGetValue(settingName, out setting))
				return setting.Value;

			return defValue;
		}

		/// <summary>
		/// For an existing name only the value and type change, and the readOnly argument is
		/// ignored. A read-only setting can't be changed after it is created.
		/// </summary>
		public void SetValue(string settingName, string settingValue, string settingType, bool readOnly)
		{
			SettingType setting = null;
			if (m_settings.TryGetValue(settingName, out setting))
			{
				if (setting.ReadOnlySpecified && setting.ReadOnly)
					throw Helpers.ExceptionHelper.CreateException(ErrorCodeEnum.InternalFailure, Resources.Error_SessionSettingReadOnly, settingName);

				setting.Value = settingValue;
				setting.Type = settingType;
				return;
			}

			setting = new SettingType();
			setting.Name = settingName;
			setting.Value = settingValue;
			setting.Type = settingType;
			setting.ReadOnly = readOnly;
			// ReadOnlySpecified is always set, so the flag is written when the settings are
			// serialized.
			setting.ReadOnlySpecified = true;
			
			m_settings.Add(settingName, setting);
		}

		public void SetValue(string settingName, int settingValue, bool readOnly)
		{
			SetValue(settingName, settingValue.ToString(), "int", readOnly);
		}

		public void SetValue(string settingName, int settingValue)
		{
			SetValue(settingName, settingValue, false);
		}

		public int GetInt32Value(string settingName, int defValue)
		{
			// Convert.ToInt32 parses the stored string, for example "42" becomes 42. A non-numeric
			// value throws FormatException.
			return Convert.ToInt32(GetValue(settingName, defValue));
		}

		public int GetInt32Value(string settingName)
		{
			return GetInt32Value(settingName, 0);
		}

		public void SetValue(string settingName, bool settingValue, bool readOnly)
		{
			SetValue(settingName, settingValue ? "1" : "0", "Boolean", readOnly);
		}

		public void SetValue(string settingName, bool settingValue)
		{
			SetValue(settingName, settingValue, false);
		}

		public bool GetBooleanValue(string settingName, bool defValue)
		{
			// Any number other than 1 reads as false, for example "0" or "2".
			return GetInt32Value(settingName, (defValue) ? 1 : 0) == 1;
		}

		public bool GetBooleanValue(string settingName)
		{
			return GetBooleanValue(settingName, false);
		}

		public void SetValue(string settingName, string settingValue, bool readOnly)
		{
			SetValue(settingName, settingValue, "string", readOnly);
		}

		public void SetValue(string settingName, string settingValue)
		{
			SetValue(settingName, settingValue, false);
		}

		public string GetStringValue(string settingName, string defValue)
		{
			return Convert.ToString(GetValue(settingName, defValue));
		}

		public string GetStringValue(string settingName)
		{
			return GetStringValue(settingName, String.Empty);
		}

		public void SetValue(string settingName, Guid settingValue, bool readOnly)
		{
			SetValue(settingName, settingValue.ToString("D").ToUpper(), "string", readOnly);
		}

		public void SetValue(string settingName, Guid settingValue)
		{
			SetValue(settingName, settingValue, false);
		}

		public Guid GetGuidValue(string settingName, Guid defValue)
		{
			// An empty stored value counts as absent and yields defValue.
			string value = Convert.ToString(GetValue(settingName, String.Empty));
			if (value.Length > 0)
				return new Guid(value);
			else
				return defValue;
		}

		public Guid GetGuidValue(string settingName)
		{
			return GetGuidValue(settingName, Guid.Empty);
		}

		public void SetValue(string settingName, DateTime settingValue, bool readOnly)
		{
			// Uses the invariant sortable pattern, which carries no time-zone offset, so
			// GetDateTimeValue parses it back with the same culture.
			SetValue(settingName, settingValue.ToString("s", CultureInfo.InvariantCulture), "dateTime", readOnly);
		}

		public void SetValue(string settingName, DateTime settingValue)
		{
			SetValue(settingName, settingValue, false);
		}

		public DateTime GetDateTimeValue(string settingName, DateTime defValue)
		{
			string value = Convert.ToString(GetValue(settingName, String.Empty));
			if (value.Length > 0)
				return DateTime.Parse(value, CultureInfo.InvariantCulture);
			else
				return defValue;
		}

		public DateTime GetDateTimeValue(string settingName)
		{
			return GetDateTimeValue(settingName, DateTime.MinValue);
		}

		public override string ToString()
		{
			return Serialize();
		}

		#endregion
	}
}
