/*
 * Manages versioned file cards for the session. It creates them, checks files out to local paths
 * and back in as new versions, downloads versions, and reports lock state. Two caches are shared
 * across the methods. fileCache records local copies keyed by version id, and a checked-out copy
 * is held as the entry's locked instance. versionedFileCardInfoCache holds lock status and owner
 * per card id; it is filled lazily from the lock manager and dropped after check-out, check-in and
 * undo, so the next query rereads it. When a storage call fails, the code looks for an active file
 * operation for that card, cancelled since the call began, and reports it as
 * FileOperationCanceledException.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.Platform;
using CalleFen.Platform.Cards;
using Constants = CalleFen.Platform.Cards.Constants;
using CalleFen.Platform.Files;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.SystemCards;
using CalleFen.Platform.ObjectModel.Persistence;
using CalleFen.Platform.StorageServer;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// Only the lock-info dictionary is accessed under a lock. The file cache and the event list
	/// are used without locking here.
	/// </summary>
	internal sealed class VersionedFileCardService : SessionContextService, IVersionedFileCardService
	{
		/// <summary>
		/// Card type id passed to the card manager whenever a versioned file card, or its card
		/// data, is created.
		/// </summary>
		private static readonly Guid VersionedFileCardTypeId = new Guid("6E39AD2B-E930-4D20-AAFA-C2ECF812C2B3");
		/// <summary>
		/// Upper bound on a local path, checked in Download and CheckOut before and after
		/// GetShortFilePath clips a generated temp path.
		/// </summary>
		private const int MAX_PATH_LENGTH = 256;
		/// <summary>
		/// Marker placed before the extension of a clipped file name.
		/// NeedChangeVersionedFileCardName treats a name ending with it as not renamed.
		/// </summary>
		private const string FileClippedFlag = "^";

		/// <summary>
		/// Keyed by card id. Entries are added by GetFileInfo and SetCacheFileStatus, removed by
		/// RemoveVersionedFileCardInfo, and cleared by PurgeLockCache.
		/// </summary>
		private Dictionary<Guid, VersionedFileCardInfo> versionedFileCardInfoCache = new Dictionary<Guid, VersionedFileCardInfo>();
		/// <summary>
		/// Local copies keyed by version id. An entry may carry a locked instance, which is the
		/// checked-out copy, and a collection of other instances.
		/// </summary>
		private VersionedFileCardFileCache fileCache;
		/// <summary>
		/// Backing store for the CheckedInFile event, keyed by ClassEvents.OnCheckedInFile.
		/// </summary>
		private EventHandlerList eventList;

		private static class ClassEvents
		{
			/// <summary>
			/// Used only for its identity, as the lookup key in eventList.
			/// </summary>
			public static object OnCheckedInFile = new object();
		}

		public VersionedFileCardService()
		{
			fileCache = new VersionedFileCardFileCache();
			eventList = new EventHandlerList();
		}

		/// <summary>
		/// Purges the local file cache when the service is finalized.
		/// </summary>
		~VersionedFileCardService()
		{
			if (fileCache != null)
			{
				fileCache.Purge();
			}
		}

		private IStaffService StaffService
		{
			get { return Context.GetService<IStaffService>(); }
		}

		public event EventHandler<VersionedFileEventArgs> CheckedInFile
		{
			add { eventList.AddHandler(ClassEvents.OnCheckedInFile, value); }
			remove { eventList.RemoveHandler(ClassEvents.OnCheckedInFile, value); }
		}

		/// <summary>
		/// Looks up the combined handler list under the event key and does nothing when no handler
		/// is subscribed. CheckIn calls it after a changed file has been stored as a new version.
		/// </summary>
		public void OnCheckedInFile(VersionedFileEventArgs args)
		{
			EventHandler<VersionedFileEventArgs> handler = eventList[ClassEvents.OnCheckedInFile] as EventHandler<VersionedFileEventArgs>;
			if (handler != null)
			{
				handler(this, args);
			}
		}

		#region Card Creation
		/// <summary>
		/// Creates and initializes a card from a local file in one step, with the current employee
		/// as author. It throws FileLoadException when IsExclusiveAccess reports that the file
		/// cannot be opened for shared read.
		/// </summary>
		public VersionedFileCard CreateCard(string filePath)
		{
			if (IsExclusiveAccess(filePath))
			{
				throw new FileLoadException();
			}

			var staff = StaffService.GetCurrentEmployee();
			var staffId = Context.GetObjectRef(staff).Id;
			var versionedFileCard = (VersionedFileCard)Session.CardManager.CreateCard(VersionedFileCardTypeId);
			versionedFileCard.Initialize(filePath, staffId, false, false);
			return versionedFileCard;
		}

		/// <summary>
		/// Builds a card around a file that is already stored, without calling Initialize. It
		/// creates the card data, makes the card the file's owner, and adds a first version row
		/// with Version and VersionNumber set to 1. The main info section then points at that row
		/// as the current version.
		/// </summary>
		public VersionedFileCard CreateCard(FileData fileData)
		{
			if (fileData == null)
				throw Error.ArgumentNull("fileData");

			CardData versionedFileCardData = Session.CardManager.CreateCardData(VersionedFileCardTypeId);
			fileData.OwnerCardId = versionedFileCardData.Id;

			RowData fileVersionData = versionedFileCardData.Sections[Constants.VersionedFileCard.Versions.ID].Rows.AddNew();
			var staff = StaffService.GetCurrentEmployee();
			var staffId = Context.GetObjectRef(staff).Id;
			fileVersionData.SetGuid("FileID", fileData.Id);
			fileVersionData.SetGuid("AuthorID", staffId);
			fileVersionData.SetInt32("Version", 1);
			fileVersionData.SetInt32("VersionNumber", 1);

			RowData mainInfoData = versionedFileCardData.Sections[Constants.VersionedFileCard.MainInfo.ID].FirstRow;
			// CurrentID references the version row id, not the file id, while CurrentVersion is
			// stored as the string "1".
			mainInfoData.SetGuid("CurrentID", fileVersionData.Id);
			mainInfoData.SetString("CurrentVersion", "1");
			mainInfoData.SetString("Name", fileData.Name);

			// Loads the card that was built from the data just filled in, by its id.
			return (VersionedFileCard)Session.CardManager.GetCard(versionedFileCardData.Id);
		}

		/// <summary>
		/// Создает виртуальную карть в контексте сессии с параметрами по умолчанию.
		/// После создания необходимо инициализировать карточку файла с помощью <see href="VersionedFileCardService.InitializeFileCard">InitializeFileCard</see>
		/// </summary>
		/// <returns>Экземпляр созданной карточки файла</returns>
		public VersionedFileCard PrepareFileCard(string filePath)
		{

			// Applies the same access check as CreateCard, but the card is left uninitialized. The
			// caller must pass it to InitializeFileCard.
			if (IsExclusiveAccess(filePath))
			{
				throw new FileLoadException();
			}
			var versionedFileCard = (VersionedFileCard)Session.CardManager.CreateCard(VersionedFileCardTypeId);
			return versionedFileCard;
		}

		/// <summary>
		/// Проводит инициализацию карточки файла настройками по умолчанию.
		/// </summary>
		/// <param name="versionedFileCard">Карточка файла</param>
		/// <param name="filePath">Путь файла</param>
		public void InitializeFileCard(VersionedFileCard versionedFileCard, string filePath)
		{			
			var staff = StaffService.GetCurrentEmployee();
			var staffId = Context.GetObjectRef(staff).Id;
			// Taken before Initialize and truncated to whole seconds. An operation that starts in
			// the same second is still matched: with the call at x:05.7 and the cancelled
			// operation at x:05.2, currentDate becomes x:05.0, so StartDate >= currentDate holds.
			var currentDate = CurrentDateToSeconds();
			try
			{
				versionedFileCard.Initialize(filePath, staffId, false, false);
			}
			catch (Exception ex)
			{
				// Picks the last operation group owned by this card, then the last cancelled
				// operation in it that started at or after currentDate. The null-conditional chain
				// yields null if any step is missing.
				var operation = FilesManager.GetActiveFileOperations(Session)?.LastOrDefault(item => item.OwnedByCardId == versionedFileCard.Id)?.ActiveOperations?.LastOrDefault(item => item.State == FileOperationState.Canceled && item.StartDate >= currentDate);
				// When a matching cancellation exists, the half-created card is deleted, with any
				// error ignored, and the cancellation is reported. Otherwise the original
				// exception is wrapped together with the card id.
				if (operation != null)
				{
					try
					{
						Session.CardManager.DeleteCard(versionedFileCard.Id, true);
					}					
					catch { }
					throw new FileOperationCanceledException(versionedFileCard.Id, operation);
				}
				else
				{
					throw new FileOperationOtherException(versionedFileCard.Id, ex);
				}

			}
		}
		#endregion

		/// <summary>
		/// Only cards in the Existing state can be opened. The as cast returns null if the card
		/// manager's object is not a VersionedFileCard.
		/// </summary>
		public VersionedFileCard OpenCard(Guid cardId)
		{
			if (Session.CardManager.GetCardState(cardId) != ObjectState.Existing)
				throw Error.ArgumentOutOfRange("cardId", cardId);

			return Session.CardManager.GetCard(cardId) as VersionedFileCard;
		}

		/// <summary>
		/// Check specified version in file cache.
		/// </summary>
		/// <param name="versionId">Version's identifier.</param>
		public bool CheckVersionInCache(Guid versionId)
		{
			// True for any cached copy of the version, whether it is a download or a checked-out
			// copy.
			return fileCache.ContainsKey(versionId);
		}

		/// <summary>
		/// Check file changed or not.
		/// </summary>
		public bool CheckFileChanged(VersionedFileCard versionedFileCard)
		{
			VersionedFileCardFileCacheItem item = null;
			// Keyed by the card's current version id, so a copy cached for an older version is not
			// considered. The result is true only when a locked instance exists and reports itself
			// changed.
			fileCache.FileCashItemCollection.TryGetValue(versionedFileCard.CurrentVersion.VersionId, out item);

			return item != null && item.LockedInstance != null && item.LockedInstance.Changed;
		}

		public IEnumerable<string> GetUsedFiles()
		{
			return fileCache.UsedFiles;
		}

		/// <summary>
		/// Returns the path of the checked-out copy of the version, or null when the cache has no
		/// entry or no locked instance.
		/// </summary>
		public string FindLockedVersionFileName(Guid versionId)
		{
			if (fileCache.ContainsKey(versionId))
			{
				VersionedFileCardFileCacheItem item = fileCache.FileCashItemCollection[versionId];
				if (item.LockedInstance != null)
				{
					return item.LockedInstance.Path;
				}
			}
			return null;
		}

		/// <summary>
		/// A storage error with code 1347 means false. Any other storage error propagates.
		/// </summary>
		public bool HasVersion(VersionedFileCard versionedFileCard, Guid versionId)
		{
			try
			{
				return versionedFileCard.GetVersion(versionId) != null;
			}
			catch (StorageServerException e)
			{
				if (e.ErrorCode == 1347) //DvsErrors.AT_CANT_OPEN_VERSION
					return false;
				throw;
			}
		}

		/// <summary>
		/// Returns the version string. It returns an empty string when GetVersion gives null and
		/// the literal "Version not found" for storage error 1347. An empty version id is rejected
		/// as a null argument.
		/// </summary>
		public string GetVersionNumber(VersionedFileCard versionedFileCard, Guid versionId)
		{
			if (versionedFileCard == null)
				throw ServiceError.ArgumentNull("versionedFileCard");
			if (versionId == Guid.Empty)
				throw ServiceError.ArgumentNull("versionId");

			var ret = string.Empty;
			try
			{
				var fileVersion = versionedFileCard.GetVersion(versionId);
				if (fileVersion != null)
				{
					ret = fileVersion.VersionString;
				}
			}
			catch (StorageServerException e)
			{
				if (e.ErrorCode == 1347) //DvsErrors.AT_CANT_OPEN_VERSION
				{
					ret = "Version not found";
					return ret;
				}

				throw;
			}
			return ret;
		}

		/// <summary>
		/// Returns an empty list when the version is not cached or the entry has no instances.
		/// </summary>
		public IEnumerable<string> FindVersionFileNames(Guid versionId)
		{
			List<string> ret = new List<string>();
			if (fileCache.ContainsKey(versionId))
			{
				VersionedFileCardFileCacheItem item = fileCache.FileCashItemCollection[versionId];
				if (item.Instances != null)
				{
					foreach (VersionedFileCardFileInstance instance in item.Instances)
					{
						ret.Add(instance.Path);
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Builds a cache item for the card and path and lets the cache merge it as the card's
		/// current version.
		/// </summary>
		public void UpdateFileCache(VersionedFileCard versionedFileCard, string filePath)
		{
			VersionedFileCardFileCacheItem item = new VersionedFileCardFileCacheItem(versionedFileCard, filePath);
			fileCache.UpdateWithCurrentVersion(item);
		}

		public void PurgeCache(VersionedFileCard versionedFileCard)
		{
			fileCache.Purge(versionedFileCard.Id);
		}

		/// <summary>
		/// Drops all cached lock info, so every next status or owner query goes to the lock
		/// manager.
		/// </summary>
		public void PurgeLockCache()
		{
			lock (versionedFileCardInfoCache)
			{
				versionedFileCardInfoCache.Clear();
			}
		}

		#region File Operations
		/// <summary>
		/// The public CheckOut overloads all reach the private CheckOut with download set to true.
		/// For example, CheckOut(card) becomes permanently false, path null (a generated temp
		/// path), download true, and the current employee as user.
		/// </summary>
		public string CheckOut(VersionedFileCard versionedFileCard, bool permanently, string filePath)
		{
			return CheckOut(versionedFileCard, permanently, filePath, true);
		}

		public string CheckOut(VersionedFileCard versionedFileCard, bool permanently)
		{
			return CheckOut(versionedFileCard, permanently, null);
		}

		public string CheckOut(VersionedFileCard versionedFileCard)
		{
			return CheckOut(versionedFileCard, false);
		}

		/// <summary>
		/// Unlocked always allows check-out. With force, AutoVerLocked and Locked also allow it,
		/// and AutoLockedNextVer allows it only when the lock owner equals Context.UserAccount,
		/// ignoring case. Without force, any lock gives false. The answer comes from the cached
		/// lock info, while CheckOut itself tests the card's own LockStatus.
		/// </summary>
		public bool CanCheckOut(VersionedFileCard versionedFileCard, bool force)
		{
			LockStatus lockStatus = GetLockStatus(versionedFileCard);

			if (lockStatus == LockStatus.UnLocked)
			{
				return true;
			}

			if (force)
			{
				if (lockStatus == LockStatus.AutoVerLocked || lockStatus == LockStatus.Locked)
				{
					return true;
				}

				if (lockStatus == LockStatus.AutoLockedNextVer &&
				    string.Equals(Context.UserAccount, GetLockOwner(versionedFileCard),
				        StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}

			return false;
		}

		public bool CanCheckOut(VersionedFileCard versionedFileCard)
		{
			return CanCheckOut(versionedFileCard, false);
		}

		/// <summary>
		/// These overloads default to an empty comment, the card's CheckoutPath and the current
		/// employee as user.
		/// </summary>
		public void CheckIn(VersionedFileCard versionedFileCard, bool keepCheckout, int level)
		{
			CheckIn(versionedFileCard, keepCheckout, level, string.Empty, false);
		}

		public void CheckIn(VersionedFileCard versionedFileCard, bool keepCheckout, int level, string checkOutPath)
		{
			CheckIn(versionedFileCard, keepCheckout, level, string.Empty, false, checkOutPath);
		}

		public void CheckIn(VersionedFileCard versionedFileCard, bool keepCheckout, int level, string comment, bool commentToVersion)
		{
			CheckIn(versionedFileCard, keepCheckout, level, comment, commentToVersion, versionedFileCard.CheckoutPath);
		}

		public void CheckIn(VersionedFileCard versionedFileCard, bool keepCheckout, int level, string comment, bool commentToVersion, string checkOutPath)
		{
		    CheckIn(versionedFileCard, keepCheckout, level, comment, commentToVersion,
		        checkOutPath, Context.GetObjectRef(StaffService.GetCurrentEmployee()).Id);
		}

		public void CheckIn(VersionedFileCard versionedFileCard, bool keepCheckout, int level, string comment,
		    bool commentToVersion, string checkOutPath, Guid userId)
		{
			// Looks up the cached copy under the current version id, the same key CheckOut
			// registers under.
			VersionedFileCardFileCacheItem item = null;
			fileCache.FileCashItemCollection.TryGetValue(versionedFileCard.CurrentVersion.VersionId, out item);

			// Without a cached checked-out copy, the card itself must be checked out, by userId,
			// and the file at checkOutPath must exist. The copy is then registered as Locked with
			// ForceChanged set, so the Changed test below passes and the file is stored.
			if (item == null || item.LockedInstance == null)
			{
                //нет информации о том, что файл заблокирован на нашу копию файла, значит поищем по хранилищу

                if (!versionedFileCard.CheckedOut)
				{
					throw ServiceError.InvalidOperation(Resources.VersioningService_ErrorCheckInNotLocked);
				}

			    if (userId != versionedFileCard.CheckoutUser)
			    {
			        // The message names the checkout user's staff entry, or the unknown-user text
			        // when the card has an empty checkout user.
			        throw ServiceError.InvalidOperation(Resources.VersioningService_ErrorCheckInLocked,
			            versionedFileCard.CheckoutUser == Guid.Empty
			                ? Resources.VersioningService_UnknownUser
			                : StaffService.Get(versionedFileCard.CheckoutUser).ToString());
			    }

                if (!File.Exists(checkOutPath))
				{
					throw ServiceError.InvalidOperation(Resources.VersioningService_ErrorCheckInFileNotFound, checkOutPath);
				}

				item = fileCache.Add(versionedFileCard.Id, checkOutPath, versionedFileCard.CurrentVersion.VersionId, LockStatus.Locked, false);
				item.LockedInstance.ForceChanged = true;
			}

		    // Captured before the check-in and passed as the permanently flag when keepCheckout
		    // re-checks out, so a Locked check-out stays Locked.
		    var isLocked = item.LockedInstance.LockStatus == LockStatus.Locked;
			if (item.LockedInstance.Changed)
			{
				DirectoryInfo tempDirInfo = null;
				FileVersion newVersion = null;

				try
				{
					// If another handle keeps the file from being opened for shared read, the file
					// is copied into a fresh temp folder and the copy is checked in. The finally
					// block deletes that folder and ignores delete errors.
					if (IsExclusiveAccess(checkOutPath))
					{
						tempDirInfo = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
						var p = Path.Combine(tempDirInfo.FullName, Path.GetFileName(checkOutPath));
						File.Copy(checkOutPath, p);
						newVersion = versionedFileCard.CheckIn(p, level, false, false);
					}
					else
					{
						newVersion = versionedFileCard.CheckIn(checkOutPath, level, false, false);
					}

				}
				finally
				{
					try
					{
						if (tempDirInfo != null)
							tempDirInfo.Delete(true);
					}
					catch
					{
					}
				}

				// Renames the card after the checked-in file when NeedChangeVersionedFileCardName
				// reports a differing extension or name.
				if (NeedChangeVersionedFileCardName(versionedFileCard.Name, checkOutPath))
				{
					versionedFileCard.Name = new FileInfo(checkOutPath).Name;
				}

				//need to raise event
				OnCheckedInFile(new VersionedFileEventArgs(newVersion.Name,level,newVersion.VersionString));

				// A non-empty comment goes to the new version or to the card, depending on
				// commentToVersion, and is authored by userId.
				if (!string.IsNullOrEmpty(comment))
				{
					if (commentToVersion)
					{
						newVersion.Comments.AddNew(comment, userId);
					}
					else
					{
						versionedFileCard.Comments.AddNew(comment, userId);
					}
				}

				// Lets the cache record the changes for the card's new current version id.
				UpdateCache(versionedFileCard, item);

                // Keeping the check-out re-checks out to the same local path without downloading,
                // and with the same permanence. Otherwise the locked instance is detached from the
                // cache item.
                if (keepCheckout)
                {
                    versionedFileCard.CheckOut(item.LockedInstance.Path, userId, false, isLocked);
                }
                else
                {
                    item.SetLockedInstance(null);
                }
            }
			else
			{
				// With no changes no version is created. When the check-out is not kept, the lock
				// is released through UndoCheckout; when it is kept, nothing happens.
				if (!keepCheckout)
				{
					versionedFileCard.UndoCheckout();
					item.SetLockedInstance(null);
				}
			}

			// Drops cached lock info, because the check-in may have changed the lock.
			RemoveVersionedFileCardInfo(versionedFileCard.Id);
		}

		/// <summary>
		/// With a cached checked-out copy, the undo proceeds directly. Otherwise the card must be
		/// checked out and owned by the caller. An empty CheckoutUser counts as owned, a set one
		/// must match the current employee, and failing that an AutoLockedNextVer lock owned by
		/// Context.UserAccount also counts.
		/// </summary>
		public void UndoCheckOut(VersionedFileCard versionedFileCard)
		{
			VersionedFileCardFileCacheItem item = null;
			fileCache.FileCashItemCollection.TryGetValue(versionedFileCard.CurrentVersion.VersionId, out item);
			if (item == null || item.LockedInstance == null)
			{
				//нет информации о том, что файл заблокирован на нашу копию файла, значит поищем по хранилищу
				if (versionedFileCard.CheckedOut)
				{
					//удостоверимся, что файл заблокирован на текущего пользователя
					var isCheckoutByCurrentUser = true;
					if (versionedFileCard.CheckoutUser != Guid.Empty)
					{
						var staff = StaffService.GetCurrentEmployee();
						var staffId = Context.GetObjectRef(staff).Id;
						isCheckoutByCurrentUser = staffId == versionedFileCard.CheckoutUser;
					}
					if (!isCheckoutByCurrentUser && !string.IsNullOrEmpty(Context.UserAccount))
					{
						isCheckoutByCurrentUser = (GetLockStatus(versionedFileCard) == LockStatus.AutoLockedNextVer) && string.Equals(Context.UserAccount, GetLockOwner(versionedFileCard), StringComparison.OrdinalIgnoreCase);	
					}
					if (!isCheckoutByCurrentUser)
					{
						// The error names the checkout user's display name when known, otherwise
						// the account's employee display name, or the raw account name.
						string user = Resources.VersioningService_UnknownUser;
						if (versionedFileCard.CheckoutUser != Guid.Empty)
						{
							var staff = StaffService.Get(versionedFileCard.CheckoutUser);
							if (staff != null)
								user = staff.DisplayName;
						}
						else if (!string.IsNullOrEmpty(Context.UserAccount))
						{
							var staff = StaffService.FindEmpoyeeByAccountName(Context.UserAccount);
							user = staff != null ? staff.DisplayName : Context.UserAccount;						
						}
						throw ServiceError.InvalidOperation(Resources.VersioningService_ErrorUndoCheckOutLocked, user);
					}
				}
				else
				{
					throw ServiceError.InvalidOperation(Resources.VersioningService_ErrorUndoCheckOutGeneral);
				}
			}

			// item can be null here when ownership was decided from the card, which is why it is
			// checked.
			versionedFileCard.UndoCheckout();
			if (item != null) {
				item.SetLockedInstance(null);
			}
			RemoveVersionedFileCardInfo(versionedFileCard.Id);
		}

		/// <summary>
		/// True only for AutoVerLocked or Locked, read from the cached lock info. Who holds the
		/// lock is not checked.
		/// </summary>
		public bool CanCheckIn(VersionedFileCard versionedFileCard)
		{
			LockStatus lockStatus = GetLockStatus(versionedFileCard);
			return lockStatus == LockStatus.AutoVerLocked || lockStatus == LockStatus.Locked;
		}

		public string Download(VersionedFileCard versionedFileCard, Guid versionId, string filePath)
		{
			if (versionedFileCard == null)
				throw Error.ArgumentNull("versionedFileCard");

			// An explicit path over the limit is rejected here, so the clipping below can only
			// apply to a generated temp path.
			if (!string.IsNullOrWhiteSpace(filePath) && filePath.Length > MAX_PATH_LENGTH)
			{
				throw ServiceError.PathTooLong(Resources.VersioningService_ErrorOverflowFileLength);
			}

			FileVersion version = versionedFileCard.GetVersion(versionId);
			if (version == null)
			{
				throw ServiceError.InvalidOperation(Resources.VersioningService_ErrorDownloadVersionNotFound);
			}

			bool isTempFile = false;
			if (string.IsNullOrEmpty(filePath))
			{
				// No path given: the version goes into a new unique temp folder under its own
				// name, and the cache entry is marked as temp.
				filePath = GetTempPath(version.Name);
				isTempFile = true;
			}

			if (filePath.Length > MAX_PATH_LENGTH)
			{
				filePath = GetShortFilePath(filePath);
			}

			if (filePath.Length > MAX_PATH_LENGTH)
			{
				throw ServiceError.PathTooLong(Resources.VersioningService_ErrorOverflowFileLength);
			}

			// Truncated to whole seconds for the same cancellation lookup as in
			// InitializeFileCard. A failure without a matching cancelled operation is rethrown
			// unchanged.
			var currentDate = CurrentDateToSeconds();
			try
			{
				version.Download(filePath);
			}
			catch
			{
				var operation = FilesManager.GetActiveFileOperations(Session)?.LastOrDefault(opItem => opItem.OwnedByCardId == versionedFileCard.Id)?.ActiveOperations?.LastOrDefault(opItem => opItem.State == FileOperationState.Canceled && opItem.StartDate >= currentDate );
				if (operation != null)
				{
					throw new FileOperationCanceledException(versionedFileCard.Id, operation);
				}
				throw;
			}
			
			// Registered as UnLocked, with the flag recording whether this method generated the
			// path.
			fileCache.Add(versionedFileCard.Id, filePath, versionId, LockStatus.UnLocked, isTempFile);

			return filePath;
		}

		public string Download(VersionedFileCard versionedFileCard, Guid versionId)
		{
			return Download(versionedFileCard, versionId, string.Empty);
		}

		public string Download(VersionedFileCard versionedFileCard)
		{
			return Download(versionedFileCard, versionedFileCard.CurrentVersion.VersionId);
		}

		/// <summary>
		/// Uses the level of the current version.
		/// </summary>
		public void Upload(VersionedFileCard versionedFileCard, string filePath, Guid userId)
		{
			Upload(versionedFileCard, filePath, userId, versionedFileCard.CurrentVersion.Level);
		}

		/// <summary>
		/// Uploads by checking out without download to filePath, marking the copy changed, and
		/// checking in with the lock released. filePath must exist. Because CheckOut requires an
		/// unlocked card that is not checked out, uploading to a locked card fails.
		/// </summary>
		public void Upload(VersionedFileCard versionedFileCard, string filePath, Guid userId, int level)
		{
			if (!File.Exists(filePath))
			{
				throw ServiceError.InvalidOperation(Resources.VersioningService_FileNotExists, filePath);
			}

			// download is false, and ForceChanged below makes CheckIn store filePath's content as
			// a new version.
			CheckOut(versionedFileCard, false, filePath, false, userId);
			VersionedFileCardFileCacheItem item = null;
			fileCache.FileCashItemCollection.TryGetValue(versionedFileCard.CurrentVersion.VersionId, out item);
			if (item != null && item.LockedInstance != null)
			{
				item.LockedInstance.ForceChanged = true;
			}
			CheckIn(versionedFileCard, false, level, string.Empty, false, filePath, userId);
		}

		/// <summary>
		/// Отмечает в кеше файлов, что файл имеет изменения
		/// </summary>
		/// <param name="versionedFileCard"></param>
		public void MakeLockedInstanceForceChanged(VersionedFileCard versionedFileCard)
		{
			// Does nothing for a null card, a card that is not checked out, or a card with no
			// cached checked-out copy.
			if (versionedFileCard == null || !versionedFileCard.CheckedOut)
				return;
			VersionedFileCardFileCacheItem item = null;
			fileCache.FileCashItemCollection.TryGetValue(versionedFileCard.CurrentVersion.VersionId, out item);
			if (item != null && item.LockedInstance != null)
			{
				item.LockedInstance.ForceChanged = true;
			}
		}
	    #endregion

		#region File Status
		/// <summary>
		/// The first call per card queries the lock manager; later calls use the cached value until
		/// it is removed.
		/// </summary>
		public LockStatus GetLockStatus(VersionedFileCard versionedFileCard)
		{
			if (versionedFileCard == null)
				throw new ArgumentNullException("versionedFileCard");

			return GetFileInfo(versionedFileCard).LockStatus;
		}

        public LockStatus GetLockStatus(Guid id)
        {
            if (id == Guid.Empty)
                throw new ArgumentNullException("id");

            return GetFileInfo(id).LockStatus;
        }

		/// <summary>
		/// Normalizes the cached owner: it is cleared when unlocked, and filled from the card's
		/// LockOwner when locked but empty. The cached object itself is changed, so a later
		/// GetLockOwner by id returns the same value.
		/// </summary>
		public string GetLockOwner(VersionedFileCard versionedFileCard)
		{
			if (versionedFileCard == null)
				throw new ArgumentNullException("versionedFileCard");           

			var versionedFieCardInfo = GetFileInfo(versionedFileCard);
		    if (versionedFieCardInfo.LockStatus == LockStatus.UnLocked)
		    {
		        versionedFieCardInfo.LockOwner = string.Empty;
		    }
		    else if (string.IsNullOrEmpty(versionedFieCardInfo.LockOwner))
		    {
		        versionedFieCardInfo.LockOwner = versionedFileCard.LockOwner;
		    }

		    return versionedFieCardInfo.LockOwner;
		}

        /// <summary>
        /// Returns the cached or lock-manager owner without the normalization done by the card
        /// overload.
        /// </summary>
        public string GetLockOwner(Guid id)
        {
            if (id == Guid.Empty)
                throw new ArgumentNullException("id");

            return GetFileInfo(id).LockOwner;
        }
		#endregion

		#region Additional File Operations
		/// <summary>
		/// The new name must be non-empty, contain no invalid file name characters and keep the
		/// extension, ignoring case. The card and its current version are renamed only when the
		/// names differ ordinally, so "Report.docx" to "report.DOCX" passes the extension check and
		/// renames.
		/// </summary>
		public void RenameFile(VersionedFileCard versionedFileCard, string newFileName)
		{
			if (versionedFileCard == null)
				throw Error.ArgumentNull("versionedFileCard");

			var name = versionedFileCard.Name;
			if (string.IsNullOrEmpty(newFileName))
				throw Error.ArgumentNull("newFileName");
			if (string.IsNullOrWhiteSpace(newFileName) || newFileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
				throw ServiceError.FileNameContainsInvalidCharacters(newFileName);
			if (String.Compare(Path.GetExtension(name), Path.GetExtension(newFileName), StringComparison.OrdinalIgnoreCase) != 0)
				throw ServiceError.FileNameExtensionCanNotBeChanged();

			if (String.Compare(name, newFileName, StringComparison.Ordinal) != 0)
			{
				versionedFileCard.Name = newFileName;
				if (versionedFileCard.CurrentVersion != null)
				{
					versionedFileCard.CurrentVersion.Name = newFileName;
				}
				//dve-9196 изменения карточки отображается в коллекции версий и не надо изменять информацию в каждой версии файла
			}
		}

		public void SetCacheNeedDeleted(Guid versionedFileCardId, string filePath, bool needDeleted)
		{
			fileCache.SetNeedDeleted(versionedFileCardId, filePath, needDeleted);
		}

		/// <summary>
		/// Replaces any cached entry with the given status and owner, so later queries skip the
		/// lock manager for this card.
		/// </summary>
		public void SetCacheFileStatus(Guid versionedFileCardId, LockStatus lockStatus, string lockOwner)
		{
		    lock (versionedFileCardInfoCache)
		    {
		        if (versionedFileCardInfoCache.ContainsKey(versionedFileCardId))
		            versionedFileCardInfoCache.Remove(versionedFileCardId);

		        var versionedFileCardInfo = new VersionedFileCardInfo {LockStatus = lockStatus, LockOwner = lockOwner};
		        versionedFileCardInfoCache.Add(versionedFileCardId, versionedFileCardInfo);
		    }
		}
		#endregion

		#region Private

		/// <summary>
		/// Does file fail the exclusive access test?
		/// </summary>
		/// <param name="filePath">File path on which to perform the test.</param>
		/// <returns>Sign of failed exclusive access.</returns>
		internal static bool IsExclusiveAccess(string filePath)
		{
			// FileShare.Read makes the open fail while any other handle has the file open for
			// writing. Any exception, including one from a null or malformed path, yields true.
			try
			{
				using (File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					return false;
				}
			}
			catch
			{
				//the file is unavailable because it is:
				//still being written to
				//or being processed by another thread
				//or does not exist (has already been processed)
				return true;
			}
		}

		/// <summary>
		/// A different extension, compared ignoring case, means rename. A clipped local name never
		/// triggers a rename.
		/// </summary>
		private bool NeedChangeVersionedFileCardName(string versionedFileCardName, string checkOutPath)
		{
			if (!string.IsNullOrEmpty(versionedFileCardName) && !string.IsNullOrEmpty(checkOutPath))
			{
				if (
                !Path.GetExtension(versionedFileCardName).Equals(Path.GetExtension(checkOutPath), StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}

				if (Path.GetFileNameWithoutExtension(checkOutPath).EndsWith(FileClippedFlag))
				{
					return false;
				}

				int index = versionedFileCardName.LastIndexOf('.');
				// Cuts the card name at its last dot, which is Substring(0, index):
				// "report.v2.docx" gives "report.v2". A name without a dot is used whole.
				string name = index == -1 ? versionedFileCardName : versionedFileCardName.Substring(0, versionedFileCardName.Length - (versionedFileCardName.Length - index));

				if (!(new FileInfo(checkOutPath)).Name.Equals(name, StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Does nothing when no entry exists for the id.
		/// </summary>
		private void RemoveVersionedFileCardInfo(Guid id)
		{
			lock (versionedFileCardInfoCache)
			{
				if (versionedFileCardInfoCache.ContainsKey(id))
				{
					versionedFileCardInfoCache.Remove(id);
				}
			}
		}

		private string CheckOut(VersionedFileCard versionedFileCard, bool permanently, string filePath, bool download)
		{
            return CheckOut(versionedFileCard, permanently, filePath, download,
                Context.GetObjectRef(StaffService.GetCurrentEmployee()).Id);
		}

		/// <summary>
		/// Order: the supplied path's length is checked, the card must be unlocked and not checked
		/// out, the cache status is chosen (Locked if permanent, else AutoVerLocked), and the path
		/// is generated or clipped. Then the storage check-out runs, cancellations are mapped, the
		/// copy is cached and the lock info is dropped.
		/// </summary>
		private string CheckOut(VersionedFileCard versionedFileCard, bool permanently, string filePath, bool download,
		    Guid userId)
		{
			if (!string.IsNullOrWhiteSpace(filePath) && filePath.Length > MAX_PATH_LENGTH)
			{
				throw ServiceError.PathTooLong(Resources.VersioningService_ErrorOverflowFileLength);
			}

			if (versionedFileCard.LockStatus != LockStatus.UnLocked)
			{
				throw ServiceError.InvalidOperation(Resources.VersioningService_ErrorCheckOutLocked);
			}

			if (versionedFileCard.CheckedOut)
			{
				throw ServiceError.InvalidOperation(Resources.VersioningService_ErrorCheckOutCheckedOut);
			}

			LockStatus lockStatus = permanently ? LockStatus.Locked : LockStatus.AutoVerLocked;
			bool isTempFile = false;
			if (string.IsNullOrEmpty(filePath))
			{
				filePath = GetTempPath(versionedFileCard.Name);
				isTempFile = true;
			}

			if (filePath.Length > MAX_PATH_LENGTH)
			{
				filePath = GetShortFilePath(filePath);
			}

			if (filePath.Length > MAX_PATH_LENGTH)
			{
				// The same overflow condition raises PathTooLong in Download but
				// ArgumentOutOfRange here.
				throw ServiceError.ArgumentOutOfRange(Resources.VersioningService_ErrorOverflowFileLength);
			}

			DateTime currentDate = CurrentDateToSeconds();
			try
			{
                versionedFileCard.CheckOut(filePath, userId, download, permanently);
			}
			catch
			{
				var operation = FilesManager.GetActiveFileOperations(Session)?.ToList()
					?.LastOrDefault(opItem => opItem.OwnedByCardId == versionedFileCard.Id)?.ActiveOperations
					?.LastOrDefault(opItem => opItem.State == FileOperationState.Canceled && opItem.StartDate >= currentDate);
				if (operation != null)
				{
					throw new FileOperationCanceledException(versionedFileCard.Id, operation);
				}
				throw;
			}
			
			// Registered under the current version id, the key that CheckIn, UndoCheckOut and
			// CheckFileChanged look up.
			fileCache.Add(versionedFileCard.Id, filePath, versionedFileCard.CurrentVersion.VersionId, lockStatus, isTempFile);
			RemoveVersionedFileCardInfo(versionedFileCard.Id);
			return filePath;
		}

		private void UpdateCache(VersionedFileCard versionedFileCard, VersionedFileCardFileCacheItem item)
		{
			fileCache.UpdateFileChanges(item, versionedFileCard.CurrentVersion.VersionId);
		}

		private VersionedFileCardInfo GetFileInfo(VersionedFileCard versionedFileCard)
		{
			if (versionedFileCard == null)
				throw new ArgumentNullException("versionedFileCard");

			return GetFileInfo(versionedFileCard.Id);
		}

		/// <summary>
		/// The lock is held across the lock manager call, so concurrent callers wait. The returned
		/// object is the cached instance, so changes made to it persist.
		/// </summary>
		private VersionedFileCardInfo GetFileInfo(Guid versionedFileCardId)
		{
			if (versionedFileCardId == Guid.Empty)
				throw new ArgumentNullException("versionedFileCardId");
  
			VersionedFileCardInfo versionedFileCardInfo = null;

			lock (versionedFileCardInfoCache)
			{
				if (!versionedFileCardInfoCache.TryGetValue(versionedFileCardId, out versionedFileCardInfo))
				{
                    var lockableObject = Session.LockManager.GetLockableObject(versionedFileCardId);
					versionedFileCardInfo = new VersionedFileCardInfo
					{
						LockStatus = lockableObject.LockStatus,
						LockOwner = lockableObject.LockOwner
					};

					if (!versionedFileCardInfoCache.ContainsKey(versionedFileCardId))
					{
						versionedFileCardInfoCache.Add(versionedFileCardId, versionedFileCardInfo);
					}
				}
			}

			return versionedFileCardInfo;
		}

		/// <summary>
		/// Each call creates a new unique folder under the system temp path and keeps the original
		/// file name inside it.
		/// </summary>
		private static string GetTempPath(string fileName)
		{
			Guid tempFileGUID = Guid.NewGuid();
			string path = Path.Combine(Path.GetTempPath(), tempFileGUID.ToString());
			Directory.CreateDirectory(path);
			return Path.Combine(path, fileName);
		}

		/// <summary>
		/// Splits at the last backslash and shortens the name so the combined path is exactly
		/// MAX_PATH_LENGTH. With a 200-character folder and ".docx", 256-200-1-1-5 = 49 characters
		/// are kept, plus "^" and ".docx", for a 55-character name; 200 + separator + 55 = 256.
		/// </summary>
		private string GetShortFilePath(string filePath)
		{            
			string dirPath = filePath.Substring(0, filePath.LastIndexOf('\\'));
			string nameWithExt = filePath.Substring(filePath.LastIndexOf('\\') + 1);
			string extension = Path.GetExtension(nameWithExt);
			string name = nameWithExt.Substring(0, (MAX_PATH_LENGTH - dirPath.Length) - 1 - FileClippedFlag.Length - extension.Length) + FileClippedFlag + extension;
			
			return Path.Combine(dirPath, name);
		}

		/// <summary>
		/// Sets the name on each version and, recursively, on its child versions.
		/// </summary>
		private static void RenameFileVersions(FileVersionCollection versions, string newFileName)
		{
			foreach (FileVersion version in versions)
			{
				version.Name = newFileName;
				RenameFileVersions(version.Versions, newFileName);
			}
		}

		/// <summary>
		/// Cached lock status and owner for one card, kept in versionedFileCardInfoCache.
		/// </summary>
		class VersionedFileCardInfo
		{
			public LockStatus LockStatus { get; set; }
			public string LockOwner { get; set; }
		}

		private DateTime CurrentDateToSeconds()
		{
			var date = DateTime.Now;
			// Removes the fraction of a second: a time at 12.7 seconds becomes 12.0, by
			// subtracting Ticks modulo TicksPerSecond.
			return date.AddTicks(-1L * (date.Ticks % TimeSpan.TicksPerSecond));
		}

		#endregion
	}
}
