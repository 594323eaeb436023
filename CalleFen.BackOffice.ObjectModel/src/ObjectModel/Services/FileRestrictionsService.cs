/*
 * Decides whether a file may be attached to a Document, based on attachment restriction settings
 * read for the current employee. The two entry points, one for a path on disk and one for a
 * versioned file card, take the extension and byte size from their source and pass them to the
 * core check. The core check applies only the first settings row, in this order: an exclusive
 * staff group that bypasses every limit, a per-file cap, a cap on all files in the document plus
 * the new one, then per-extension rules. Settings are read through a helper created in
 * OnInitialized and cached on the instance. Failure texts are formatted in two steps, so the file
 * name is inserted last.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using CalleFen.BackOffice.Helpers;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.SystemCards;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Persistence;
using FileData = CalleFen.Platform.ObjectManager.FileData;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// The interface is implemented only through explicit members that forward to private
	/// overloads.
	/// </summary>
	internal sealed class FileRestrictionsService : SessionContextService, IFileRestrictionsService
	{
		#region Константы
		private static class Constants
		{
			/// <summary>
			/// Идентификатор внешнего расширения конфигурации.
			/// </summary>
			public const string SettingsExtName = "CalleFen.Platform.Settings.Common.AddIn.CommonExtension";

			/// <summary>
			/// ID карточки настроек типа "Карточка ограничений на вложения".
			/// </summary>
			public const string CardSettings = "CardSettings";

			/// <summary>
			/// Имя Id таблицы типовых настроек
			/// </summary>
			public const string FileSizeRestrictionsSettings = "FileSizeRestrictionsSettings";

			/// <summary>
			/// Имя Id таблицы с подразделениями
			/// </summary>
			public const string FileSizeRestrictionsDepartment = "FileSizeRestrictionsDepartment";
		}

		/// <summary>
		/// These are the report parameter names and the result column used by
		/// IsCurrentEmployeeInStaffGroupOrChildGroups; each parameter is set only when the report
		/// defines it.
		/// </summary>
		private const string IdParameterName = "ID";
		private const string EmployeeId = "EmployeeID";
		private const string SearchValue = "SearchValue";
		
		#endregion

		/// <summary>
		/// Идентификатор отчёта проверки сотрудника в состав групп сотрудников 
		/// </summary>
		private static readonly Guid GetGroupTreeEmployeesId = new Guid("A6278677-D594-4E89-9989-16B145A38A0A");

		private SettingsCardReaderHelper settingsCardReaderHelper;
		/// <summary>
		/// Setting sizes are in kilobytes and are multiplied by this value before being compared
		/// with byte sizes; for example, a limit of 100 becomes 102400 bytes.
		/// </summary>
		private const int Kilobyte = 1024;
		private FileAttachmentRestrictionsSettingCollection fileAttachmentRestrictionsSettings;

		private IStaffService StaffService => Context.GetService<IStaffService>();

		private FileAttachmentRestrictionsSettingCollection FileAttachmentRestrictionsSettings
		{
			get
			{
				// Built on first access from the helper's rows for the current employee, then
				// reused for the life of this instance.
				return fileAttachmentRestrictionsSettings ??
					   (fileAttachmentRestrictionsSettings =
						   new FileAttachmentRestrictionsSettingCollection(
							   settingsCardReaderHelper.GetSettingRows(StaffService.GetCurrentEmployee())));
			}
		}

		private bool CanAttachFile(Document document, string fileExt, long fileSize, out string failReason)
		{
			failReason = string.Empty;
			if(document == null)
			{
				// A null document is reported through failReason, using the ArgumentNullException
				// message, instead of being thrown.
				failReason = new ArgumentNullException("document").Message;
				return false;
			}
		
			var setting = FileAttachmentRestrictionsSettings.FirstOrDefault();
			if(setting == null)
			{
				//Если настроек нет - значит все разрешено
				return true;
			}
			
			// Members of the exclusive group or its child groups skip all size and type limits; an
			// empty group id turns the bypass off even when HasExclusiveGroup is set.
			if(setting.HasExclusiveGroup
				&& setting.ExclusiveGroupId != Guid.Empty
				&& IsCurrentEmployeeInStaffGroupOrChildGroups(setting.ExclusiveGroupId))
			{
				return true;
			}

			//Получить размер всех файлов в документе
			long filesSize = document.Files.Aggregate(0L, (result, file) => result + GetFileSizeInBytes(file));
			// A limit of zero or less means no limit. Passing "{0}" as the first format argument
			// turns a {0} placeholder in the resource text back into {0}, ready for the file name
			// the callers insert. Example: a 100 KB limit against a 150000-byte file gives 102400
			// < 150000, so the file fails.
			if(setting.SingleFileMaxSize > 0 && setting.SingleFileMaxSize * Kilobyte < fileSize)
			{
				failReason = string.Format(Resources.FileRestrictionsService_SingleFileExceedMaxSize,  "{0}" , setting.SingleFileMaxSize);
				return false;
			}
			// Example: a 1000 KB limit (1024000 bytes) with 900000 bytes already attached rejects
			// a 200000-byte file, because the total is 1100000.
			if(setting.AllFilesMaxSize > 0 && setting.AllFilesMaxSize * Kilobyte < filesSize + fileSize)
			{
				failReason = string.Format(Resources.FileRestrictionsService_AllFilesExceedMaxSize, "{0}", setting.AllFilesMaxSize);
				return false;
			}

			// Picks the first type rule that lists the file's extension and that either forbids
			// the type or has a per-type size smaller than the file. A per-type size of zero
			// therefore rejects any non-empty file of that type.
			var restrictionsSetting = setting.TypeRestrictions.FirstOrDefault(
				fileTypeRestrictionsSetting => TypeRestrctionSettingContainsExtension(fileTypeRestrictionsSetting.FileExt, fileExt)
				&& (fileTypeRestrictionsSetting.ForbidAddingFile || fileTypeRestrictionsSetting.FileSize * Kilobyte < fileSize));

			if(restrictionsSetting != null)
			{
				failReason = restrictionsSetting.ForbidAddingFile
								 ? string.Format(Resources.FileRestrictionsService_ForbiddenAddFileType, "{0}", fileExt)
								 : string.Format(Resources.FileRestrictionsService_SingleFileExceedMaxSize, "{0}", restrictionsSetting.FileSize);
				return false;
			}
			
			return true;
		}

		/// <summary>
		/// Returns the current version's size, or 0 when there is no versioned file card or reading
		/// it throws; the exception is only traced, so such files add nothing to the total.
		/// </summary>
		private static long GetFileSizeInBytes(DocumentFile documentFile)
		{
			var result = 0L;
			try
			{
				var versionedFileCard = documentFile.VersionedFileCard;
				if(versionedFileCard != null)
				{
					result = versionedFileCard.CurrentVersion.LongSize;
				}	
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex.ToString());
			}
			return result;
		}

		private bool TypeRestrctionSettingContainsExtension(string extensionsString, string fileExt)
		{
			// Entries are split on comma, semicolon and space, and a leading dot is dropped on
			// both sides, so "exe; .BAT" matches ".bat" under the case-insensitive comparison.
			string[] exts = extensionsString.Split(new[] {',', ';', ' '}, StringSplitOptions.RemoveEmptyEntries);
			if(fileExt.StartsWith("."))
			{
				fileExt = fileExt.Substring(1);
			}
			foreach(string ext in exts)
			{
				string extension = ext;
				if(extension.StartsWith("."))
				{
					extension = extension.Substring(1);
				}
				if(extension.Equals(fileExt, StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}
			return false;
		}

		private bool CanAttachFile(Document document, string fileName, out string failReason)
		{
			failReason = string.Empty;
			// A path that does not exist returns false with failReason left empty.
			if(!File.Exists(fileName))
			{
				return false;
			}

			var fileInfo = new FileInfo(fileName);
			if(!CanAttachFile(document, fileInfo.Extension, fileInfo.Length, out failReason))
			{
				// Fills the {0} that the core check kept with the file name and extension.
				failReason = string.Format(failReason, fileInfo.Name);
				return false;
			}
			return true;
		}

		private bool CanAttachFile(Document document, VersionedFileCard versionedFileCard, out string failReason)
		{
			failReason = string.Empty;
			// A null card returns false with an empty failReason.
			if(versionedFileCard == null)
			{
				return false;
			}

			var fileExt = Path.GetExtension(versionedFileCard.CurrentVersion.Name);
			var fileSize = versionedFileCard.CurrentVersion.LongSize;

			if(!CanAttachFile(document, fileExt, fileSize, out failReason))
			{
				failReason = string.Format(failReason, versionedFileCard.CurrentVersion.Name);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Состоит ли текущий сотрудник в группах сотрудников, или дочерних группах
		/// </summary>
		/// <param name="groupID"></param>
		/// <returns></returns>
		private bool IsCurrentEmployeeInStaffGroupOrChildGroups(Guid groupID)
		{
			var result = false;
			// Проверка путем построения иерархии через отчет
			if(Session.ReportManager.Reports.Contains(GetGroupTreeEmployeesId))
			{
				var groupTreeEmployeesReport = Session.ReportManager.Reports[GetGroupTreeEmployeesId];

				if(groupTreeEmployeesReport.Parameters.Contains(IdParameterName))
				{
					groupTreeEmployeesReport.Parameters[IdParameterName].Value = groupID;
				}
				if(groupTreeEmployeesReport.Parameters.Contains(SearchValue))
				{
					groupTreeEmployeesReport.Parameters[SearchValue].Value = StaffService.GetCurrentEmployee().DisplayString.Trim();
				}
				var curEmpID = Context.GetObjectRef(StaffService.GetCurrentEmployee()).Id;
				// Any row whose EmployeeID equals the current employee's object id counts as
				// membership; SearchValue only narrows the rows.
				if(groupTreeEmployeesReport.GetData().Any(infoRow => infoRow.GetGuid(EmployeeId) == curEmpID))
				{
					result = true;
				}
			}
			else
			{
				var group = StaffService.GetGroup(groupID);
				if(StaffService.IsEmployeeInGroup(StaffService.GetCurrentEmployee(), group, true))
				{
					result = true;
				}
			}
			return result;
		}

		protected override void OnInitialized()
		{
			// FileAttachmentRestrictionsSettings reads through this helper, so no check may run
			// before initialization.
			settingsCardReaderHelper =
				new SettingsCardReaderHelper(Context,	Constants.SettingsExtName, 
													Constants.CardSettings, 
													Constants.FileSizeRestrictionsSettings,
													Constants.FileSizeRestrictionsDepartment,
													true);
		}

		bool IFileRestrictionsService.CanAttachFile(Document document, string fileName, out string failReason)
		{
			return CanAttachFile(document, fileName, out failReason);
		}

		bool IFileRestrictionsService.CanAttachFile(Document document, VersionedFileCard versionedFileCard, out string failReason)
		{
			return CanAttachFile(document, versionedFileCard, out failReason);
		}
	}
}
