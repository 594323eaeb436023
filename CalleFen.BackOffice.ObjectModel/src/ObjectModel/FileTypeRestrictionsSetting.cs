/*
 * Reads one file-type restriction from a settings row: a forbid flag, an extension and a size.
 * Each value is looked up by name among the first child section's rows through
 * SettingsRowReaderHelper, with a nullable field passed by reference. DefaultSettings is a shared
 * instance whose fields are filled in advance.
 */
using System;
using CalleFen.BackOffice.Helpers.SettingsCard;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.BackOffice.ObjectModel
{
	public sealed class FileTypeRestrictionsSetting
	{
		private static FileTypeRestrictionsSetting defaultSettings;

		private const string ForbidAddingFileSettingName = "FileTypeRestrictionsForbidAddingFileType";
		private const string FileExtSettingName = "FileTypeRestrictionsFileExtension";
		private const string FileSizeSettingName = "FileTypeRestrictionsFileSize";

		private readonly SettingsRowReaderHelper rowReaderHelper;

		private bool? forbidAddingFile;
		private string fileExt;
		private int? fileSize;
		
		public static FileTypeRestrictionsSetting DefaultSettings => defaultSettings ?? (defaultSettings = new FileTypeRestrictionsSetting());

		public bool ForbidAddingFile => rowReaderHelper.GetSettingValue(ref forbidAddingFile, ForbidAddingFileSettingName, true);

		public string FileExt => rowReaderHelper.GetSettingValue(ref fileExt, FileExtSettingName, string.Empty, true);

		public int FileSize => rowReaderHelper.GetSettingValue(ref fileSize, FileSizeSettingName, 0);

		internal FileTypeRestrictionsSetting(RowData settingsRowData)
		{
			if (settingsRowData == null)
			{
				throw new ArgumentNullException(nameof(settingsRowData));
			}
			
			rowReaderHelper = new SettingsRowReaderHelper(settingsRowData, (rowData, settingName) => rowData.ChildSections[0].Rows.Find("Name", settingName));
		}

		/// <summary>
		/// Fills the fields with false, an empty string and zero. The ForbidAddingFile getter
		/// passes true as its fallback, so this prefilled value and that fallback differ.
		/// </summary>
		private FileTypeRestrictionsSetting()
		{
			fileExt = string.Empty;
			fileSize = 0;
			forbidAddingFile = false;
			
			rowReaderHelper = new SettingsRowReaderHelperStub();
		}
	}
}
