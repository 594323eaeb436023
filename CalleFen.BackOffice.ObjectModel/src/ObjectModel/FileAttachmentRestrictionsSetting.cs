/*
 * Reads attachment restriction settings from a settings row. Each scalar getter passes its
 * nullable backing field by reference, together with the setting name and a fallback, to a
 * SettingsRowReaderHelper. The type restrictions are wrapped into a collection once. The two
 * helpers differ only in where they look for a named row: one searches the first child section's
 * rows and the other searches the row's direct child rows. DefaultSettings is a shared instance
 * built without row data, and the collection type turns each row of a list into a new setting
 * object.
 */
using System;
using System.Collections.Generic;
using CalleFen.BackOffice.Helpers.SettingsCard;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.BackOffice.ObjectModel
{
	public sealed class FileAttachmentRestrictionsSetting
	{
		/// <summary>
		/// Created on the first read of DefaultSettings and reused afterwards.
		/// </summary>
		private static FileAttachmentRestrictionsSetting defaultSettings;

		private const string AllFilesMaxSizeSettingName = "FileSizeRestrictionsAllFilesMaxSize";
		private const string ExclusiveGroupIdSettingName = "FileSizeRestrictionsExclusiveGroupId";
		private const string HasExclusiveGroupSettingName = "FileSizeRestrictionsHasExclusiveGroup";
		private const string SingleFileMaxSizeSettingName = "FileSizeRestrictionsSingleFileMaxSize";
		private const string TypeRestrictionsSettingName = "FileTypeRestrictionsSettings";

		private readonly SettingsRowReaderHelper rowReaderHelper;
		private readonly SettingsRowReaderHelper typeRestrictionsRowReaderHelper;

		private int? allFilesMaxSize;
		private Guid? exclusiveGroupId;
		private bool? hasExclusiveGroup;
		private int? singleFileMaxSize;
		private FileTypeRestrictionsSettingCollection typeRestrictionsSettings;

		public static FileAttachmentRestrictionsSetting DefaultSettings => defaultSettings ?? (defaultSettings = new FileAttachmentRestrictionsSetting());

		public int AllFilesMaxSize => rowReaderHelper.GetSettingValue(ref allFilesMaxSize, AllFilesMaxSizeSettingName, 0);

		public Guid ExclusiveGroupId => rowReaderHelper.GetSettingValue(ref exclusiveGroupId, ExclusiveGroupIdSettingName, Guid.Empty);

		public bool HasExclusiveGroup => rowReaderHelper.GetSettingValue(ref hasExclusiveGroup, HasExclusiveGroupSettingName, false);

		public int SingleFileMaxSize => rowReaderHelper.GetSettingValue(ref singleFileMaxSize, SingleFileMaxSizeSettingName, 0);

		/// <summary>
		/// Built on the first read and then returned for every later read.
		/// </summary>
		public FileTypeRestrictionsSettingCollection TypeRestrictions =>
			typeRestrictionsSettings ??
			(typeRestrictionsSettings = new FileTypeRestrictionsSettingCollection(
				 typeRestrictionsRowReaderHelper.GetChildRowsSettings(TypeRestrictionsSettingName))
			);

		public FileAttachmentRestrictionsSetting(RowData settingsRowData)
		{
			// A null row fails at once rather than when the first setting is read.
			if (settingsRowData == null)
			{
				throw new ArgumentNullException(nameof(settingsRowData));
			}

			// Finds the row whose "Name" column equals the setting name among the rows of the
			// first child section.
			rowReaderHelper = new SettingsRowReaderHelper(settingsRowData, (rowData, settingName) => rowData.ChildSections[0].Rows.Find("Name", settingName));
			// Searches the settings row's own child rows by "Name" instead of a child section.
			typeRestrictionsRowReaderHelper = new SettingsRowReaderHelper(settingsRowData, (rowData, settingName) => rowData.ChildRows.Find("Name", settingName));
		}

		/// <summary>
		/// Builds the default instance. Fields are filled in advance and the helpers are stubs, so
		/// the getters return the cached values and TypeRestrictions is empty.
		/// </summary>
		private FileAttachmentRestrictionsSetting()
		{
			exclusiveGroupId = Guid.Empty;
			hasExclusiveGroup = false;
			singleFileMaxSize = 0;
			allFilesMaxSize = 0;

			rowReaderHelper = new SettingsRowReaderHelperStub();
			// Both helpers point to the same stub, since the default instance has no rows to tell
			// apart.
			typeRestrictionsRowReaderHelper = rowReaderHelper;
		}
	}

	/// <summary>
	/// Enumerable over several restriction rows, yielding one setting object per row.
	/// </summary>
	public sealed class FileAttachmentRestrictionsSettingCollection : IEnumerable<FileAttachmentRestrictionsSetting>
	{
		private readonly IEnumerable<RowData> fileAttachmentRestrictionsSettingsRows;

		internal FileAttachmentRestrictionsSettingCollection(IEnumerable<RowData> fileAttachmentRestrictionsSettingRows)
		{
			if (fileAttachmentRestrictionsSettingRows == null)
			{
				throw new ArgumentNullException(nameof(fileAttachmentRestrictionsSettingRows));
			}

			fileAttachmentRestrictionsSettingsRows = fileAttachmentRestrictionsSettingRows;
		}

		public IEnumerator<FileAttachmentRestrictionsSetting> GetEnumerator()
		{
			// Every call builds a new enumerator whose factory wraps each row in a fresh
			// FileAttachmentRestrictionsSetting.
			return new SettingRowsEnumerator<FileAttachmentRestrictionsSetting>(fileAttachmentRestrictionsSettingsRows,
				row => new FileAttachmentRestrictionsSetting(row));
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			// Non-generic enumeration forwards to the generic one.
			return this.GetEnumerator();
		}
	}
}
