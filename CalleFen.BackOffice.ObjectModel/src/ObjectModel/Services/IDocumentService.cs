using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

using CalleFen.BackOffice.ObjectModel.Services.Entities;
using DV = CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.DigitalSignature;
using CalleFen.BackOffice.Xml;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.SystemCards;
using CalleFen.Platform.Security;
using CalleFen.Workflow.Attributes;
using CalleFen.Workflow.Enums;
using CalleFen.BackOffice.Xml.Schemas;
using CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting;
using KindsCardKind = CalleFen.BackOffice.ObjectModel.KindsCardKind;
using CalleFen.BackOffice.Attributes;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// Документы.
	/// 1) Методы для работы с основным файлом мы будем вводить с перегрузкой как с DocumentFile, так и без.
	/// 2) Методы без DocumentFile для обратной совместимости будут работать только с главным
	/// 3) Методы с DocumentFile будут работать с передаваемым файлом.
	/// </summary>
	[ResName("IDocumentService")]
	[ResDescription("IDocumentService")]
	[WorkflowVisible]
	public interface IDocumentService
	{
		/// <summary>
		/// Создание списков нужных карточек в документе
		/// </summary>
		/// <param name="document">Документ</param>
		void CreateListCards(Document document);

		/// <summary>
		/// Получить список файлов карточки.
		/// </summary>
		/// <param name="document">Документ.</param>
		[WorkflowVisible]
		[ResName("DocumentService_GetFiles"), ResDescription("DocumentService_GetFiles")]
		[return:ResName("DocumentService_GetFiles_Return"), ResDescription("DocumentService_GetFiles_Return")]
		IEnumerable<DocumentFile> GetFiles([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document);

		/// <summary>
		/// Очистить строки задания для ознакомления с документом при создании документа.
		/// </summary>
		/// <param name="document">Документ.</param>
		/// <example>
		///		document.ClearReconciliationList();
		/// </example>
		void ClearReconciliationList(Document document);

		/// <summary>
		/// Создать новый документ
		/// </summary>
		/// <returns>Документ</returns>
		Document CreateDocument();

		/// <summary>
		/// Создает новый документ
		/// </summary>
		/// <param name="filePath">Путь основного файла</param>
		/// <returns>Документ</returns>
		[WorkflowVisible]
		[ResName("DocumentService_CreateDocument"), ResDescription("DocumentService_CreateDocument")]
		[return: ResName("DocumentService_CreateDocument_Return"), ResDescription("DocumentService_CreateDocument_Return")]
		Document CreateDocument([ResName("DocumentService_CreateDocument_FilePathParam"), ResDescription("DocumentService_CreateDocument_FilePathParam")] string filePath);

		/// <summary>
		/// Создает новый документ указанного вида
		/// </summary>
		/// <param name="filePath">Путь основного файла</param>
		/// <param name="kind">Вид документа</param>
		/// <returns>Документ</returns>
		[WorkflowVisible]
		[ResName("DocumentService_CreateDocumentWithKind"), ResDescription("DocumentService_CreateDocumentWithKind")]
		[return: ResName("DocumentService_CreateDocument_Return"), ResDescription("DocumentService_CreateDocument_Return")]
		Document CreateDocument([ResName("DocumentService_CreateDocument_FilePathParam"), ResDescription("DocumentService_CreateDocument_FilePathParam")] string filePath, [ResName("DocumentService_KindParam"), ResDescription("DocumentService_KindParam")] KindsCardKind kind);

		/// <summary>
		/// Создает новый документ указанного вида и версионности
		/// </summary>
		/// <param name="filePath">Путь основного файла</param>
		/// <param name="kind">Вид документа</param>
		/// <param name="versioningType">Тип версионности</param>
		/// <returns>Документ</returns>
		Document CreateDocument(string filePath, KindsCardKind kind, DocumentVersioningType versioningType);

		/// <summary>
		/// Создать документ из файла-шаблона документа.
		/// </summary>
		/// <param name="templateId">Идентификатор карточки с файлом-шаблоном документа.</param>
		/// <returns>Документ.</returns>
		Document CreateDocumentFromTemplate(Guid templateId);

		/// <summary>
		/// Получить параметры вида карточки документа
		/// </summary>
		/// <param name="kind">Вид карточки</param>
		/// <returns>Параметры документа</returns>
		DocumentSetting GetKindSettings(KindsCardKind kind);

		/// <summary>
		/// Применить настройки вида к документу
		/// </summary>
		/// <param name="document">Документ</param>
		/// <param name="documentSetting">Параметры вида</param>
		void ApplyKindSettings(Document document, DocumentSetting documentSetting);

		/// <summary>
		/// Установить вид документа
		/// </summary>
		/// <param name="document">Документ</param>
		/// <param name="kind">Вид</param>
		[WorkflowVisible]
		[ResName("DocumentService_ApplyKindSettings"), ResDescription("DocumentService_ApplyKindSettings")]
		void ApplyKindSettings([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document, [ResName("DocumentService_KindParam"), ResDescription("DocumentService_KindParam")] KindsCardKind kind);

		/// <summary>
		/// Скачать вложенный файл.
		/// </summary>
		/// <param name="versionedFileCardId">Идентификатор карточки версии файла.</param>
		/// <returns>Путь к файлу.</returns>
		/// <remarks>Существование файла не гарантируется. После завершения работы с файлом его необходимо удалить.</remarks>
		[WorkflowVisible]
		[ResName("DocumentService_DownloadFile"), ResDescription("DocumentService_DownloadFile")]
		[return:ResName("DocumentService_DownloadFile_ReturnPath"), ResDescription("DocumentService_DownloadFile_ReturnPath")]
		string DownloadFile([ResName("DocumentService_VersionedFileCardIdParam"), ResDescription("DocumentService_VersionedFileCardIdParam")] Guid versionedFileCardId);

		/// <summary>
		/// Returns a display name for the type of the given file, localized for the current user.
		/// It is for showing to people, not for comparing or storing.
		/// </summary>
		string GetFileTypeLocalizedName(DocumentFile file);

		#region Structure manipulating

		/// <summary>
		/// Получить имеется ли у документа основной файл.
		/// </summary>
		/// <param name="document">Документ.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		bool HasMainFile(Document document);
		/// <summary>
		/// Получить имеется ли у документа указанный основной файл.
		/// </summary>
		/// <param name="file">Файл.</param>
		bool HasMainFile(DocumentFile file);

		/// <summary>
		/// Получает установлен ли флаг: основной файл не сформирован из документа.
		/// </summary>
		/// <param name="document">Документ.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		bool IsMainFileNotEmpty(Document document);

		/// <summary>
		/// Получает установлен ли флаг: файл не сформирован из документа.
		/// </summary>
		/// <param name="document">Документ.</param>
		/// <param name="file">Файл.</param>
		bool IsFileNotEmpty(Document document, DocumentFile file);

		/// <summary>
		/// Проверить, возможно ли прикрепить основной файл к документу.
		/// </summary>
		/// <param name="document">Документ.</param>
		/// <param name="fileName">Путь к файлу.</param>
		/// <param name="signedCms">Подпись.</param>
		bool CanAttachMainFile(Document document, string fileName, SignedCms signedCms);

		/// <summary>
		/// Проверить, возможно ли прикрепить основной файл к документу.
		/// </summary>
		/// <param name="document">Документ.</param>
		/// <param name="versionedFileCard">Карточка версии файла.</param>
		[WorkflowVisible]
		[ResName("DocumentService_CanAttachMainFile"), ResDescription("DocumentService_CanAttachMainFile")]
		[return:ResName("DocumentService_ReturnBoolean"), ResDescription("DocumentService_CanAttachMainFile_Return")]
		bool CanAttachMainFile([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document, [ResName("DocumentService_VersionedFileCardParam"), ResDescription("DocumentService_VersionedFileCardParam")] VersionedFileCard versionedFileCard);

		/// <summary>
		/// Прикрепить основной файл к документу.
		/// </summary>
		/// <param name="document">Документ.</param>
		/// <param name="fileName">Путь к основному файлу.</param>
		DocumentFile AttachMainFile(Document document, string fileName);

		/// <summary>
		/// Прикрепить основной файл к документу.
		/// </summary>
		/// <param name="document">Документ.</param>
		/// <param name="fileName">Путь к основному файлу.</param>
		/// <param name="signedCms">Подпись.</param>
		DocumentFile AttachMainFile(Document document, string fileName, SignedCms signedCms);

		/// <summary>
		/// Прикрепить основной файл к документу.
		/// </summary>
		/// <param name="document">Документ.</param>
		/// <param name="versionedFileCard">Карточка версии файла с уже готовым файлом.</param>
		DocumentFile AttachMainFile(Document document, VersionedFileCard versionedFileCard);

		/// <summary>
		/// AttachMainFile with a switch for checking the signatures in signedCms. The shorter
		/// overload with a SignedCms gives no choice about verification, so use this one when
		/// verification must be turned on or off on purpose.
		/// </summary>
		DocumentFile AttachMainFile(Document document, string fileName, SignedCms signedCms, bool verifySignatures);
		/// <summary>
		/// Adds several main files at once, each taken from a path, and returns both the created
		/// files and the signatures read from them through out parameters. verifySignatures chooses
		/// whether those signatures are checked while they are added. An empty filePaths sequence
		/// leaves nothing to add, but the out values are still assigned, as every out parameter
		/// must be before a normal return.
		/// </summary>
		void AddMainFilesAndSignatures(Document document, IEnumerable<string> filePaths, bool verifySignatures, out IEnumerable<DocumentFile> files, out IEnumerable<BaseCardSignature> signatures);

		/// <summary>
		/// Замена основного файла на новый.
		/// </summary>
		/// <param name="document">Документ.</param>
		/// <param name="oldFile">Основной файл, который нужно заменить.</param>
		/// <param name="newFileName">Путь новой версии основного файла.</param>
		/// <param name="signedCms">Подпись.</param>
		DocumentFile ReplaceMainFile(Document document, DocumentFile oldFile, string newFileName, SignedCms signedCms);

		/// <summary>
		/// Прикрепить файл к документу.
		/// </summary>
		/// <param name="document">Документ.</param>
		/// <param name="file">Прикладываемый файл.</param>
		/// <param name="filePath">Путь к файлу на ФС.</param>
		/// <param name="employee">Сотрудник, от лица (или по поручению) которого вносятся изменения (добавление файлов).</param>
		[WorkflowVisible]
		[ResName("DocumentService_UploadMainFile"), ResDescription("DocumentService_UploadMainFile")]
		void UploadMainFile([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document,
							[ResName("DocumentService_FileParam"), ResDescription("DocumentService_FileParam")] DocumentFile file,
							[ResName("DocumentService_UploadMainFile_PathParam"), ResDescription("DocumentService_UploadMainFile_PathParam")] string filePath,
							[ResName("DocumentService_UploadMainFile_EmployeeParam"), ResDescription("DocumentService_UploadMainFile_EmployeeParam")] StaffEmployee employee);

		/// <summary>
		/// Получить флаг: основной файл может быть отредактирован.
		/// </summary>
		/// <param name="document">Документ.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		bool CanEditMainFile(Document document);
		/// <summary>
		/// Получить флаг: основной файл может быть отредактирован.
		/// </summary>
		/// <param name="document">Документ.</param>
		/// <param name="forceUnlock">Принудительное снятие.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		bool CanEditMainFile(Document document, bool forceUnlock);

		/// <summary>
		/// Получить флаг: хотя бы один из файлов документа может быть отредактирован.
		/// </summary>
		/// <param name="document">Документ.</param>
		bool CanEditAnyMainFile(Document document);

		/// <summary>
		/// Определить доступность загрузки файла на клиентской машине для редактирования.
		/// </summary>
		/// <param name="document">Основная карточка документа.</param>
		/// <param name="file">Файл документа</param>
		/// <param name="forceUnlock">Требуется принудительное снятие блокировки файла с основной карточки, если на неё наложена блокировка.</param>
		/// <returns>True - доступно скачивание файла на клиентскую машину, False - скачивание файла невозможно.</returns>
		[WorkflowVisible]
		[ResName("DocumentService_CanEditMainFile"), ResDescription("DocumentService_CanEditMainFile")]
		[return: ResName("DocumentService_ReturnBoolean"), ResDescription("DocumentService_CanEditMainFile_Return")]
		bool CanEditMainFile([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document, [ResName("DocumentService_FileParam"), ResDescription("DocumentService_FileParam")] DocumentFile file, [ResName("DocumentService_CanLockMainFile_ForceUnlockParam"), ResDescription("DocumentService_CanLockMainFile_ForceUnlockParam")] bool forceUnlock);

		/// <summary>
		/// Определить, редактируется ли основной файл (документ заблокирован текущим пользователем).
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <returns>True - документ редактируется текущим пользователем, False - документ не редактируется текущим пользователем.</returns>
		[Obsolete("Use method with DocumentFile parameter.")]
		bool HasEditedMainFile(Document document);
		/// <summary>
		/// Определить, редактируется ли основной файл (документ заблокирован текущим пользователем).
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="lockStatus">Статус блокировки основного файла.</param>
		/// <returns>True - документ редактируется текущим пользователем, False - документ не редактируется текущим пользователем.</returns>
		[Obsolete("Use method with DocumentFile parameter.")]
		bool HasEditedMainFile(Document document, LockStatus lockStatus);

		/// <summary>
		/// Определить, редактируется ли файл (документ заблокирован текущим пользователем).
		/// </summary>
		/// <param name="file">Файл.</param>
		/// <returns>True - файл редактируется текущим пользователем, False - файл не редактируется текущим пользователем.</returns>
		[WorkflowVisible(WorkflowVisibility.Protected)]
		[ResName("DocumentService_HasEditedMainFile"), ResDescription("DocumentService_HasEditedMainFile")]
		[return: ResName("DocumentService_ReturnBoolean"), ResDescription("DocumentService_HasEditedMainFile_Return")]
		bool HasEditedMainFile([ResName("DocumentService_FileParam"), ResDescription("DocumentService_FileParam")] DocumentFile file);
		/// <summary>
		/// Определить, редактируется ли файл (документ заблокирован текущим пользователем).
		/// </summary>
		bool HasEditedMainFile(DocumentFile file, LockStatus lockStatus);

		/// <summary>
		/// Пометить файл как отредактированный.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <returns>Путь к сформированному на файской системе файлу для редактирования.</returns>
		[Obsolete("Use method with DocumentFile parameter.")]
		string EditMainFile(Document document);
		/// <summary>
		/// Пометить файл как отредактированный.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="file">Файл.</param>
		/// <returns>Путь к сформированному на файской системе файлу для редактирования.</returns>
		string EditMainFile(Document document, DocumentFile file);

		/// <summary>
		/// Отредактировать файл.
		/// </summary>
		/// <param name="document">Карточка документа..</param>
		/// <param name="path">Путь к файлу.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		void EditMainFile(Document document, string path);

		/// <summary>
		/// Отредактировать файл.
		/// </summary>
		/// <param name="document">Карточка документа..</param>
		/// <param name="file">Файл.</param>
		/// <param name="path">Путь к файлу.</param>
		[WorkflowVisible]
		[ResName("DocumentService_EditMainFile"), ResDescription("DocumentService_EditMainFile")]
		void EditMainFile([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document, [ResName("DocumentService_FileParam"), ResDescription("DocumentService_FileParam")] DocumentFile file, [ResName("DocumentService_EditMainFile_PathParam"), ResDescription("DocumentService_EditMainFile_PathParam")] string path);

		/// <summary>
		/// Получить статус блокировки файла.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="lockStatus">Статус блокировки версии файла.</param>
		/// <param name="lockOwner">Владелец блокировки версии файла.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		bool GetMainFileLockStatus(Document document, out LockStatus lockStatus, out string lockOwner);

		/// <summary>
		/// Получить статус блокировки файла.
		/// </summary>
		/// <param name="file">Файл.</param>
		/// <param name="lockStatus">Статус блокировки версии файла.</param>
		/// <param name="lockOwner">Владелец блокировки версии файла.</param>
		bool GetMainFileLockStatus(DocumentFile file, out LockStatus lockStatus, out string lockOwner);

		/// <summary>
		/// Получить статус блокировки файла.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="lockStatus">Статус блокировки версии файла.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		bool GetMainFileLockStatus(Document document, out LockStatus lockStatus);

		/// <summary>
		/// Получить статус блокировки файла.
		/// </summary>
		/// <param name="file">Файл.</param>
		/// <param name="lockStatus">Статус блокировки версии файла.</param>
		bool GetMainFileLockStatus(DocumentFile file, out LockStatus lockStatus);

		#region Locking

		/// <summary>
		/// Определяет возможность блокировки основного файла.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		bool CanLockMainFile(Document document);

		/// <summary>
		/// Определяет возможность блокировки основного файла.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="forceUnlock">Принудительное снятие блокировки.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		bool CanLockMainFile(Document document, bool forceUnlock);

		/// <summary>
		/// Определяет возможность блокировки файла.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="file">Файл.</param>
		/// <param name="forceUnlock">Принудительное снятие блокировки.</param>
		[WorkflowVisible]
		[ResName("DocumentService_CanLockMainFile"), ResDescription("DocumentService_CanLockMainFile")]
		[return: ResName("DocumentService_ReturnBoolean"), ResDescription("DocumentService_CanLockMainFile_Return")]
		bool CanLockMainFile([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document, [ResName("DocumentService_FileParam"), ResDescription("DocumentService_FileParam")] DocumentFile file, [ResName("DocumentService_CanLockMainFile_ForceUnlockParam"), ResDescription("DocumentService_CanLockMainFile_ForceUnlockParam")] bool forceUnlock);

		/// <summary>
		/// Определяет возможность блокировки основного файла.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="lockStatus">Статус блокировки основного файла.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		bool CanLockMainFile(Document document, LockStatus lockStatus);

		/// <summary>
		/// Определяет возможность блокировки основного файла.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="file">Файл.</param>
		/// <param name="lockStatus">Статус блокировки основного файла.</param>
		bool CanLockMainFile(Document document, DocumentFile file, LockStatus lockStatus);

		/// <summary>
		/// Определяет, что хотя бы у одного файла документа возможность блокировки.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		bool CanLockAnyMainFile(Document document);

		/// <summary>
		/// Получить флаг: основной файл свободен.
		/// </summary>
		/// <param name="document">Документ.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		bool HasFreeMainFile(Document document);

		/// <summary>
		/// Получить флаг: файлы свободны.
		/// </summary>
		/// <param name="files">Документ.</param>
		[WorkflowVisible]
		[ResName("DocumentService_HasFreeMainFiles"), ResDescription("DocumentService_HasFreeMainFiles")]
		[return: ResName("DocumentService_ReturnBoolean"), ResDescription("DocumentService_HasFreeMainFiles_Return")]
		bool HasFreeMainFiles([ResName("DocumentService_FilesParam"), ResDescription("DocumentService_FilesParam")] IEnumerable<DocumentFile> files);

		/// <summary>
		/// Получить флаг: файл свободен.
		/// </summary>
		/// <param name="file">Файл.</param>
		[WorkflowVisible]
		[ResName("DocumentService_HasFreeMainFile"), ResDescription("DocumentService_HasFreeMainFile")]
		[return: ResName("DocumentService_ReturnBoolean"), ResDescription("DocumentService_HasFreeMainFile_Return")]
		bool HasFreeMainFile([ResName("DocumentService_FileParam"), ResDescription("DocumentService_FileParam")] DocumentFile file);

		/// <summary>
		/// Получить флаг: основной файл заблокирован пользователем.
		/// </summary>
		/// <param name="document">Документ.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		bool HasLockedMainFile(Document document);

		/// <summary>
		/// Получить флаг: основной файл заблокирован пользователем.
		/// </summary>
		/// <param name="file">Файл.</param>
		[WorkflowVisible]
		[ResName("DocumentService_HasLockedMainFile"), ResDescription("DocumentService_HasLockedMainFile")]
		[return: ResName("DocumentService_ReturnBoolean"), ResDescription("DocumentService_HasLockedMainFile_Return")]
		bool HasLockedMainFile([ResName("DocumentService_FileParam"), ResDescription("DocumentService_FileParam")] DocumentFile file);

		/// <summary>
		/// Получить флаг: основной файл заблокирован пользователем.
		/// </summary>
		/// <param name="document">Документ.</param>
		/// <param name="lockStatus">Статус блокировки основного файла.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		bool HasLockedMainFile(Document document, LockStatus lockStatus);

		/// <summary>
		/// Получить флаг: основной файл заблокирован пользователем.
		/// </summary>
		/// <param name="file">Файл.</param>
		/// <param name="lockStatus">Статус блокировки основного файла.</param>
		bool HasLockedMainFile(DocumentFile file, LockStatus lockStatus);

		/// <summary>
		/// Заблокировать основной файл.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		string LockMainFile(Document document);

		/// <summary>
		/// Заблокировать файл в указанной директории.
		/// </summary>
		/// <param name="document">Основная карточка документа.</param>
		/// <param name="file">Файл.</param>
		/// <returns>Полный путь к заблокированному временному файлу.</returns>
		[WorkflowVisible]
		[ResName("DocumentService_LockMainFileInTemp"), ResDescription("DocumentService_LockMainFileInTemp")]
		[return: ResName("DocumentService_LockMainFile_ReturnPath"), ResDescription("DocumentService_LockMainFile_ReturnPath")]
		string LockMainFile([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document, [ResName("DocumentService_FileParam"), ResDescription("DocumentService_FileParam")] DocumentFile file);

		/// <summary>
		/// Заблокировать основной файл.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="path">Путь к основному файлу.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		void LockMainFile(Document document, string path);

		/// <summary>
		/// Заблокировать файл.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="file">Файл.</param>
		/// <param name="path">Путь к файлу.</param>
		[WorkflowVisible]
		[ResName("DocumentService_LockMainFile"), ResDescription("DocumentService_LockMainFile")]
		void LockMainFile([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document, [ResName("DocumentService_FileParam"), ResDescription("DocumentService_FileParam")] DocumentFile file, [ResName("DocumentService_LockMainFile_PathParam"), ResDescription("DocumentService_LockMainFile_PathParam")] string path);

		/// <summary>
		/// Блокировка с принудительным изменением файла.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		void MakeLockedMainFileForceChanged(Document document);

		/// <summary>
		/// Блокировка с принудительным изменением файла.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="file">Файл.</param>
		void MakeLockedMainFileForceChanged(Document document, DocumentFile file);

		/// <summary>
		/// Определяет возможность снятия блокировки с основного файла.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		bool CanUnlockMainFile(Document document);

		/// <summary>
		/// Определяет возможность снятия блокировки с основного файла.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="file">Файл.</param>
		[WorkflowVisible]
		[ResName("DocumentService_CanUnlockMainFile"), ResDescription("DocumentService_CanUnlockMainFile")]
		[return: ResName("DocumentService_ReturnBoolean"), ResDescription("DocumentService_CanUnlockMainFile_Return")]
		bool CanUnlockMainFile([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document, [ResName("DocumentService_FileParam"), ResDescription("DocumentService_FileParam")] DocumentFile file);

		/// <summary>
		/// Определяет возможность снятия блокировки с основного файла.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="failReason">Причина неудачного снятия блокировки.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		bool CanUnlockMainFile(Document document, out string failReason);

		/// <summary>
		/// Определяет возможность снятия блокировки с файла.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="file">Файл.</param>
		/// <param name="failReason">Причина неудачного снятия блокировки.</param>
		bool CanUnlockMainFile(Document document, DocumentFile file, out string failReason);

		/// <summary>
		/// Определяет возможность снятия блокировки с основного файла.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="lockStatus">Текущий статус блокировки версии.</param>
		/// <param name="failReason">Причина неудачного снятия блокировки.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		bool CanUnlockMainFile(Document document, LockStatus lockStatus, out string failReason);

		/// <summary>
		/// Определяет возможность снятия блокировки с основного файла.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="file">Файл.</param>
		/// <param name="lockStatus">Текущий статус блокировки версии.</param>
		bool CanUnlockMainFile(Document document, DocumentFile file, LockStatus lockStatus);

		/// <summary>
		/// Определяет возможность снятия блокировки с основного файла.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="file">Файл.</param>
		/// <param name="lockStatus">Текущий статус блокировки версии.</param>
		/// <param name="failReason">Причина неудачного снятия блокировки.</param>
		bool CanUnlockMainFile(Document document, DocumentFile file, LockStatus lockStatus, out string failReason);

		/// <summary>
		/// Определяет, что хотя бы у одного файла документа возможность снятия блокировки.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		bool CanUnlockAnyMainFile(Document document);

		/// <summary>
		/// Снятие блокировки с основного файла.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		bool UnlockMainFile(Document document);

		/// <summary>
		/// Снятие блокировки с файла.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="file">Файл.</param>
		[WorkflowVisible]
		[ResName("DocumentService_UnlockMainFile"), ResDescription("DocumentService_UnlockMainFile")]
		[return: ResName("DocumentService_ReturnBoolean"), ResDescription("DocumentService_UnlockMainFile_Return")]
		bool UnlockMainFile([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document, [ResName("DocumentService_FileParam"), ResDescription("DocumentService_FileParam")] DocumentFile file);

		/// <summary>
		/// Снятие блокировки с основного файла с версией из пути.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="path">Путь к файлу.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		bool UnlockMainFile(Document document, string path);

		/// <summary>
		/// Снятие блокировки с основного файла с версией из пути.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="file">Файл.</param>
		/// <param name="path">Путь к файлу.</param>
		[WorkflowVisible]
		[ResName("DocumentService_UnlockMainFileByPath"), ResDescription("DocumentService_UnlockMainFileByPath")]
		[return: ResName("DocumentService_ReturnBoolean"), ResDescription("DocumentService_UnlockMainFile_Return")]
		bool UnlockMainFile([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document, [ResName("DocumentService_FileParam"), ResDescription("DocumentService_FileParam")] DocumentFile file, [ResName("DocumentService_UnlockMainFile_PathParam"), ResDescription("DocumentService_UnlockMainFile_PathParam")] string path);

		/// <summary>
		/// Снятие блокировки с основного файла.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="level">Уровень блокировки.</param>
		/// <param name="comment">Комментарий.</param>
		/// <param name="forVersion">Снятие для версии изменения.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		bool UnlockMainFile(Document document, int level, string comment, bool forVersion);

		/// <summary>
		/// Снятие блокировки с файла.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="file">Файл.</param>
		/// <param name="level">Уровень блокировки.</param>
		/// <param name="comment">Комментарий.</param>
		/// <param name="forVersion">Снятие для версии изменения.</param>
		[WorkflowVisible]
		[ResName("DocumentService_UnlockMainFileWithComment"), ResDescription("DocumentService_UnlockMainFileWithComment")]
		[return: ResName("DocumentService_ReturnBoolean"), ResDescription("DocumentService_UnlockMainFile_Return")]
		bool UnlockMainFile([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document, [ResName("DocumentService_FileParam"), ResDescription("DocumentService_FileParam")] DocumentFile file, [ResName("DocumentService_LevelParam"), ResDescription("DocumentService_LevelParam")] int level, [ResName("DocumentService_CommentParam"), ResDescription("DocumentService_CommentParam")] string comment, [ResName("DocumentService_ForVersionParam"), ResDescription("DocumentService_ForVersionParam")] bool forVersion);

		/// <summary>
		/// Снятие блокировки с основного файла.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="level">Уровень блокировки.</param>
		/// <param name="comment">Комментарий.</param>
		/// <param name="forVersion">Снятие для версии изменения.</param>
		/// <param name="path">Путь к файлу.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		bool UnlockMainFile(Document document, int level, string comment, bool forVersion, string path);

		/// <summary>
		/// Снятие блокировки с файла с версией из пути.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="file">Файл.</param>
		/// <param name="level">Уровень блокировки.</param>
		/// <param name="comment">Комментарий.</param>
		/// <param name="forVersion">Снятие для версии изменения.</param>
		/// <param name="path">Путь к файлу.</param>
		[WorkflowVisible]
		[ResName("DocumentService_UnlockMainFileByPathWithComment"), ResDescription("DocumentService_UnlockMainFileByPathWithComment")]
		[return: ResName("DocumentService_ReturnBoolean"), ResDescription("DocumentService_UnlockMainFile_Return")]
		bool UnlockMainFile([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document, [ResName("DocumentService_FileParam"), ResDescription("DocumentService_FileParam")] DocumentFile file, [ResName("DocumentService_LevelParam"), ResDescription("DocumentService_LevelParam")] int level, [ResName("DocumentService_CommentParam"), ResDescription("DocumentService_CommentParam")] string comment, [ResName("DocumentService_ForVersionParam"), ResDescription("DocumentService_ForVersionParam")] bool forVersion, [ResName("DocumentService_UnlockMainFile_PathParam"), ResDescription("DocumentService_UnlockMainFile_PathParam")] string path);

		#region CancelLocked

		/// <summary>
		/// Определить возможность отмены редактирования и снятия блокировки.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		bool CanCancelLockMainFile(Document document);

		/// <summary>
		/// Определить возможность отмены редактирования и снятия блокировки.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="lockStatus">Статус блокировки основного файла.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		bool CanCancelLockMainFile(Document document, LockStatus lockStatus);

		/// <summary>
		/// Определить возможность отмены редактирования и снятия блокировки.
		/// </summary>
		/// <param name="file">Файл.</param>
		[WorkflowVisible]
		[ResName("DocumentService_CanCancelLockMainFile"), ResDescription("DocumentService_CanCancelLockMainFile")]
		[return: ResName("DocumentService_ReturnBoolean"), ResDescription("DocumentService_CanCancelLockMainFile_Return")]
		bool CanCancelLockMainFile([ResName("DocumentService_FileParam"), ResDescription("DocumentService_FileParam")] DocumentFile file);

		/// <summary>
		/// Определить возможность отмены редактирования и снятия блокировки.
		/// </summary>
		/// <param name="file">Файл.</param>
		/// <param name="lockStatus">Статус блокировки основного файла.</param>
		bool CanCancelLockMainFile(DocumentFile file, LockStatus lockStatus);

		/// <summary>
		/// Определить возможность отмены редактирования и снятия блокировки у любого файла текущего документа.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		bool CanCancelLockAnyMainFile(Document document);

		/// <summary>
		/// Отменить редактирование и снятие блокировки основного файла.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		void CancelLockMainFile(Document document);

		/// <summary>
		/// Отменить редактирование и снятие блокировки файла.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="file">Файл.</param>
		[WorkflowVisible]
		[ResName("DocumentService_CancelLockMainFile"), ResDescription("DocumentService_CancelLockMainFile")]
		void CancelLockMainFile([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document, [ResName("DocumentService_FileParam"), ResDescription("DocumentService_FileParam")] DocumentFile file);

		/// <summary>
		/// Отменить редактирование и снятие блокировки файла, только при необходимости.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="mainFile">Файл.</param>
		void CancelLockMainFileIfNeeded(Document document, DocumentFile mainFile);

		#endregion

		/// <summary>
		/// Скачать основной файл.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <returns>Путь к файлу.</returns>
		/// <remarks>Существование файла не гарантируется. После завершения работы с файлом его необходимо удалить.</remarks>
		[Obsolete("Use method with DocumentFile parameter.")]
		string DownloadMainFile(Document document);

		/// <summary>
		/// Скачать файл.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="file">Файл.</param>
		/// <returns>Путь к файлу.</returns>
		/// <remarks>Существование файла не гарантируется. После завершения работы с файлом его необходимо удалить.</remarks>
		[WorkflowVisible]
		[ResName("DocumentService_DownloadMainFile"), ResDescription("DocumentService_DownloadMainFile")]
		[return: ResName("DocumentService_DownloadMainFile_ReturnPath"), ResDescription("DocumentService_DownloadMainFile_ReturnPath")]
		string DownloadMainFile([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document, [ResName("DocumentService_FileParam"), ResDescription("DocumentService_FileParam")] DocumentFile file);

		/// <summary>
		/// Скачать основной файл.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="path">Путь к файлу.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		void DownloadMainFile(Document document, string path);

		/// <summary>
		/// Скачать файл.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="file">Файл.</param>
		/// <param name="path">Путь к файлу.</param>
		[WorkflowVisible]
		[ResName("DocumentService_DownloadMainFileByPath"), ResDescription("DocumentService_DownloadMainFileByPath")]
		void DownloadMainFile([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document, [ResName("DocumentService_FileParam"), ResDescription("DocumentService_FileParam")] DocumentFile file, [ResName("DocumentService_DownloadMainFile_PathParam"), ResDescription("DocumentService_DownloadMainFile_PathParam")] string path);

		/// <summary>
		/// Скачать файл версии основного файла.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="versionId">Идентификатор версии.</param>
		/// <returns>Путь к файлу.</returns>
		/// <remarks>Существование файла не гарантируется. После завершения работы с файлом его необходимо удалить.</remarks>
		[Obsolete("Use method with DocumentFile parameter.")]
		string DownloadMainFileVersion(Document document, Guid versionId);

		/// <summary>
		/// Скачать файл версии основного файла.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="file">Файл.</param>
		/// <param name="versionId">Идентификатор версии.</param>
		/// <returns>Путь к файлу.</returns>
		/// <remarks>Существование файла не гарантируется. После завершения работы с файлом его необходимо удалить.</remarks>
		string DownloadMainFileVersion(Document document, DocumentFile file, Guid versionId);

		/// <summary>
		/// Скачать файл версии основного файла.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="versionId">Идентификатор версии.</param>
		/// <param name="path">Путь, по которому сохранится файл.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		void DownloadMainFileVersion(Document document, Guid versionId, string path);

		/// <summary>
		/// Скачать файл версии основного файла.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="file">Файл.</param>
		/// <param name="versionId">Идентификатор версии.</param>
		///	<param name="path">Путь, по которому сохранится файл.</param>
		void DownloadMainFileVersion(Document document, DocumentFile file, Guid versionId, string path);

		/// <summary>
		/// Сделать указанную версию текущей.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="versionId">Идентификатор версии.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		void MakeCurrentMainFileVersion(Document document, Guid versionId);

		/// <summary>
		/// Сделать указанную версию текущей.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="file">Файл.</param>
		/// <param name="versionId">Идентификатор версии.</param>
		void MakeCurrentMainFileVersion(Document document, DocumentFile file, Guid versionId);

		/// <summary>
		/// Определяет номер (формальный атрибут) версии.
		/// </summary>
		/// <param name="file">Файл.</param>
		/// <param name="versionId">Идентификатор версии файла.</param>
		/// <returns>Номер (формальный атрибут) версии</returns>
		string GetMainFileVersionNumber(DocumentFile file, Guid versionId);

		/// <summary>
		/// Определить, что основной файл может быть удален.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		bool CanRemoveMainFile(Document document);

		/// <summary>
		/// Определить, что файл может быть удален.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="files">Файлы.</param>
		[WorkflowVisible]
		[ResName("DocumentService_CanRemoveMainFiles"), ResDescription("DocumentService_CanRemoveMainFiles")]
		[return: ResName("DocumentService_ReturnBoolean"), ResDescription("DocumentService_CanRemoveMainFiles_Return")]
		bool CanRemoveMainFiles([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document, [ResName("DocumentService_FilesParam"), ResDescription("DocumentService_FilesParam")] IEnumerable<DocumentFile> files);

		/// <summary>
		/// Определить, что файл может быть удален.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="file">Файл.</param>
		[WorkflowVisible]
		[ResName("DocumentService_CanRemoveMainFile"), ResDescription("DocumentService_CanRemoveMainFile")]
		[return: ResName("DocumentService_ReturnBoolean"), ResDescription("DocumentService_CanRemoveMainFile_Return")]
		bool CanRemoveMainFile([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document, [ResName("DocumentService_FileParam"), ResDescription("DocumentService_FileParam")] DocumentFile file);

		/// <summary>
		/// Удалить основной файл.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		void RemoveMainFile(Document document);

		/// <summary>
		/// Удалить файл.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="file">Файл.</param>
		[WorkflowVisible]
		[ResName("DocumentService_RemoveMainFile"), ResDescription("DocumentService_RemoveMainFile")]
		void RemoveMainFile([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document, [ResName("DocumentService_FileParam"), ResDescription("DocumentService_FileParam")] DocumentFile file);

		/// <summary>
		/// Удалить версию основного файла.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="versionId">Идентификатор версии основного файла.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		void RemoveMainFileVersion(Document document, Guid versionId);

		/// <summary>
		/// Удалить версию основного файла.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="file">Файл.</param>
		/// <param name="versionId">Идентификатор версии основного файла.</param>
		void RemoveMainFileVersion(Document document, DocumentFile file, Guid versionId);

		/// <summary>
		/// Получить основные файлы.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		[WorkflowVisible]
		[ResName("DocumentService_GetMainFiles"), ResDescription("DocumentService_GetMainFiles")]
		[return: ResName("DocumentService_GetFiles_Return"), ResDescription("DocumentService_GetFiles_Return")]
		IEnumerable<DocumentFile> GetMainFiles([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document);

		/// <summary>
		/// Получить основной файл.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		VersionedFileCard GetMainFile(Document document);

		/// <summary>
		/// Получить файл.
		/// </summary>
		/// <param name="file">Файл.</param>
		[WorkflowVisible]
		[ResName("DocumentService_GetMainFile"), ResDescription("DocumentService_GetMainFile")]
		[return: ResName("DocumentService_VersionedFileCardParam"), ResDescription("DocumentService_VersionedFileCardParam")]
		VersionedFileCard GetMainFile([ResName("DocumentService_FileParam"), ResDescription("DocumentService_FileParam")] DocumentFile file);

		/// <summary>
		/// Получить флаг: был изменен файл документа.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		bool GetMainFileChanged(Document document);

		/// <summary>
		/// Document-wide form of GetMainFileChanged: it answers for every main file of the
		/// document, not only the one the obsolete overload works with. It is true when at least
		/// one main file has changed.
		/// </summary>
		bool HasAnyMainFileChanged(Document document);

		/// <summary>
		/// Получить флаг: был изменен файл документа.
		/// </summary>
		/// <param name="file">Файл.</param>
		bool GetMainFileChanged(DocumentFile file);

		#endregion
		#endregion

		/// <summary>
		/// Добавить основные файлы.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		[WorkflowVisible]
		[ResName("DocumentService_AddMainFiles"), ResDescription("DocumentService_AddMainFiles")]
		[return: ResName("DocumentService_DocumentFiles"), ResDescription("DocumentService_DocumentFiles")]
		IEnumerable<DocumentFile> AddMainFiles([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document, [ResName("DocumentService_AddMainFiles_FilePathsParam"), ResDescription("DocumentService_AddMainFiles_FilePathsParam")] IEnumerable<string> filePaths);

		/// <summary>
		/// Добавить основной файл.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		[WorkflowVisible]
		[ResName("DocumentService_AddMainFile"), ResDescription("DocumentService_AddMainFile")]
		[return: ResName("DocumentService_AddMainFile_Return"), ResDescription("DocumentService_AddMainFile_Return")]
		DocumentFile AddMainFile([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document, [ResName("DocumentService_AttachMainFile_FileNameParam"), ResDescription("DocumentService_AttachMainFile_FileNameParam")] string filePath);

		/// <summary>
		/// Добавить комментарий к основному файлу документа.
		/// </summary>
		/// <param name="comment">Комментарий.</param>
		/// <returns>Флаг результата добавления комментария.</returns>
		[Obsolete("Use method with DocumentFile parameter.")]
		bool AddMainFileComment(Document document, string comment);

		/// <summary>
		/// Добавить комментарий к файлу документа.
		/// </summary>
		/// <param name="file">Файл.</param>
		/// <param name="comment">Комментарий.</param>
		/// <returns>Флаг результата добавления комментария.</returns>
		[WorkflowVisible]
		[ResName("DocumentService_AddMainFileComment"), ResDescription("DocumentService_AddMainFileComment")]
		[return: ResName("DocumentService_ReturnBoolean"), ResDescription("DocumentService_AddMainFileComment_Return")]
		bool AddMainFileComment([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document, [ResName("DocumentService_FileParam"), ResDescription("DocumentService_FileParam")] DocumentFile file, [ResName("DocumentService_CommentParam"), ResDescription("DocumentService_CommentParam")] string comment);

		/// <summary>
		/// Добавить комментарий к версии основного файла документа.
		/// </summary>
		/// <param name="versionId">Идентификатор версии.</param>
		/// <param name="comment">Комментарий.</param>
		/// <returns>Флаг результата добавления комментария.</returns>
		[Obsolete("Use method with DocumentFile parameter.")]
		bool AddMainFileVersionComment(Document document, Guid versionId, string comment);

		/// <summary>
		/// Добавить комментарий к версии файла документа.
		/// </summary>
		/// <param name="document">Документ.</param>
		/// <param name="file">Файл.</param>
		/// <param name="versionId">Идентификатор версии.</param>
		/// <param name="comment">Комментарий.</param>
		/// <returns>Флаг результата добавления комментария.</returns>
		bool AddMainFileVersionComment(Document document, DocumentFile file, Guid versionId, string comment);

		/// <summary>
		/// Редактировать комментарий к основному файлу.
		/// </summary>
		/// <param name="comment">Комментарий.</param>
		/// <param name="text">Новый текст комментария.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		void EditMainFileComment(Document document, FileComment comment, string text);

		/// <summary>
		/// Редактировать комментарий к файлу.
		/// </summary>
		/// <param name="document">Документ.</param>
		/// <param name="file">Файл.</param>
		/// <param name="comment">Комментарий.</param>
		/// <param name="text">Новый текст комментария.</param>
		void EditMainFileComment(Document document, DocumentFile file, FileComment comment, string text);

		/// <summary>
		/// Удалить комментарии к основному файлу документа .
		/// </summary>
		/// <param name="collection">Коллекция комментариев.</param>
		/// <param name="comments">Массив удаляемых комментариев.</param>
		[Obsolete("Use method with DocumentFile parameter.")]
		void RemoveMainFileComments(Document document, FileCommentCollection collection, IEnumerable<FileComment> comments);

		/// <summary>
		/// Удалить комментарии к файлу документа .
		/// </summary>
		/// <param name="document">Документ.</param>
		/// <param name="file">Файл.</param>
		/// <param name="collection">Коллекция комментариев.</param>
		/// <param name="comments">Массив удаляемых комментариев.</param>
		void RemoveMainFileComments(Document document, DocumentFile file, FileCommentCollection collection, IEnumerable<FileComment> comments);

		/// <summary>
		/// Удалить комментарии к версии основного файла документа .
		/// </summary>
		/// <param name="versionId">Идентификатор версии.</param>
		/// <param name="comments">Массив удаляемых комментариев.</param>
		void RemoveMainFileVersionComments(Document document, DocumentFile file, Guid versionId, IEnumerable<FileComment> comments);

		/// <summary>
		/// Очищает кэш документов.
		/// </summary>
		/// <param name="document">Документ.</param>
		void PurgeFileCache(Document document);

		#region Renameing

		/// <summary>
		/// Переименовать (с предопределенного списка) основной файл.
		/// Внимание! Метод учитывает блокировку и текущую версию файла.
		/// </summary>
		/// <param name="document">Основная карточка документа.</param>
		/// <param name="file">Файл.</param>
		/// <param name="newFileName">Новое имя файла.</param>
		[WorkflowVisible]
		[ResName("DocumentService_RenameMainFile"), ResDescription("DocumentService_RenameMainFile")]
		void RenameMainFile([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document, [ResName("DocumentService_FileParam"), ResDescription("DocumentService_FileParam")] DocumentFile file, [ResName("DocumentService_NewFileNameParam"), ResDescription("DocumentService_NewFileNameParam")] string newFileName);

		/// <summary>
		/// Переименовать (с предопределенного списка) вложенный файл.
		/// Внимание! Метод учитывает блокировку и текущую версию файла.
		/// </summary>
		/// <param name="document">Основная карточка документа.</param>
		/// <param name="file">Файл.</param>
		/// <param name="newFileName">Новое имя файла.</param>
		[WorkflowVisible]
		[ResName("DocumentService_RenameAdditionalFile"), ResDescription("DocumentService_RenameAdditionalFile")]
		void RenameAdditionalFile([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document, [ResName("DocumentService_FileParam"), ResDescription("DocumentService_FileParam")] DocumentFile file, [ResName("DocumentService_NewFileNameParam"), ResDescription("DocumentService_NewFileNameParam")] string newFileName);

		#endregion
		#region Events

		/// <summary>
		/// Событие: добавлен основной файл.
		/// </summary>
		event EventHandler<DocumentMainFileEventArgs> MainFileAdded;

		/// <summary>
		/// Событие: основной файл удален.
		/// </summary>
		event EventHandler<DocumentMainFileEventArgs> MainFileRemoved;

		/// <summary>
		/// Событие: основной файл заблокирован.
		/// </summary>
		event EventHandler<DocumentMainFileEventArgs> MainFileLocked;

		/// <summary>
		/// Событие: снятие блокировки на основном файле.
		/// </summary>
		event EventHandler<DocumentUnlockingEventArgs> MainFileUnlocking;

		/// <summary>
		/// Событие: после снятии блокировки на основном файле.
		/// </summary>
		event EventHandler<DocumentUnlockedEventArgs> MainFileUnlocked;

		/// <summary>
		/// Событие: отмена редактирования основного файла.
		/// </summary>
		event EventHandler<DocumentCancelLockedEventArgs> MainFileCancelLocked;

		/// <summary>
		/// Событие: текущая версия основного файла была изменена.
		/// </summary>
		event EventHandler<DocumentMainFileEventArgs> MainFileCurrentVersionChanged;

		/// <summary>
		/// Событие: начинается создание основного файла.
		/// </summary>
		event EventHandler<DocumentFileCreatingEventArgs> MainFileCreating;

		#endregion

		/// <summary>
		/// Добавить вложенные файлы.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		[WorkflowVisible]
		[ResName("DocumentService_AddAdditionalFiles"), ResDescription("DocumentService_AddAdditionalFiles")]
		[return: ResName("DocumentService_AdditionalFiles_Return"), ResDescription("DocumentService_AdditionalFiles_Return")]
		IEnumerable<DocumentFile> AddAdditionalFiles([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document, [ResName("DocumentService_AddMainFiles_FilePathsParam"), ResDescription("DocumentService_AddMainFiles_FilePathsParam")] IEnumerable<string> filePaths);

		/// <summary>
		/// Добавить вложенный файл.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="filePath">Путь к файлу.</param>
		[WorkflowVisible]
		[ResName("DocumentService_AddAdditionalFile"), ResDescription("DocumentService_AddAdditionalFile")]
		[return: ResName("DocumentService_AdditionalFile_Return"), ResDescription("DocumentService_AdditionalFile_Return")]
		DocumentFile AddAdditionalFile([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document, [ResName("DocumentService_AttachMainFile_FileNameParam"), ResDescription("DocumentService_AttachMainFile_FileNameParam")] string filePath);

		/// <summary>
		/// Добавить вложенный файл.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="versionedFileCard">Карточка версии файла с уже готовым файлом.</param>
		[WorkflowVisible]
		[ResName("DocumentService_AddAdditionalFileByVersioned"), ResDescription("DocumentService_AddAdditionalFileByVersioned")]
		[return: ResName("DocumentService_AdditionalFile_Return"), ResDescription("DocumentService_AdditionalFile_Return")]
		DocumentFile AddAdditionalFile([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document, [ResName("DocumentService_VersionedFileCardParam"), ResDescription("DocumentService_VersionedFileCardParam")] VersionedFileCard versionedFileCard);

		#region AdditionalFileManipulating

		/// <summary>
		/// Скачать вложенный файл.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="additionalFile">Вложенный файл.</param>
		/// <returns>Путь к файлу.</returns>
		/// <remarks>Существование файла не гарантируется. После завершения работы с файлом его необходимо удалить.</remarks>
		[WorkflowVisible]
		[ResName("DocumentService_DownloadAdditionalFile"), ResDescription("DocumentService_DownloadAdditionalFile")]
		[return: ResName("DocumentService_DownloadMainFile_ReturnPath"), ResDescription("DocumentService_DownloadMainFile_ReturnPath")]
		string DownloadAdditionalFile([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document, [ResName("DocumentService_FileParam"), ResDescription("DocumentService_FileParam")] DocumentFile additionalFile);

		/// <summary>
		/// Скачать вложенный файл.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="additionalFile">Вложенный файл.</param>
		/// <param name="path">Путь к файлу.</param>
		[WorkflowVisible]
		[ResName("DocumentService_DownloadAdditionalFileByPath"), ResDescription("DocumentService_DownloadAdditionalFileByPath")]
		void DownloadAdditionalFile([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document, [ResName("DocumentService_FileParam"), ResDescription("DocumentService_FileParam")] DocumentFile additionalFile, [ResName("DocumentService_AttachMainFile_FileNameParam"), ResDescription("DocumentService_AttachMainFile_FileNameParam")] string path);

		/// <summary>
		/// Удалить вложенный файл.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="additionalFile">Вложенный файл.</param>
		[WorkflowVisible]
		[ResName("DocumentService_RemoveAdditionalFile"), ResDescription("DocumentService_RemoveAdditionalFile")]
		void RemoveAdditionalFile([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document, [ResName("DocumentService_FileParam"), ResDescription("DocumentService_FileParam")] DocumentFile additionalFile);

		/// <summary>
		/// Получить вложенные файлы.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		[WorkflowVisible]
		[ResName("DocumentService_GetAdditionalFiles"), ResDescription("DocumentService_GetAdditionalFiles")]
		[return: ResName("DocumentService_GetFiles_Return"), ResDescription("DocumentService_GetFiles_Return")]
		IEnumerable<DocumentFile> GetAdditionalFiles([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document);

		/// <summary>
		/// Получить вложенный файл.
		/// </summary>
		/// <param name="additionalFile">Вложенный файл.</param>
		[WorkflowVisible]
		[ResName("DocumentService_GetAdditionalFile"), ResDescription("DocumentService_GetAdditionalFile")]
		[return: ResName("DocumentService_VersionedFileCardParam"), ResDescription("DocumentService_VersionedFileCardParam")]
		VersionedFileCard GetAdditionalFile([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] DocumentFile additionalFile);

		/// <summary>
		/// Событие: добавлен вложенный файл.
		/// </summary>
		event EventHandler<DocumentAdditionalFileEventArgs> AdditionalFileAdded;

		/// <summary>
		/// Событие: вложенный файл удален.
		/// </summary>
		event EventHandler<DocumentAdditionalFileEventArgs> AdditionalFileRemoved;

		/// <summary>
		/// Событие: начинается создание вложенного файла.
		/// </summary>
		event EventHandler<DocumentFileCreatingEventArgs> AdditionalFileCreating;

		#endregion
		#region Sync

		/// <summary>
		/// Зарегистрировать синхронизатор свойств документа.
		/// </summary>
		/// <param name="syncronizer">Синхонизатор.</param>
		void RegisterPropertySyncronizer(IDocumentPropertySyncronizer syncronizer);

		/// <summary>
		/// Синхронизировать свойства документа, из основного файла.
		/// </summary>
		/// <param name="document">Документ.</param>
		/// <param name="propertySettings">Синхронизируемые свойства документа.</param>
		/// <returns>Удачная ли синхронизация.</returns>
		[Obsolete("Use method with DocumentFile parameter.")]
		bool SyncPropertiesFromFile(Document document, IList<IDocumentPropertySetting> propertySettings);

		/// <summary>
		/// Синхронизировать свойства документа, из файлов.
		/// </summary>
		/// <param name="document">Документ.</param>
		/// <param name="propertySettings">Синхронизируемые свойства документа.</param>
		/// <param name="files">Файлы для синхронизации.</param>
		/// <returns>Удачная ли синхронизация.</returns>
		bool SyncPropertiesFromFiles(Document document, IList<IDocumentPropertySetting> propertySettings, IEnumerable<string> files);

		/// <summary>
		/// Синхронизировать свойства документа, из файла.
		/// </summary>
		/// <param name="document">Документ.</param>
		/// <param name="propertySettings">Синхронизируемые свойства документа.</param>
		/// <param name="file">Файл для синхронизации.</param>
		/// <returns>Удачная ли синхронизация.</returns>
		bool SyncPropertiesFromFile(Document document, IList<IDocumentPropertySetting> propertySettings, string file);

		/// <summary>
		/// Синхронизировать свойства документа, в основной файл.
		/// </summary>
		/// <param name="document">Документ.</param>
		/// <param name="propertySettings">Синхронизируемые свойства документа.</param>
		/// <returns>Удачная ли синхронизация.</returns>
		[Obsolete("Use method with DocumentFile parameter.")]
		bool SyncPropertiesToFile(Document document, IList<IDocumentPropertySetting> propertySettings);

		/// <summary>
		/// Синхронизировать свойства документа, в указанный файл.
		/// </summary>
		/// <param name="document">Документ.</param>
		/// <param name="file">Файл.</param>
		/// <param name="propertySettings">Синхронизируемые свойства документа.</param>
		/// <returns>Удачная ли синхронизация.</returns>
		bool SyncPropertiesToFile(Document document, DocumentFile file, IList<IDocumentPropertySetting> propertySettings);

		/// <summary>
		/// Событие: успешно завершена синхронизация из файла.
		/// </summary>
		event EventHandler<EventArgs> SynchronizationFromFileCompleted;

		#endregion
		#region Export

		/// <summary>
		/// Экспортировать документ в файл.
		/// </summary>
		/// <param name="document">Документ.</param>
		/// <param name="transform">Трансформация.</param>
		string Export(Document document, DocumentExportTransformSetting transform);

		/// <summary>
		/// Экспортировать основной файл документа с преобразованием.
		/// </summary>
		/// <param name="document">Документ.</param>
		/// <param name="exportStream">Поток для экспорта.</param>
		/// <param name="transform">Параметры экспорта.</param>
		void ExportFromTransform(Document document, Stream exportStream, DocumentExportTransformSetting transform);

		/// <summary>
		/// Экспортировать документ в HTML.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <returns>HTML.</returns>
		[WorkflowVisible]
		[ResName("DocumentService_ExportToHtml"), ResDescription("DocumentService_ExportToHtml")]
		[return: ResName("DocumentService_ExportToHtml_Return"), ResDescription("DocumentService_ExportToHtml_Return")]
		string ExportToHtml([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document);

		/// <summary>
		/// Экспортировать документ в HTML.
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <returns>Путь к файлу с содержимым документа в формате HTML.</returns>
		/// <remarks>Существование файла не гарантируется. После завершения работы с файлом его необходимо удалить.</remarks>
		[WorkflowVisible]
		[ResName("DocumentService_ExportToHtmlFile"), ResDescription("DocumentService_ExportToHtmlFile")]
		[return: ResName("DocumentService_ExportToHtmlFile_Return"), ResDescription("DocumentService_ExportToHtmlFile_Return")]
		string ExportToHtmlFile([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document);

		/// <summary>
		/// Экспортировать документ карточки в zip.
		/// </summary>
		/// <param name="zipPath">Полный путь к zip-файлу, в который будет осуществляться запись.</param>
		/// <param name="files">Файлы.</param>
		string ExportToZip(string zipPath, Dictionary<string, Stream> files);

		/// <summary>
		/// Экспортировать документ в PDF.
		/// </summary>
		/// <param name="printer">Принтер.</param> 
		/// <param name="document">Документ.</param> 
		bool ExportToPDF(string printer, Document document);

		/// <summary>
		/// Экспортировать документ в PDF.
		/// </summary>
		/// <param name="printer">Принтер.</param> 
		/// <param name="document">Документ.</param> 
		/// <param name="files">Файлы.</param> 
		bool ExportToPDF(string printer, Document document, IEnumerable<DocumentFile> files);

		/// <summary>
		/// Экспортировать документ в PDF.
		/// </summary>
		/// <param name="printer">Принтер.</param> 
		/// <param name="document">Документ.</param> 
		/// <param name="file">Файл.</param> 
		bool ExportToPDF(string printer, Document document, DocumentFile file);

		#endregion
		#region DigitalSignature

		/// <summary>
		/// Создать список подписей.
		/// </summary>
		SignatureList CreateSignatureList();

		/// <summary>
		/// Создать и добавить подпись для документа.
		/// </summary>
		/// <param name="document">Документ, который будет подписан.</param>
		/// <param name="cert">Сертификат, с которым будет выполняться подпись</param>
		/// <param name="signAttachments">Подписывать вложенные файлы документа</param>
		/// <param name="fields">Коллекция полей, с которыми выполнялась подпись документа, например sdo:KeyFields.</param>
		BaseCardSignature AddSignature(Document document, X509Certificate2 cert, bool signAttachments, ICollection<CardFieldSetting> fields);

		/// <summary>
		/// Создать и добавить подпись для документа.
		/// </summary>
		/// <param name="document">Документ, который будет подписан.</param>
		/// <param name="certificate">Сертификат, с которым будет выполняться подпись</param>
		/// <param name="signAttachments">Подписывать вложенные файлы документа</param>
		/// <param name="fields">Коллекция полей, с которыми выполнялась подпись документа, например sdo:KeyFields.</param>
		/// <param name="signatureKind">Тип создаваемой синхронной подписи.</param>
		/// <param name="skipOCSPCheck">Пропустить OSCP-верификацию.</param>
		BaseCardSignature AddSignature(Document document, X509Certificate2 certificate, bool signAttachments, ICollection<CardFieldSetting> fields, DigitalSignatureKind signatureKind, bool skipOCSPCheck);

		/// <summary>
		/// Создать и добавить подпись для документа.
		/// </summary>
		/// <param name="document">Документ, который будет подписан.</param>
		/// <param name="certificate">Сертификат, с которым будет выполняться подпись</param>
		/// <param name="label">Этап согласования, в рамках которого подписывается документ.</param>
		/// <param name="signFrom">От имени кого выполняется действие.</param>
		/// <param name="signAttachments">Подписывать вложенные файлы документа</param>
		/// <param name="fields">Коллекция полей, с которыми выполнялась подпись документа, например sdo:KeyFields.</param>
		BaseCardSignature AddSignature(Document document, X509Certificate2 certificate, SignatureLabel label, StaffEmployee signFrom, string signFromConfirmation, bool signAttachments, ICollection<CardFieldSetting> fields);

		/// <summary>
		/// Создать и добавить подпись для документа.
		/// </summary>
		/// <param name="document">Документ, который будет подписан.</param>
		/// <param name="certificate">Сертификат, с которым будет выполняться подпись</param>
		/// <param name="label">Этап согласования, в рамках которого подписывается документ.</param>
		/// <param name="signFrom">От имени кого выполняется действие.</param>
		/// <param name="signAttachments">Подписывать вложенные файлы документа</param>
		/// <param name="fields">Коллекция полей, с которыми выполнялась подпись документа, например sdo:KeyFields.</param>
		/// <param name="signatureKind">Тип создаваемой синхронной подписи.</param>
		/// <param name="skipOCSPCheck">Пропустить OSCP-верификацию.</param>
		BaseCardSignature AddSignature(Document document, X509Certificate2 certificate, SignatureLabel label, StaffEmployee signFrom, string signFromConfirmation, bool signAttachments, ICollection<CardFieldSetting> fields, DigitalSignatureKind signatureKind, bool skipOCSPCheck);

		/// <summary>
		/// Определить, может ли быть создана подпись документа с выбраным этапом согласования.
		/// </summary>
		/// <param name="document">Документ, который будет подписан.</param>
		/// <param name="signFrom">От имени кого выполняется действие.</param>
		[Obsolete]
		bool CanAddSignatureWithLabel(Document document, StaffEmployee signFrom);

		/// <summary>
		/// <para>
		/// Создать и добавить подпись для документа с учетом поддержки операции/переподписания и подписи документа.
		/// </para>
		/// </summary>
		/// <param name="document">Подписываемый документ.</param>
		/// <param name="cert">Сертификат, с которым будет выполняться подпись.</param>
		/// <param name="signAttachments">Подписывать вложения?</param>
		/// <param name="fields">Поля, подписываемые для операции/переподписания, использовать Document.GetDefaultFieldsOfSignature().</param>
		/// <param name="signDocument">Подписывать документ?</param>
		/// <param name="operation">"Операция" для добавления подписи. Если подписывается документ, то является null.</param>
		/// <param name="signatureType">Тип подписи (общее описание подписи).</param>
		/// <returns>Сохраняет подпись в SignedSignatures и возвращает элемент подписи карточки документа.</returns>
		BaseCardSignature AddSignature(Document document, X509Certificate2 cert, bool signAttachments, ICollection<CardFieldSetting> fields, bool signDocument, StatesOperation operation, Guid signatureType);

		/// <summary>
		/// Widest AddSignature overload: it takes everything the overload without signatureKind and
		/// skipOCSPCheck takes, plus the kind of synchronous signature to create and whether to
		/// skip the OCSP check. Pass operation as null when the document itself is signed, and use
		/// Document.GetDefaultFieldsOfSignature() for fields, as the narrower overload requires.
		/// signatureType describes the signature in general terms and is a plain Guid, so any value
		/// compiles and the interface does not constrain it.
		/// </summary>
		BaseCardSignature AddSignature(Document document, X509Certificate2 cert, bool signAttachments, ICollection<CardFieldSetting> fields, bool signDocument, StatesOperation operation, Guid signatureType, DigitalSignatureKind signatureKind, bool skipOCSPCheck);
		/// <summary>
		/// Adds the signatures found in a ready SignedCms container to the document and returns one
		/// card signature element per signature added. This overload takes no DocumentFile, so by
		/// the rule in the interface summary it works only with the main file.
		/// </summary>
		IEnumerable<BaseCardSignature> AddSignatures(Document document, SignedCms signedCms);
		/// <summary>
		/// Same as the overload without mainFile, but the signatures are tied to the given document
		/// file rather than to the main one. When the signed file is not known in advance,
		/// TryGetMainFileFromSignature can pick it first.
		/// </summary>
		IEnumerable<BaseCardSignature> AddSignatures(Document document, DocumentFile mainFile, SignedCms signedCms);
		/// <summary>
		/// verifySignatures chooses whether the signatures in the container are checked while they
		/// are added; with false they are added as they come.
		/// </summary>
		IEnumerable<BaseCardSignature> AddSignatures(Document document, DocumentFile mainFile, SignedCms signedCms, bool verifySignatures);
		/// <summary>
		/// Main-file variant with the verification switch; it follows the same rule as the overload
		/// without a DocumentFile parameter.
		/// </summary>
		IEnumerable<BaseCardSignature> AddSignatures(Document document, SignedCms signedCms, bool verifySignatures);
		/// <summary>
		/// Fills contentStreams with one stream per signature part, which is the content a later
		/// verification compares against. signDocument, signAttachments and fields must match the
		/// values used when the signature was made, or the streams will hold other content than
		/// what was signed. The caller owns the dictionary and the streams put into it.
		/// </summary>
		void PrepareToVerifySignature(Document document, IDictionary<BaseCardSignaturePart, Stream> contentStreams, IEnumerable<BaseCardSignaturePart> parts, bool signDocument, bool signAttachments, ICollection<CardFieldSetting> fields);
		/// <summary>
		/// Tells whether a signature part covers the main file. The part kinds tested by this
		/// method and the three after it are separate checks, so a caller that handles parts by
		/// kind should test each one.
		/// </summary>
		bool IsDocumentSignaturePartMainFile(BaseCardSignaturePart part);
		/// <summary>
		/// Like IsDocumentSignaturePartMainFile, but for the part kind whose name also carries the
		/// file content.
		/// </summary>
		bool IsDocumentSignaturePartMainFileWithContent(BaseCardSignaturePart part);
		/// <summary>
		/// Tells whether a signature part covers the document's attached files, which are signed
		/// only when signAttachments was set.
		/// </summary>
		bool IsDocumentSignaturePartAttachments(BaseCardSignaturePart part);
		/// <summary>
		/// Tells whether a signature part covers the card fields, the set passed as fields, for
		/// example sdo:KeyFields.
		/// </summary>
		bool IsDocumentSignaturePartFields(BaseCardSignaturePart part);
		/// <summary>
		/// Try pattern: returns false when no file of the document matches the signed content, and
		/// mainFile should then not be used. On true, mainFile can be passed to the AddSignatures
		/// overloads that take a DocumentFile.
		/// </summary>
		bool TryGetMainFileFromSignature(Document document, SignedCms signedCms, out DocumentFile mainFile);
		/// <summary>
		/// Checks one card signature against the given certificate. signDocument, signAttachments
		/// and fields decide which parts are rebuilt for comparison, so they must be the ones used
		/// at signing time. A mismatch there shows up as a failed check, not as an exception from
		/// this contract.
		/// </summary>
		BaseCardSignatureVerification VerifySignature(Document document, BaseCardSignature signature, X509Certificate2 certificate, bool signDocument, bool signAttachments, ICollection<CardFieldSetting> fields);

		/// <summary>
		/// Получить время подписания.
		/// </summary>
		/// <param name="document">Документ, который нужно подписать.</param>
		/// <param name="signaturePart">Часть подписи.</param>
		/// <param name="signDocument">Подписывать документ?</param>
		/// <param name="signAttachments">Подписывать вложения?</param>
		/// <param name="fields">Подписываемые поля, использовать <see cref="Document.GetDefaultFieldsOfSignature"/>.</param>
		/// <returns>Время подписания</returns>
		DateTime? GetSignatureTimestamp(Document document, BaseCardSignaturePart signaturePart, bool signDocument, bool signAttachments, IEnumerable<CardFieldSetting> fields);

		/// <summary>
		/// Проверить подпись документа по набору доступных полей и правил подписания.
		/// </summary>
		/// <param name="document">Документ.</param>
		/// <param name="fields">Поля, используемые при подписании, например sdo:KeyFields.</param>
		/// <param name="signature">Подпись.</param>
		/// <returns>Соответствует ли подпись доступному набору полей и правилу подписания информации (вложения/документ).</returns> 
		bool CheckActualSignature(Document document, ICollection<CardFieldSetting> fields, BaseCardSignature signature);

		#region CheckSigned

		/// <summary>
		/// Проверить, что все основные документы подписаны с указанным набором полей и правилами подписи информации (вложения/документ).
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="signature">Подпись.</param>
		[WorkflowVisible]
		[ResName("DocumentService_CheckAllMainFilesSigned"), ResDescription("DocumentService_CheckAllMainFilesSigned")]
		[return: ResName("DocumentService_ReturnBoolean"), ResDescription("DocumentService_CheckAllMainFilesSigned_Return")]
		bool CheckAllMainFilesSigned([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document, [ResName("DocumentService_BaseCardSignatureParam"), ResDescription("DocumentService_BaseCardSignatureParam")] BaseCardSignature signature);

		/// <summary>
		/// Проверить, что основной файл подписан с указанным набором полей и правилами подписи информации (вложения/документ).
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="mainFile">Основной файл.</param>
		[WorkflowVisible]
		[ResName("DocumentService_CheckMainFileSigned"), ResDescription("DocumentService_CheckMainFileSigned")]
		[return: ResName("DocumentService_ReturnBoolean"), ResDescription("DocumentService_CheckMainFileSigned_Return")]
		bool CheckMainFileSigned([ResName("DocumentService_DocumentParam"), ResDescription("DocumentService_DocumentParam")] Document document, [ResName("DocumentService_FileParam"), ResDescription("DocumentService_FileParam")] DocumentFile mainFile);

		#endregion

		/// <summary>
		/// Подписать последнюю версию основного файла...
		/// </summary>
		/// <param name="document">Документ.</param>
		/// <param name="signature">Карточка подписи.</param>
		/// <param name="cert">Сертификат.</param>
		void ComputeMainFileSignature(Document document, BaseCardSignature signature, X509Certificate2 cert);

		/// <summary>
		/// Подписать последнюю версию основного файла...
		/// </summary>
		/// <param name="document">Документ.</param>
		/// <param name="signature">Карточка подписи.</param>
		/// <param name="cert">Сертификат.</param>
		/// <param name="signatureKind">Тип создаваемой синхронной подписи.</param>
		/// <param name="skipOCSPCheck">Пропустить OSCP-верификацию.</param>
		void ComputeMainFileSignature(Document document, BaseCardSignature signature, X509Certificate2 cert, DigitalSignatureKind signatureKind, bool skipOCSPCheck);

		/// <summary>
		/// Подписать ответные документа...
		/// </summary>
		/// <param name="document">Документ.</param>
		/// <param name="signature">Карточка подписи.</param>
		/// <param name="cert">Сертификат.</param>
		/// <param name="properties">Поля.</param>
		void ComputeFieldsSignature(Document document, BaseCardSignature signature, X509Certificate2 cert, ICollection<CardFieldSetting> properties);

		/// <summary>
		/// Подписать ответные документа...
		/// </summary>
		/// <param name="document">Документ.</param>
		/// <param name="signature">Карточка подписи.</param>
		/// <param name="cert">Сертификат.</param>
		/// <param name="properties">Поля.</param>
		/// <param name="signatureKind">Тип создаваемой синхронной подписи.</param>
		/// <param name="skipOCSPCheck">Пропустить OSCP-верификацию.</param>
		void ComputeFieldsSignature(Document document, BaseCardSignature signature, X509Certificate2 cert, ICollection<CardFieldSetting> properties, DigitalSignatureKind signatureKind, bool skipOCSPCheck);

		/// <summary>
		/// Подписать вложенные файлы...
		/// </summary>
		/// <param name="document">Документ.</param>
		/// <param name="signature">Карточка подписи.</param>
		/// <param name="cert">Сертификат.</param>
		void ComputeAttachmentSignature(Document document, BaseCardSignature signature, X509Certificate2 cert);

		/// <summary>
		/// Подписать вложенные файлы...
		/// </summary>
		/// <param name="document">Документ.</param>
		/// <param name="signature">Карточка подписи.</param>
		/// <param name="cert">Сертификат.</param>
		/// <param name="signatureKind">Тип создаваемой синхронной подписи.</param>
		/// <param name="skipOCSPCheck">Пропустить OSCP-верификацию.</param>
		void ComputeAttachmentSignature(Document document, BaseCardSignature signature, X509Certificate2 cert, DigitalSignatureKind signatureKind, bool skipOCSPCheck);

		/// <summary>
		/// Проверка, является ли файл кодированным подписанным документом.
		/// </summary>
		/// <param name="filePath">Путь к файлу.</param>
		/// <returns>Проверка, является ли файл кодированным подписанным документом.</returns>
		bool IsEncodedSignedDocument(string filePath);

		/// <summary>
		/// Закодировать подписанный документ.
		/// </summary>
		/// <param name="document">Документ.</param>
		/// <param name="file">Файл, который заменится закодированной подписью.</param>
		/// <param name="content">Исходный документ, который нужно подписать.</param>
		/// <param name="detached">Отсоединенная подпись.</param>
		/// <returns>Кодированный подписанный документ.</returns>
		byte[] EncodeSignedDocument(Document document, DocumentFile file, Stream content, bool detached);

		/// <summary>
		/// Раскодировать подписанный документ.
		/// </summary>
		/// <param name="filePath">Файл, который нужно раскодировать.</param>
		/// <param name="signedCms">Полученный контейнер подписи.</param>
		/// <returns>Полный путь к раскодированному файлу подписи.</returns>
		string DecodeSignedDocument(string filePath, out SignedCms signedCms);

		/// <summary>
		/// Раскодировать подписанный документ.
		/// </summary>
		/// <param name="filePath">Файл, который нужно раскодировать.</param>
		/// <param name="document">Документ.</param>
		/// <param name="signedCms">Полученный контейнер подписи.</param>
		/// <returns>Полный путь к раскодированному файлу подписи.</returns>
		string DecodeSignedDocument(string filePath, Document document, out SignedCms signedCms);

		/// <summary>
		/// Событие: была добавлена подпись документа.
		/// </summary>
		event EventHandler<DocumentSignatureEventArgs> SignatureAdded;

		/// <summary>
		/// Получить поток, подходящий для подписи
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="signaturePart">Часть подписи документа.</param>
		/// <param name="signDocument">Подписывать документ?</param>
		/// <param name="signAttachments">Подписывать вложенные?</param>
		/// <param name="fields">Коллекция полей для подписи.</param>
		Stream GetSignaturePartStream(Document document, BaseCardSignaturePart signaturePart, bool signDocument, bool signAttachments, IEnumerable<CardFieldSetting> fields);

		/// <summary>
		/// Получить информацию о подписи, подходящей для отображения в разделе цифровых подписей
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="signaturePart">Часть подписи документа.</param>
		/// <param name="certificate">Сертификат.</param>
		SignatureInfo GetPartSignatureInfo(Document document, BaseCardSignaturePart signaturePart, X509Certificate2 certificate);

		/// <summary>
		/// Получить поток, подходящий для контента подписи
		/// </summary>
		/// <param name="document">Карточка документа.</param>
		/// <param name="signaturePart">Часть подписи документа.</param>
		Stream GetSignaturePartContentStream(Document document, BaseCardSignaturePart signaturePart);

		#endregion
	}
}
