using System.Collections.Generic;

using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.SystemCards;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// Сервис для работы с карточками файлов.
	/// </summary>
	public interface IVersionedFileCardService
	{
		/// <summary>
		/// Raised after a file has been checked in.
		/// </summary>
		event System.EventHandler<VersionedFileEventArgs> CheckedInFile;

		/// <summary>
		/// Выгружает файл из файлового хранилища. Операция когда <seealso cref="VersionedFileCard.LockType"/> 
		/// ровняется LockType.Free.
		/// </summary>
		/// <param name="versionedFileCard"></param>
		/// <param name="permanently">Постоянная выгрузка.</param>
		/// <param name="filePath">Путь, по которому должен быть сохранен файл.</param>
		/// <returns>Возвращает путь к выгруженному файлу. Если не удалось выгрузить файл, то потом будет null.</returns>
		string CheckOut(VersionedFileCard versionedFileCard, bool permanently, string filePath);
		/// <summary>
		/// Shorter CheckOut overloads leave the path or permanence to the implementation; the
		/// return may be null on failure, as documented above.
		/// </summary>
		string CheckOut(VersionedFileCard versionedFileCard, bool permanently);
		string CheckOut(VersionedFileCard versionedFileCard);
		/// <summary>
		/// force lets the check ignore some lock conditions; the one-argument form does not force.
		/// </summary>
		bool CanCheckOut(VersionedFileCard versionedFileCard, bool force);
		bool CanCheckOut(VersionedFileCard versionedFileCard);

		/// <summary>
		/// Загружает файл из файлового хранилища. Операция когда <seealso cref="VersionedFileCard.LockType"/> 
		/// ровняется LockType.CheckedOut.
		/// </summary>
		/// <param name="versionedFileCard">Карточка информации о файле, который нужно загрузить.</param>
		/// <param name="keepCheckout">Если true, то загруженный файл должен оставаться заблокированным.</param>
		/// <param name="level">Начиная с какого уровня должен быть сохранен файл.</param>
		void CheckIn(VersionedFileCard versionedFileCard, bool keepCheckout, int level);
		/// <summary>
		/// checkOutPath names the local copy to load when it is not the default location.
		/// </summary>
		void CheckIn(VersionedFileCard versionedFileCard, bool keepCheckout, int level, string checkOutPath);
		/// <summary>
		/// commentToVersion decides whether comment is stored on the new version.
		/// </summary>
		void CheckIn(VersionedFileCard versionedFileCard, bool keepCheckout, int level, string comment, bool commentToVersion);
		void CheckIn(VersionedFileCard versionedFileCard, bool keepCheckout, int level, string comment, bool commentToVersion, string checkOutPath);
		/// <summary>
		/// userId records who performed the check-in.
		/// </summary>
		void CheckIn(VersionedFileCard versionedFileCard, bool keepCheckout, int level, string comment, bool commentToVersion, string checkOutPath, System.Guid userId);
		bool CanCheckIn(VersionedFileCard versionedFileCard);

		/// <summary>
		/// Отменяет выгфузку файла из файлового хранилища. Операция, когда <seealso cref="VersionedFileCard.LockType"/> ровняется LockType.CheckedOut
		/// </summary>
		/// <seealso cref="VersionedFileCard.CheckOutDateTime"/>
		/// <param name="versionedFileCard">Карточка файла, зарегистрированная в системе.</param>
		void UndoCheckOut(VersionedFileCard versionedFileCard);

		/// <summary>
		/// Without versionId the current version is fetched; each overload returns the local path.
		/// </summary>
		string Download(VersionedFileCard versionedFileCard, System.Guid versionId, string filePath);
		string Download(VersionedFileCard versionedFileCard, System.Guid versionId);
		string Download(VersionedFileCard versionedFileCard);

		void Upload(VersionedFileCard versionedFileCard, string filePath, System.Guid userId);
		/// <summary>
		/// level plays the same role as in CheckIn.
		/// </summary>
		void Upload(VersionedFileCard versionedFileCard, string filePath, System.Guid userId, int level);

		VersionedFileCard CreateCard(string filePath);
		VersionedFileCard CreateCard(FileData fileData);
		/// <summary>
		/// Prepare and Initialize let a card be filled from a file without CreateCard creating it
		/// in one step.
		/// </summary>
		VersionedFileCard PrepareFileCard(string filePath);
		void InitializeFileCard(VersionedFileCard versionedFileCard, string filePath);

		VersionedFileCard OpenCard(System.Guid cardId);
		/// <summary>
		/// True if the version is already held locally, so no download is needed.
		/// </summary>
		bool CheckVersionInCache(System.Guid versionId);
		bool CheckFileChanged(VersionedFileCard versionedFileCard);
		IEnumerable<string> GetUsedFiles();
		string FindLockedVersionFileName(System.Guid versionId);
		bool HasVersion(VersionedFileCard versionedFileCard, System.Guid versionId);
		string GetVersionNumber(VersionedFileCard versionedFileCard, System.Guid versionId);
		IEnumerable<string> FindVersionFileNames(System.Guid versionId);
		void UpdateFileCache(VersionedFileCard versionedFileCard, string filePath);
		void PurgeCache(VersionedFileCard versionedFileCard);
		void PurgeLockCache();
		void MakeLockedInstanceForceChanged(VersionedFileCard versionedFileCard);
		/// <summary>
		/// Lock state can be asked by card or by bare id; the id forms serve when the card is not
		/// open.
		/// </summary>
		LockStatus GetLockStatus(VersionedFileCard versionedFileCard);
		string GetLockOwner(VersionedFileCard versionedFileCard);

		LockStatus GetLockStatus(System.Guid id);
		string GetLockOwner(System.Guid id);

		void RenameFile(VersionedFileCard versionedFileCard, string newFileName);

		/// <summary>
		/// Flags a cached copy for deletion without deleting it now.
		/// </summary>
		void SetCacheNeedDeleted(System.Guid versionedFileCardId, string filePath, bool needDeleted);
		void SetCacheFileStatus(System.Guid versionedFileCardId, LockStatus lockStatus, string lockOwner);
	}
}
