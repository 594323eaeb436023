using System;
using System.Linq;

using CalleFen.Platform.ObjectModel;
using CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Представляет карточку Документ.
	/// </summary>
    public class Document : BaseCard
	{
		#region Static

		/// <summary>
		/// Основная информация.
		/// </summary>
		public static readonly ObjectProperty MainInfoProperty =
			ObjectProperty.Register("MainInfo", typeof(ObjectCollection<DocumentMainInfo>), typeof(Document));

		/// <summary>
		/// Файлы.
		/// </summary>
		public static readonly ObjectProperty FilesProperty =
			ObjectProperty.Register("Files", typeof(ObjectCollection<DocumentFile>), typeof(Document));

		/// <summary>
		/// Операция добавления основного файла.
		/// </summary>
		public static readonly BuiltInOperation MainFileAddOperation = BuiltInOperation.Register("Document_OperationMainFileAdd", 
			new Guid("30D5A510-2F10-407B-A963-1F6C2E9CB314"), CardDocument.ID);

		/// <summary>
		/// Операция чтения основного файла.
		/// </summary>
		public static readonly BuiltInOperation MainFileReadOperation = BuiltInOperation.Register("Document_OperationMainFileRead", 
			new Guid("1EEAA9BD-2F94-4C0C-B36B-18979673D1E4"), CardDocument.ID, false);

		/// <summary>
		/// Операция редактирования основного файла.
		/// </summary>
		public static readonly BuiltInOperation MainFileEditOperation = BuiltInOperation.Register("Document_OperationMainFileEdit", 
			new Guid("5DF95480-9275-4F78-A9B7-5D388B434C1C"), CardDocument.ID);

		/// <summary>
		/// Операция блокирования основного файла.
		/// </summary>
		public static readonly BuiltInOperation MainFileLockOperation = BuiltInOperation.Register("Document_OperationMainFileLock", 
			new Guid("9C4EF6D8-CA53-472b-B201-8E8B6AAF10B0"), CardDocument.ID);

		/// <summary>
		/// Операция удаления основного файла.
		/// </summary>
		public static readonly BuiltInOperation MainFileRemoveOperation = BuiltInOperation.Register("Document_OperationMainFileRemove", 
			new Guid("1025C682-E6DF-49E9-9149-FAC397ED7F4F"), CardDocument.ID);

		/// <summary>
		/// Операция добавления версии основного файла.
		/// </summary>
		public static readonly BuiltInOperation MainFileVersionAddOperation = BuiltInOperation.Register("Document_OperationMainFileVersionAdd", 
			new Guid("A47D4FA6-AEA0-40DA-985B-04039D0C59ED"), CardDocument.ID);

		/// <summary>
		/// Операция редактирования версии основного файла.
		/// </summary>
		public static readonly BuiltInOperation MainFileVersionEditOperation = BuiltInOperation.Register("Document_OperationMainFileVersionEdit",
			new Guid("CF01C8C9-1B92-4412-89AE-393674B6A3FD"), CardDocument.ID);

		/// <summary>
		/// Операция оформления текущей версии основного файла.
		/// </summary>
		public static readonly BuiltInOperation MainFileVersionMakeCurrentOperation = BuiltInOperation.Register("Document_OperationMainFileVersionMakeCurrent",
			new Guid("423FF5D3-B12F-4C1E-BC6B-E9FCED75E41B"), CardDocument.ID);

		/// <summary>
		/// Операция добавления комментариев к версии основного файла.
		/// </summary>
		public static readonly BuiltInOperation MainFileVersionAddCommentOperation = BuiltInOperation.Register("Document_OperationMainFileVersionAddComment",
			new Guid("2D55933F-B272-402D-9722-FA09A7360A30"), CardDocument.ID);

		/// <summary>
		/// Операция удаления старых версий основного файла.
		/// </summary>
		public static readonly BuiltInOperation MainFileVersionRemoveOldOperation = BuiltInOperation.Register("Document_OperationMainFileVersionRemoveOld",
			new Guid("42ECB7A6-0FCE-47a3-A89B-928538644627"), CardDocument.ID);

		/// <summary>
		/// Операция добавления приложения.
		/// </summary>
		public static readonly BuiltInOperation ExtraFileAddOperation = BuiltInOperation.Register("Document_OperationExtraFileAdd",
			new Guid("F52E8187-078D-4883-8CE7-C4100A3A2EF0"), CardDocument.ID);

		/// <summary>
		/// Операция чтения приложения.
		/// </summary>
		public static readonly BuiltInOperation ExtraFileReadOperation = BuiltInOperation.Register("Document_OperationExtraFileRead",
			new Guid("E52B44AB-F291-4327-B5F0-BC37141E2BA6"), CardDocument.ID, false);

		/// <summary>
		/// Операция удаления приложения.
		/// </summary>
		public static readonly BuiltInOperation ExtraFileRemoveOperation = BuiltInOperation.Register("Document_OperationExtraFileRemove",
			new Guid("7690F5E9-F760-4F08-B507-4F63CDF52249"), CardDocument.ID);

		/// <summary>
		/// Операция подписания документа.
		/// </summary>
		public static readonly BuiltInOperation SignDocumentOperation = BuiltInOperation.Register("Document_OperationDocumentSign", 
			new Guid("F74EC9A2-8BC0-4745-AAE3-6F9DBF26E676"), CardDocument.ID);

		/// <summary>
		/// Операция отправки документа.
		/// </summary>
		public static readonly BuiltInOperation SendDocumentOperation = BuiltInOperation.Register("Document_OperationDocumentSend", 
			new Guid("1D5F70DA-2645-4230-9B9E-01C1A0BDD6B8"), CardDocument.ID, false);

		/// <summary>
		/// Операция выгрузки документа.
		/// </summary>
		public static readonly BuiltInOperation ExportDocumentOperation = BuiltInOperation.Register("Document_OperationDocumentExport", 
			new Guid("0AE0FE20-55B7-42BD-AC74-2263CA21CA92"), CardDocument.ID, false);

		/// <summary>
		/// Операция печати документа.
		/// </summary>
		public static readonly BuiltInOperation PrintDocumentOperation = BuiltInOperation.Register("Document_OperationDocumentPrint", 
			new Guid("D66380F0-E629-40D3-804B-646976B1A0A1"), CardDocument.ID, false);

		/// <summary>
		/// Операция назначения категории документа.
		/// </summary>
		public static readonly BuiltInOperation SetCategoryOperation = BuiltInOperation.Register("Document_OperationDocumentSetCategory", 
			new Guid("08D6BD1B-F578-44A6-87BC-F4CCFFCD3B43"), CardDocument.ID);

		/// <summary>
		/// Операция удаления категории документа.
		/// </summary>
		public static readonly BuiltInOperation DeleteCategoryOperation = BuiltInOperation.Register("Document_OperationDocumentDeleteCategory", 
			new Guid("3EE763A2-3B8F-4210-9AE4-F5E043FFEB08"), CardDocument.ID);

		/// <summary>
		/// Операция печати штрих-кода документа.
		/// </summary>
		public static readonly BuiltInOperation PrintBarcodeOperation = BuiltInOperation.Register("Document_OperationDocumentPrintBarcode", 
			new Guid("013DCAC1-E656-4841-B588-C9983F3B8596"), CardDocument.ID);

		/// <summary>
		/// Операция смены штрих-кода документа.
		/// </summary>
		public static readonly BuiltInOperation ChangeBarcodeOperation = BuiltInOperation.Register("Document_OperationDocumentChangeBarcode", 
			new Guid("F9A58BDC-5344-4B27-B059-2AF4FC3383DF"), CardDocument.ID);

		/// <summary>
		/// Операция шифрования и расшифрования файла.
		/// </summary>
		public static readonly BuiltInOperation EnryptFileOperation = BuiltInOperation.Register("Document_OperationDocumentEncryptFile",
			new Guid("B5671C55-26D3-4A69-A25E-87D27578B89D"), CardDocument.ID);

		/// <summary>
		/// Операция переименования файла.
		/// </summary>
		public static readonly BuiltInOperation FilesRenamingOperation = BuiltInOperation.Register("Document_OperationDocumentFilesRenaming",
			new Guid("1BF853DB-07A2-4AD9-8783-8A58C864F548"), CardDocument.ID);

		/// <summary>
		/// Операция синхронизации "Файл -> как Приложение"
		/// </summary>
		public static readonly BuiltInOperation SynchronizationFromFileOperation = new BuiltInOperation(new Guid("0A32AE79-73FA-4A7E-A898-33AC0259F6F5"));

		/// <summary>
		/// Операция синхронизации "Приложение (как Файл) -> Путь к файлу"
		/// </summary>
		public static readonly BuiltInOperation SynchronizationToFileOperation = new BuiltInOperation(new Guid("733E5B69-2AD7-4526-ACFF-628E5E9AB6E1"));

        /// <summary>
        /// Операция разблокирования файла.
        /// </summary>
        public static readonly BuiltInOperation UnlockFileOperation = new BuiltInOperation(new Guid("C60171D3-C640-41E7-9963-03C2E330C20A"));

        /// <summary>
        /// Операция отмены блокирования файла.
        /// </summary>
        public static readonly BuiltInOperation CancelLockFileOperation = new BuiltInOperation(new Guid("D9B76A32-3663-4437-AF19-9B30724B4F26"));

        /// <summary>
        /// Операция изменения комментария к файлу.
        /// </summary>
        public static readonly BuiltInOperation EditFileCommentOperation = new BuiltInOperation(new Guid("1B3973FE-9E86-469A-9372-A28351E84046"));

        /// <summary>
        /// Операция удаления комментария к файлу.
        /// </summary>
        public static readonly BuiltInOperation RemoveFileCommentOperation = new BuiltInOperation(new Guid("7F02D82C-A71D-4822-BE82-E261D0DAAE2B"));
        
        #endregion

        #region Constructors

        /// <summary>
		/// Инициализирует новый экземпляр класса <see cref="Document" />.
		/// </summary>
		protected internal Document()
		{

		}

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="Document" />, используя <see cref="ObjectInitializationData"/>.
		/// </summary>
		/// <param name="data">Объект <see cref="ObjectInitializationData"/>.</param>
		protected internal Document(ObjectInitializationData data)
			: base(data)
		{

		}

		#endregion

		#region Properties

		/// <summary>
		/// Возвращает основную информацию.
		/// </summary>
		public DocumentMainInfo MainInfo
		{
			// Reading MainInfo on a document without a main-info row adds an empty row, so the
			// card gains a row on first read. The row is added only when the collection is empty,
			// so repeated reads add no more rows.
			get
			{
				if (GetValue<ObjectCollection<DocumentMainInfo>>(MainInfoProperty).Count == 0)
				{
					GetValue<ObjectCollection<DocumentMainInfo>>(MainInfoProperty).Add(new DocumentMainInfo());
				}

				// After the insert above the collection is never empty, so First cannot throw.
				return GetValue<ObjectCollection<DocumentMainInfo>>(MainInfoProperty).First();
			}
		}

		/// <summary>
		/// Возвращает файлы.
		/// </summary>
		public ObjectCollection<DocumentFile> Files
		{
			get
			{
                // Files has no setter; files are added and removed through the returned
                // collection.
                return GetValue<ObjectCollection<DocumentFile>>(FilesProperty);
			}
		}

		#endregion
    }
}
