using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.SystemCards;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	/// <summary>
	/// Содержит информацию о кэшированных файлах карточки типа файл с версиями
	/// </summary>
	internal sealed class VersionedFileCardFileCache
	{
		#region Private fields
		/// <summary>
		/// Entries are keyed by file version id, so one card may own several entries.
		/// </summary>
		private Dictionary<Guid, VersionedFileCardFileCacheItem> fileCashItemCollection;
		#endregion
		#region Constructor

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="VersionedFileCardFileCache" />
		/// </summary>
		public VersionedFileCardFileCache()
		{
			this.fileCashItemCollection = new Dictionary<Guid, VersionedFileCardFileCacheItem>();
		}
		#endregion
		#region Properties

		/// <summary>
		/// Получает коллекцию кэшированных файлов карты
		/// </summary>
		public Dictionary<Guid, VersionedFileCardFileCacheItem> FileCashItemCollection { get { return this.fileCashItemCollection; } }

		/// <summary>
		/// Получает информацию о списке файлов, используемых карточкой
		/// </summary>
		public List<string> UsedFiles
		{
			get
			{
				// Each call builds a new list, and a path repeats if it appears in several
				// entries.
				var usedFiles = new List<String>();
				foreach (var fileCashItem in this.fileCashItemCollection.Values)
				{
					usedFiles.AddRange(fileCashItem.UsedFiles);
				}
				return usedFiles;
			}
		}

		#endregion
		#region Methods

		#region Public methods

		/// <summary>
		/// Удаляет данные о кэшированных файлов
		/// </summary>
		public void Purge()
		{
			foreach (var fileCashItem in this.fileCashItemCollection)
			{
				// Each entry disposes its instances, deleting the files marked for deletion,
				// before the entries are dropped.
				fileCashItem.Value.Purge();
			}
			this.fileCashItemCollection.Clear();
		}

		/// <summary>
		/// Удаляет данные о кэшированных файлах
		/// </summary>
		/// <param name="versionedFileCardId">Id карточки типа файл с версиями</param>
		public void Purge(Guid versionedFileCardId)
		{
			// Keys are collected first and removed after the loop, because removing from a
			// dictionary while enumerating it throws InvalidOperationException.
			var toRemoveList = new List<Guid>();
			foreach (var fileCashItem in this.fileCashItemCollection)
			{
				if (fileCashItem.Value.VersionedFileCardId.Equals(versionedFileCardId))
				{
					toRemoveList.Add(fileCashItem.Key);
					fileCashItem.Value.Purge();
				}
			}
			foreach (var toRemove in toRemoveList)
			{
				this.fileCashItemCollection.Remove(toRemove);
			}
		}

		/// <summary>
		/// Добавляет информацию о файле в кеш
		/// </summary>
		/// <param name="versionedFileCardId">Id карточки типа файл с версиями</param>
		/// <param name="filePath">Путь к файлу</param>
		/// <param name="fileVersion">Id версии файла</param>
		/// <param name="lockStatus">Есть ли блокировка на файл</param>
		/// <param name="needDeleted">Флаг необходимо ли удалять файл</param>
		/// <returns></returns>
		public VersionedFileCardFileCacheItem Add(Guid versionedFileCardId, String filePath, Guid fileVersion, LockStatus lockStatus, bool needDeleted)
		{
			VersionedFileCardFileCacheItem fileCashItem = null;
			VersionedFileCardFileInstance fileInstance = null;
			// An existing entry for the version is reused as is, and versionedFileCardId is then
			// not applied to it.
			this.fileCashItemCollection.TryGetValue(fileVersion, out fileCashItem);
			if (fileCashItem == null)
			{
				fileCashItem = new VersionedFileCardFileCacheItem(versionedFileCardId, fileVersion);
				this.fileCashItemCollection.Add(fileVersion, fileCashItem);
			}
			else
			{
				// The path is matched case-sensitively, so a path differing only in case adds a
				// new instance.
				fileInstance = fileCashItem.GetFileInstance(filePath);
			}
			if (fileInstance == null)
			{
				// A new instance with a status other than Normal also becomes the entry's locked
				// instance.
				fileCashItem.Add(filePath, lockStatus, needDeleted);
			}
			else
			{
				// For a known path, needDeleted is not applied. Re-reading the file time resets
				// Changed to false.
				fileInstance.UpdateFileChanges();
				// A lock already on the instance wins over the passed status, which is applied
				// only when the instance is Normal. If both are Normal, the locked instance is
				// left as it was.
				if (fileInstance.LockStatus != LockStatus.Normal)
				{
					fileCashItem.SetLockedInstance(fileInstance);
				}
                // Проверяем наличие блокировок в файловом кэше в случае отсутствия в метаданных карточки
                else if(lockStatus != LockStatus.Normal)
                {
                    fileInstance.LockStatus = lockStatus;
                    fileCashItem.SetLockedInstance(fileInstance);
                }
			}
			return fileCashItem;
		}

		/// <summary>
		/// Устанавливает признак необходимости удаления файла
		/// </summary>
		/// <param name="versionedFileCardId">Id карточки типа файл с версиями</param>
		/// <param name="filePath">Путь к файлу</param>
		/// <param name="needDeleted">Флаг необходимо ли удалять файл</param>
		public void SetNeedDeleted(Guid versionedFileCardId, String filePath, bool needDeleted)
		{
			List<VersionedFileCardFileCacheItem> fileVersionChacheList = null;
			VersionedFileCardFileInstance fileInst = null;
			// This covers every cached version of the card, not just one.
			fileVersionChacheList = this.fileCashItemCollection.ToList().Where(s => s.Value.VersionedFileCardId.Equals(versionedFileCardId)).Select(s => s.Value).ToList();
			if (fileVersionChacheList.Count > 0)
			{
				foreach (var fileVersionCache in fileVersionChacheList)
				{
					fileInst = fileVersionCache.GetFileInstance(filePath);
					if (fileInst != null)
					{
						fileInst.SetNeedDeleted(needDeleted);
					}
				}
			}
		}

		/// <summary>
		/// Получает файл с заданной версией
		/// </summary>
		/// <param name="versionedFileCardId">Id карточки типа файл с версиями</param>
		/// <param name="fileVersion">VersionID требуемого файла.</param>
		/// <returns>Путь к загруженному на диск файлу.</returns>
		public string GetDownloadPath(Guid versionedFileCardId, Guid fileVersion)
		{
			VersionedFileCardFileCacheItem cachFileItem = null;
			if (this.fileCashItemCollection.TryGetValue(fileVersion, out cachFileItem))
			{
				// Only instances marked for deletion count. The path of the most recently modified
				// one is returned, or null if the version is not cached or none is marked.
				var fileDeletedInstanceList = cachFileItem.Instances.Where(fileInstance => fileInstance.NeedDeleted).ToList();
				if (fileDeletedInstanceList.Count > 0)
				{
					return fileDeletedInstanceList.OrderBy(fileInstance => fileInstance.LastModifiedDate).Last().Path;
				}
			}
			return null;
		}

		/// <summary>
		/// Обновляет информацию о объекте в кэше
		/// </summary>
		/// <param name="item">объект с информацией о версии файла</param>
		/// <param name="newVersionId">Ссылка на информацию о новой версии</param>
		public void UpdateFileChanges(VersionedFileCardFileCacheItem item, Guid newVersionId)
		{
			// The order matters: remove under the old id, let the item take the new id, then add
			// under it. Add throws ArgumentException if the new id is already cached.
			this.fileCashItemCollection.Remove(item.FileVersionID);
			item.UpdateFileChanges(newVersionId);
			this.fileCashItemCollection.Add(item.FileVersionID, item);
		}

		#endregion
		#region Internal methods
		internal bool ContainsKey(Guid key)
		{
			return this.fileCashItemCollection.ContainsKey(key);
		}

		/// <summary>
		/// An unknown version is added whole. For a known one only the locked instance reference is
		/// copied into the cached entry, and the item's other instances are not merged.
		/// </summary>
		internal void UpdateWithCurrentVersion(VersionedFileCardFileCacheItem item)
		{
			if (!fileCashItemCollection.ContainsKey(item.FileVersionID))
			{
				this.fileCashItemCollection.Add(item.FileVersionID, item);
			}
			else
			{
				this.fileCashItemCollection[item.FileVersionID].SetLockedInstance(item.LockedInstance);
			}
		}
		#endregion
		#endregion


	}
}
