using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.SystemCards;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	/// <summary>
	/// Содержит информацию о закэшированном файле карточки типа файл с версиями
	/// </summary>
	internal sealed class VersionedFileCardFileCacheItem
	{
		#region Private fields

		private Guid versionedFileCardId;
		private Guid fileVersionID;
		private readonly List<VersionedFileCardFileInstance> instances;
		/// <summary>
		/// Holds instances dropped when the version changes, so Purge still disposes them and
		/// deletes their files.
		/// </summary>
		private readonly List<VersionedFileCardFileInstance> deletedInstances;
		private VersionedFileCardFileInstance lockedInstance;
		#endregion
		#region Constructors

		/// <summary>
		/// Инициализирует новый экземпляр класса 
		/// <see cref="VersionedFileCardFileCacheItem" />
		/// </summary>
		/// <param name="versionedFileCardId">Id карточки типа файл с версиями</param>
		/// <param name="fileVersID">ormVersion ID файла.</param>
		public VersionedFileCardFileCacheItem(Guid versionedFileCardId, Guid fileVersID)
		{
			this.versionedFileCardId = versionedFileCardId;
			this.fileVersionID = fileVersID;
			this.instances = new List<VersionedFileCardFileInstance>();
			this.deletedInstances = new List<VersionedFileCardFileInstance>();
			this.lockedInstance = null;
		}

		/// <summary>
		/// Инициализирует новый экземпляр класса 
		/// <see cref="VersionedFileCardFileCacheItem" />
		/// </summary>
		/// <param name="versionedFileCard">Карточка типа файл версиями</param>
		/// <param name="filePath">Путь к файлу</param>
		public VersionedFileCardFileCacheItem(VersionedFileCard versionedFileCard, String filePath)
		{
			// CurrentVersion must be set. The single instance is marked CheckedOutByMe, is not
			// deleted on dispose, and takes its modification time from CheckoutDate rather than
			// from the file.
			this.versionedFileCardId = versionedFileCard.Id;
			this.fileVersionID = versionedFileCard.CurrentVersion.VersionId;
			this.instances = new List<VersionedFileCardFileInstance>();
			this.deletedInstances = new List<VersionedFileCardFileInstance>();
			VersionedFileCardFileInstance curCardFileInstance = new VersionedFileCardFileInstance(filePath, LockStatus.CheckedOutByMe, false, versionedFileCard.CheckoutDate);
			this.instances.Add(curCardFileInstance);
			this.lockedInstance = curCardFileInstance;
		}
		#endregion
		#region Properties

		/// <summary>
		/// Получает ID карточки типа файл с версиями
		/// </summary>
		public Guid VersionedFileCardId { get { return this.versionedFileCardId; } }

		/// <summary>
		/// Получает VersionID загруженного файла.
		/// </summary>
		public Guid FileVersionID { get { return this.fileVersionID; } }

		/// <summary>
		/// Получает список с информацией о том, какие файлы относятся к текущей версии
		/// </summary>
		public List<VersionedFileCardFileInstance> Instances { get { return this.instances; } }

		/// <summary>
		/// Получает файл с блокировкой
		/// </summary>
		public VersionedFileCardFileInstance LockedInstance { get { return this.lockedInstance; } }

		/// <summary>
		/// Файлы, использующиеся данной карточкой
		/// </summary>
		public List<String> UsedFiles
		{
			get
			{
				var result = new List<String>();
				foreach (var instance in this.instances)
				{
					// Only paths that are both marked for deletion and open elsewhere are listed.
					// InUse probes each file by opening it for writing.
					if (instance.InUse && instance.NeedDeleted)
					{
						result.Add(instance.Path);
					}
				}
				return result;
			}
		}
		#endregion
		#region Methods

		/// <summary>
		/// Удаляет список кэшированных файлов
		/// </summary>
		public void Purge()
		{
			// Disposing deletes only files marked for deletion and leaves the others on disk.
			foreach (var instance in this.instances)
			{
				instance.Dispose();
			}
			this.instances.Clear();
			foreach (var instance in this.deletedInstances)
			{
				instance.Dispose();
			}
			this.deletedInstances.Clear();
		}

		/// <summary>
		/// Обновляет информацию о версии файла
		/// </summary>
		/// <param name="fileVersID">Новая версия</param>
		public void UpdateFileChanges(Guid fileVersID)
		{
			// lockedInstance must be set before this call, or it throws after the version id has
			// already changed.
			fileVersionID = fileVersID;
			lockedInstance.UpdateFileChanges();
			// The path is matched ignoring case here, unlike GetFileInstance, which is
			// case-sensitive.
			var fileInstance = this.instances.FirstOrDefault(item => item.Path.Equals(lockedInstance.Path, StringComparison.OrdinalIgnoreCase));
			if (fileInstance != null)
			{
				// All other instances move to deletedInstances and only the locked file remains,
				// with its time refreshed. If no path matches, the list is left unchanged.
				deletedInstances.AddRange(this.instances.Where(item => !item.Equals(fileInstance)));
				this.instances.Clear();
				fileInstance.UpdateFileChanges();
				this.instances.Add(fileInstance);
			}
		}

		/// <summary>
		/// Обновляет информацию о заданном файле
		/// </summary>
		/// <param name="filePath">Путь к файлу</param>
		public void UpdateFileChanges(String filePath)
		{
			if (GetFileInstance(filePath) != null)
			{
				GetFileInstance(filePath).UpdateFileChanges();
			}
		}

		/// <summary>
		/// Добавляет информацию о файле
		/// </summary>
		/// <param name="filePath">Путь к файлу</param>
		/// <param name="lockStatus">Статус блокировки файла</param>
		/// <param name="needDeleted">Надо ли удалять файл</param>
		/// <returns>Запись с информацией о файле</returns>
		public VersionedFileCardFileInstance Add(string filePath, LockStatus lockStatus, bool needDeleted)
		{
			VersionedFileCardFileInstance tempVersionedFileCardFileInstance = new VersionedFileCardFileInstance(filePath, lockStatus, needDeleted);
			this.instances.Add(tempVersionedFileCardFileInstance);
			// A later add that is not Normal replaces the locked instance, and a Normal add leaves
			// it.
			if (lockStatus != LockStatus.Normal)
			{
				this.lockedInstance = tempVersionedFileCardFileInstance;
			}
			return tempVersionedFileCardFileInstance;
		}

		/// <summary>
		/// Устанавливает файл с признаком блокировки 
		/// </summary>
		/// <param name="fileInstance">Описание местоположения и объект управления временем жизни файла</param>
		public void SetLockedInstance(VersionedFileCardFileInstance fileInstance)
		{
			this.lockedInstance = fileInstance;
		}

		/// <summary>
		/// Получает объект управления временем жизни файла
		/// </summary>
		/// <param name="filePath">Путь к файлу</param>
		/// <returns>Информация о файле</returns>
		public VersionedFileCardFileInstance GetFileInstance(String filePath)
		{
			VersionedFileCardFileInstance instance = null;
			// The loop does not stop at a match, so when paths repeat the last matching instance
			// is returned.
			foreach (VersionedFileCardFileInstance tempVersionedFileCardFileInstance in this.instances)
			{
				if (String.Compare(tempVersionedFileCardFileInstance.Path, filePath) == 0)
				{
					instance = tempVersionedFileCardFileInstance;
				}
			}
			return instance;
		}
		#endregion
	}
}
