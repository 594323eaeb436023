/*
 * Reads and writes named settings stored in one settings dictionary card. Rows are nested as
 * extension, then group, then value rows, and groups can also hold subgroup rows with child rows.
 * Every access goes through TryGetSettingsGroup, which fetches the card from the session's
 * CardManager on each call and looks up rows by their Name field. Exceptions are swallowed
 * throughout: readers return null or default(T), and the writer returns false. The
 * ISettingsCardService members only forward to the private methods.
 */
using CalleFen.Platform;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Metadata;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Persistence;
using System;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	internal sealed class SettingsCardService : SessionContextService, ISettingsCardService
	{
		private static readonly Guid SettingsCardId = new Guid("80DE828B-86CA-4824-B5E1-E1E2D2CC1CFF");
		private static readonly Guid SettingsExtensionsSectionId = new Guid("641F6AFF-1187-491A-98D5-A735A6F97204");
		private static readonly Guid SettingsGroupsSectionId = new Guid("C9185C66-5104-45C2-A0A0-18787E69DC50");
		private static readonly Guid SettingsValuesSectionId = new Guid("42BFBCAD-0407-4452-B60D-D1195CE035A1");
		private const string NameFieldName = "Name";
		private const string ValueFieldName = "Value";

		/// <summary>
		/// Goes from the group to the child row named settingsSubGroupName and returns that row's
		/// ChildRows. A missing group, a group without children, or any exception gives null.
		/// </summary>
		private RowDataCollection GetSettingsRows(string extensionName, string settingsGroupName, string settingsSubGroupName)
		{
			try
			{
				RowData row = TryGetSettingsGroup(extensionName, settingsGroupName, false);
				if (row == null || !row.HasChildRows)
					return null;

				return row.ChildRows.Find(NameFieldName, settingsSubGroupName).ChildRows;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// A missing row gives default(T). When T is Guid and the stored value is a non-empty
		/// string, the string is parsed first. A value not exactly of type T also gives default.
		/// Example: a boxed long read as int gives 0, and an unparsable Guid string is caught and
		/// gives Guid.Empty.
		/// </summary>
		private T GetSettingValueFromSettingsCard<T>(string extensionName, string settingsGroupName, string settingName)
		{
			try
			{
				var row = TryGetSettingField(extensionName, settingsGroupName, settingName);
				if (row != null)
				{
					object value = row.GetObject(ValueFieldName);
					if (typeof(T) == typeof(Guid) && !(string.IsNullOrEmpty(value as string)))
					{
						value = new Guid((string)value);
					}
					if (value is T)
					{
						return (T)value;
					}
				}
				return default(T);
			}
			catch
			{
				return default(T);
			}
		}

		/// <summary>
		/// Задаёт значение настройки в карточке настроек конкретного расширения
		/// </summary>
		/// <param name="extensionName">Условное имя расширения</param>
		/// <param name="settingsGroupName">Имя группы</param>
		/// <param name="settingName">Имя настройки</param>
		/// <param name="value">Значение настройки</param>
		/// <param name="valueType">Тип значения настройки</param>
		/// <returns>True - если операция успешно выполнена</returns>
		private bool SetSettingValue(string extensionName, string settingsGroupName, string settingName, object value, FieldType valueType)
		{
			try
			{
				// Passing true creates the group row when it is missing. A missing extension row
				// is never created, so the method then returns false.
				RowData groupRow = TryGetSettingsGroup(extensionName, settingsGroupName, true);
				if (groupRow != null)
				{
					var valuesSection = groupRow.ChildSections[SettingsValuesSectionId];
					var valueRow = valuesSection.Rows.Find(NameFieldName, settingName);
					// Name and Type are written only when a value row is created. An existing row
					// keeps its stored Type, even though the new value is written with the
					// valueType passed in.
					if (valueRow == null)
					{
						valueRow = valuesSection.Rows.AddNew();
						valueRow.SetString(NameFieldName, settingName);
						valueRow.SetInt32("Type", (int)valueType);
					}
					valueRow.SetValue(ValueFieldName, value, valueType);
					return true;
				}
				else
				{
					return false;
				}
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Uses the default createIfNotFound of false, so reading never adds a group row.
		/// </summary>
		private RowData TryGetSettingField(string extensionName, string settingsGroupName, string settingName)
		{
			try
			{
				var groupRow = TryGetSettingsGroup(extensionName, settingsGroupName);
				if (groupRow != null)
				{
					var valuesSection = groupRow.ChildSections[SettingsValuesSectionId];
					var valueRow = valuesSection.Rows.Find(NameFieldName, settingName);
					if (valueRow != null)
					{
						return valueRow;
					}
				}
				return null;
			}
			catch
			{
				return null;
			}
		}

		private RowData TryGetSettingsGroup(string extensionName, string settingsGroupName, bool createIfNotFound = false)
		{
			try
			{
				// The settings card is requested again on every lookup, without any caching here.
				CardData settingsCard = Session.CardManager.GetDictionaryData(SettingsCardId, false);
				if (settingsCard != null)
				{
					var extensionRow = settingsCard.Sections[SettingsExtensionsSectionId].Rows.Find(NameFieldName, extensionName);
					if (extensionRow != null)
					{
						var groupSection = extensionRow.ChildSections[SettingsGroupsSectionId];
						var groupRow = groupSection.Rows.Find(NameFieldName, settingsGroupName);
						// A group row is added only on request. Otherwise a missing group is
						// returned as null.
						if (groupRow == null && createIfNotFound)
						{
							groupRow = groupSection.Rows.AddNew();
							groupRow.SetString(NameFieldName, settingsGroupName);
						}
						return groupRow;
					}
				}
				return null;
			}
			catch
			{
				return null;
			}
		}

		T ISettingsCardService.GetSetting<T>(string extensionName, string settingsGroupName, string settingName)
		{
			return GetSettingValueFromSettingsCard<T>(extensionName, settingsGroupName, settingName);
		}

		RowDataCollection ISettingsCardService.GetSubgroupSettingsRows(string extensionName, string settingsGroupName, string settingsSubgroupName)
		{
			return GetSettingsRows(extensionName, settingsGroupName, settingsSubgroupName);
		}

		bool ISettingsCardService.SetSetting(string extensionName, string settingsGroupName, string settingName, object value, FieldType valueType)
		{
			return SetSettingValue(extensionName, settingsGroupName, settingName, value, valueType);
		}
	}
}
