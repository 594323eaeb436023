/*
 * Builds the quick-search section queries used by choose boxes and decides how typed text is
 * matched. CreateSectionQuery puts a top-level AND group over several subgroups. These are a text
 * match across the display fields (or Name in folder mode), an optional folder-type exclusion, and
 * optional NotAvailable and NotSearchable filters. The GetSectionQuery overloads default the
 * missing flags to false and return the query as XML. GetConditionOperation reads the quick-search
 * mode from the settings dictionary once per thread and caches it, defaulting to Contains.
 */
using System;
using System.Collections.Generic;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.ConfigModel;
using CalleFen.Platform.ObjectManager.Metadata;
using CardSection = CalleFen.Platform.ObjectManager.Metadata.Section;
using CalleFen.Platform.ObjectManager.SearchModel;
using CalleFen.Platform.ObjectManager.SystemCards;

namespace CalleFen.Platform.WinForms.Controls
{
	internal static class ChooseBoxQuickSearchHelper
	{
		private static readonly Guid SettingsCardId = new Guid("80DE828B-86CA-4824-B5E1-E1E2D2CC1CFF");
		private static readonly Guid ExtensionsSectonId = new Guid("641F6AFF-1187-491A-98D5-A735A6F97204");
		private static readonly Guid SettingGroupsSectionId = new Guid("C9185C66-5104-45C2-A0A0-18787E69DC50");
		private static readonly Guid SettingsSectionId = new Guid("42BFBCAD-0407-4452-B60D-D1195CE035A1");
		private const string NavigatorExtensionName = "CalleFen.Platform.Settings.Navigator.AddIn.NavigatorExtension";
		private const string SearchBoxName = "SearchBoxSettings";
		private const string QuickSearchModeName = "QuickSearchMode";

		private const string NotAvailableField = "NotAvailable";
		private const string NotSearchableField = "NotSearchable";
		private const string NameField = "Name";
		private const string ValueField = "Value";
		private const string Type = "Type";

		/// <summary>
		/// Each thread keeps its own cached mode, and nothing in this class resets it once it is
		/// set.
		/// </summary>
		[ThreadStatic]
		private static ConditionOperation? searchMode = null;

		public static string GetSectionQuery(string query, CardSection cardSection, ConditionOperation operation, bool hideNotAvailable)
		{
			return GetSectionQuery(query, cardSection, operation, hideNotAvailable, false);
		}

		public static string GetSectionQuery(string query, CardSection cardSection, ConditionOperation operation, bool hideNotAvailable, bool hideNotSearchable)
		{
			return GetSectionQuery(query, cardSection, operation, hideNotAvailable, hideNotSearchable, false);
		}

		public static string GetSectionQuery(string query, CardSection cardSection, ConditionOperation operation, bool hideNotAvailable, bool hideNotSearchable, bool searchInFolders)
		{
			return CreateSectionQuery(query, cardSection, operation, hideNotAvailable, hideNotSearchable, searchInFolders)
				.GetXml(null, true);
		}

		public static SectionQuery CreateSectionQuery(string query, CardSection cardSection, ConditionOperation operation, bool hideNotAvailable, bool hideNotSearchable, bool searchInFolders)
		{
			SectionQuery searchQuery = cardSection.Session.CreateSectionQuery();
			// AND means every subgroup added below must match.
			searchQuery.ConditionGroup.Operation = ConditionGroupOperation.And;

			ConditionGroup group = searchQuery.ConditionGroup.ConditionGroups.AddNew();

			List<string> fields = new List<string>();
			// Folder mode searches only the Name field; otherwise the section's DisplayFields are
			// searched.
			if (searchInFolders)
				fields.Add(NameField);
			else
				fields.AddRange(cardSection.DisplayFields);

			// With several fields the group becomes an OR; for example, DisplayFields Name and
			// Code with Contains "ab" match rows where either field contains "ab". With no fields
			// the group stays empty and adds no text condition.
			if (fields.Count == 1)
			{
				group.Conditions.AddNew(fields[0], FieldType.Unistring, operation, query);
			}
			else if (fields.Count > 0)
			{
				group.Operation = ConditionGroupOperation.Or;
				foreach (string field in fields)
				{
					group.Conditions.AddNew(field, FieldType.Unistring, operation, query);
				}
			}

			if (searchInFolders)
			{
				ConditionGroup folderTypeGroup = searchQuery.ConditionGroup.ConditionGroups.AddNew();
				folderTypeGroup.Operation = ConditionGroupOperation.Or;
				// Folder mode keeps only rows whose Type is not FolderTypes.Folder.
				folderTypeGroup.Conditions.AddNew(Type, FieldType.Integer, ConditionOperation.NotEquals, FolderTypes.Folder);
			}

			// The field check skips the filter for sections without this field. The OR of
			// NotEquals 1 and IsNull keeps rows whose flag is false or unset.
			if (hideNotAvailable && cardSection.Fields.Contains(NotAvailableField))
			{
				ConditionGroup groupNotAvailable = searchQuery.ConditionGroup.ConditionGroups.AddNew();
				groupNotAvailable.Operation = ConditionGroupOperation.Or;

				groupNotAvailable.Conditions.AddNew(NotAvailableField, FieldType.Boolean, ConditionOperation.NotEquals, 1);
				groupNotAvailable.Conditions.AddNew(NotAvailableField, FieldType.Boolean, ConditionOperation.IsNull);
			}

			if (hideNotSearchable && cardSection.Fields.Contains(NotSearchableField))
			{
				ConditionGroup groupNotSearchable = searchQuery.ConditionGroup.ConditionGroups.AddNew();
				groupNotSearchable.Operation = ConditionGroupOperation.Or;

				groupNotSearchable.Conditions.AddNew(NotSearchableField, FieldType.Boolean, ConditionOperation.NotEquals, 1);
				groupNotSearchable.Conditions.AddNew(NotSearchableField, FieldType.Boolean, ConditionOperation.IsNull);
			}

			return searchQuery;
		}

		//при первом обращении читаем режим быстрого поиска типовыми средствами.
		public static ConditionOperation GetConditionOperation(UserSession session)
		{
			if (searchMode == null)
			{
				// Contains is stored before the lookup, so any missing step below leaves Contains
				// cached.
				searchMode = ConditionOperation.Contains;

				//при подключении через провайдер, справочник создается в контексте подключения => карточка не открыта
				if (session != null && session.CardManager.GetCardState(SettingsCardId) == ObjectState.Normal)
				{
					// The lookup walks the extension row named NavigatorExtensionName, then its
					// SearchBoxName settings group, then the QuickSearchModeName setting. Each
					// lookup stops at the first missing row.
					RowData extensionsRow = session.CardManager.GetDictionaryData(SettingsCardId, false).Sections[ExtensionsSectonId].Rows.Find(NameField, NavigatorExtensionName);

					if (extensionsRow != null)
					{
						RowData settingsRow = FindChildSectionRowData(extensionsRow, SettingGroupsSectionId, SearchBoxName);
						if (settingsRow != null)
						{
							RowData modeRow = FindChildSectionRowData(settingsRow, SettingsSectionId, QuickSearchModeName);
							if (modeRow != null)
							{
								// A true Value selects StartsWith; false or null selects Contains.
								searchMode = (bool)(modeRow.GetBoolean(ValueField) ?? false) ? ConditionOperation.StartsWith : ConditionOperation.Contains;
							}
						}
					}
				}
			}

			return searchMode.Value;
		}

		private static RowData FindChildSectionRowData(RowData rowData, Guid sectionId, string fieldValue)
		{
			// Finds the row in the given child section whose Name equals fieldValue, or returns
			// null if none matches.
			return rowData.ChildSections[sectionId].Rows.Find(NameField, fieldValue);
		}
	}
}
