using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using CalleFen.BackOffice.Attributes;
using CalleFen.Platform.ObjectManager;
using CalleFen.Workflow.Enums;
using CalleFen.Workflow.Attributes;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// Предоставляет сервисы для работы с зашифрованными файлами КП
	/// </summary>
	/// <remarks>
	/// Интерфейс предназначен для работы с зашифрованными файлами (как в хранилище, так и расшифрованными) и не требует непосредственного использования в прикладных решениях.
	/// Использование данного интерфейса позволяет реализовать тонкий пользовательский интерфейс, управлением которым (кнопки форм, контекстное меню, переход между формами и т.д.) управляет сервер бизнес-логики.
	/// </remarks>
	public interface ICryptService
	{
		/// <summary>
		/// Шифрует заданный файл.
		/// </summary>
		/// <param name="certificate">Сертификат.</param>
		/// <param name="fileId">Идентификатор файла.</param>
		/// <remarks>
		/// <para>Использование:</para>
		/// <example>
		/// Для зашифровывания выделенных файлов можно использовать следующий код клиентской задачи:
		/// <code>
		/// foreach (FileInfo fileInfo in messageBoxParam.SelectedFiles)
		/// {
		///		if (fileInfo.CanCrypt)
		///		{
		///			CryptFileManagerDialogContext dialogContext = new CryptFileManagerDialogContext();
		///			_crypthFileManager.DialogContext = dialogContext;
		///			dialogContext.ChooseCertificate();
		///			if (dialogContext.Certificate != null)
		///			   _crypthFileManager.Crypt(fileInfo, dialogContext.Certificate);
		///		}
		/// }
		/// </code>
		/// </example>
		/// </remarks>
		void EncryptFile(
            X509Certificate2 certificate, 
            Guid fileId);

		/// <summary>
		/// Расшифровывает заданный файл.
		/// </summary>
		/// <param name="certificate">Сертификат.</param>
		/// <param name="fileId">Идентификатор файла.</param>
		/// <param name="destStream">Поток, в который будет записан расшифрованный файл</param>
		/// <remarks>
		/// <para>Использование:</para>
		/// <example>
		/// Ниже представлен типовой код расшифровки файла:
		/// <code>
		/// protected override void DecryptExecute(object sender, EventArgs e)
		/// {
		///		DecryptFileManagerDialogContext decryptDlgContext = new DecryptFileManagerDialogContext();
		///		_decryptFileManager.DialogContext = decryptDlgContext;
		///		if (decryptDlgContext.ChooseCertificate())
		///		{
		///			string destFolderName;
		///			bool saveToFolder = decryptDlgContext.ShowSaveFileDlg(out destFolderName);
		///			if (destFolderName.Length > 0)
		///			{
		///				string lastErrMsg = String.Empty;
		///				using (decryptDlgContext.Certificate)
		///				{
		///					foreach (FileInfo fileInfo in messageBoxParam.SelectedFiles)
		///					{
		///						string fullFileName, fileDir;
		///						if (saveToFolder)
		///						{
		///							fileDir = destFolderName;
		///							fullFileName = Path.Combine(fileDir, fileInfo.Name);
		///						}
		///						else
		///						{
		///							FileInfoFolder fileInfoFolder = fileInfo as FileInfoFolder;
		///							if (fileInfoFolder != null)
		///								fileDir = fileInfoFolder.FullPath;
		///							else
		///								fileDir = String.Empty;
		///							if ((fileDir.Length == 0) || !Directory.Exists(fileDir) ||         
		///								(0 == string.Compare(fileDir, FileType.KindFolder, StringComparison.OrdinalIgnoreCase) ))
		///							{
		///								fileDir = destFolderName;
		///							}
		///							fullFileName = Path.Combine(fileDir, fileInfo.Name);
		///							int no = 0;
		///							while (File.Exists(fullFileName))
		///							{
		///								fullFileName = Path.Combine(fileDir,
		///									string.Format(CultureInfo.InvariantCulture, "{0}({1}).dat",
		///										Path.GetFileNameWithoutExtension(fileInfo.Name), ++no));
		///							};
		///						}
		///						try
		///						{
		///							_decryptFileManager.Decrypt(fileInfo,
		///								decryptDlgContext.Certificate, destFolderName);
		///						}
		///						catch (Exception ex)
		///						{
		///							lastErrMsg += string.Format(CultureInfo.InvariantCulture,
		///								_decryptFileManager.GetLocalizedString("DecryptFile_ErrorMsg"),
		///								 fileInfo.Name) + "\n" + ex.Message + "\n";
		///						}
		///					}
		///			   }
		///			   if (lastErrMsg.Length != 0)
		///			   {
		///					InfoService.ShowMessageBox(lastErrMsg, "Расшифровка",
		///									MessageBoxButton.OK, MessageBoxImage.Error);
		///			   }
		///			   RefreshCards();
		///		}
		///	}
		///	}
		/// </code>
		/// </example>
		/// </remarks>
		void DecryptFile(
            X509Certificate2 certificate, 
            Guid fileId, 
            Stream destStream);

		/// <summary>
		/// Снимает шифрование с файла
		/// </summary>
		/// <param name="certificate"></param>
		/// <param name="fileId"></param>
		void RemoveEncryption(
            X509Certificate2 certificate, 
            Guid fileId);

		/// <summary>
		/// Добавляет учетную запись, которой доступен для чтения зашифрованный файл.
		/// </summary>
		/// <param name="certificate">Сертификат.</param>
		/// <param name="fileId">Идентификатор файла.</param>
		/// <param name="accountName">Имя учетной записи. Если имя пользователя не допустимо для данной операции, будет сгенерировано исключение.</param>
		void AddCryptAccount(
            X509Certificate2 certificate,
            Guid fileId, 
            string accountName);


		/// <summary>
		/// Удаляет учетную запись из списка доступа к зашифрованному файлу.
		/// </summary>
		/// <param name="certificate">Сертификат.</param>
		/// <param name="fileId">Идентификатор файла.</param>
		/// <param name="accountName">Имя учетной записи. Если имя пользователя не допустимо для данной операции, будет сгенерировано исключение.</param>
		void RemoveCryptAccount(
            X509Certificate2 certificate, 
            Guid fileId, 
            string accountName);
	}
}
