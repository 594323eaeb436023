/*
 * Reads typed settings and subgroup rows, and writes a setting, addressed by extension, group and
 * setting name.
 */
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Metadata;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>Provides methods to manage settings cards.</summary>
	public interface ISettingsCardService
	{
		/// <summary>
		/// The caller chooses T, so the stored value must be usable as that type.
		/// </summary>
		T GetSetting<T>(string extensionName, string settingsGroupName, string settingName);

		RowDataCollection GetSubgroupSettingsRows(string extensionName, string settingsGroupName, string settingsSubgroupName);

		/// <summary>
		/// The value is passed as object, with its FieldType given alongside.
		/// </summary>
		bool SetSetting(string extensionName, string settingsGroupName, string settingName, object value, FieldType valueType);
	}
}
