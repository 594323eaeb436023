using System;
using System.Diagnostics;
using System.IO;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	/// <summary>
	/// Содержит информацию о копии файла версии файла карточки типа файл с версиями.
	/// </summary>
	/// <remarks>
	/// Больше не может служить обвёрткой для FileVersionInfo, и по возможности в рамках инстанции карточки
	/// необходимо использовать один экземпляр этого класса для одного файла.
	/// </remarks>
	internal sealed class VersionedFileCardFileInstance : IDisposable
	{
		#region Private fields

		private String filePath;
		private String folderName;
		private DateTime lastModifiedDate;
		private LockStatus lockStatus;
		private bool needDeleted;
		private bool? forceChanged;

		#endregion

		#region public constructors

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="VersionedFileCardFileInstance" />.
		/// </summary>
		/// <param name="path">Путь к файлу.</param>
		/// <param name="lockStatus">Статус блокировки файла.</param>
		/// <param name="needDeleted">Флаг необходимо ли удалять файл.</param>
		public VersionedFileCardFileInstance(String path, LockStatus lockStatus, bool needDeleted)
		{
			// For a missing file FileInfo does not throw. It returns a fixed placeholder time,
			// which Changed then compares against.
			FileInfo tempFileInfo = new FileInfo(path);
			this.lastModifiedDate = tempFileInfo.LastWriteTime;
			this.filePath = path;
			// The path must have a parent folder, because Dispose deletes that folder after the
			// file.
			this.folderName = new DirectoryInfo(path).Parent.FullName;
			this.lockStatus = lockStatus;
			this.needDeleted = needDeleted;
		}

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="VersionedFileCardFileInstance" />.
		/// </summary>
		/// <param name="path">Путь к файлу.</param>
		/// <param name="lockStatus">Статус блокировки файла.</param>
		/// <param name="needDeleted">Флаг необходимо ли удалять файл.</param>
		/// <param name="fileLastModifiedDate">Дата последней модификации файла.</param>
		public VersionedFileCardFileInstance(String path, LockStatus lockStatus, bool needDeleted, DateTime fileLastModifiedDate)
			: this(path, lockStatus, needDeleted)
		{
			// This replaces the time read from disk, so Changed measures against the given date.
			this.lastModifiedDate = fileLastModifiedDate;
		}
		#endregion

		#region Destructor
		/// <summary>
		/// Деструктор для класса <see cref="VersionedFileCardFileInstance" />.
		/// </summary>
		~VersionedFileCardFileInstance()
		{
			// The finalizer passes false, so files are only ever deleted through Dispose().
			this.Dispose(false);
		}
		#endregion
		#region Implementation of IDisposable

		/// <summary>
		/// Освобождает ресурсы.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Освобождает ресурсы.
		/// </summary>
		/// <param name="disposing">
		///   <para>
		///     <see langword="true" /> - освободить все ресурсы.
		///   </para>
		///   <para>
		///     <see langword="false" /> - освободить только неуправляемые ресурсы.
		///   </para>
		/// </param>
		private void Dispose(bool disposing)
		{
			try
			{
				if (disposing && this.needDeleted)
				{
					if (!String.IsNullOrEmpty(this.filePath))
					{
						// The path is cleared after the file is deleted so a repeated Dispose does
						// nothing. If File.Delete throws, the path stays set and a later Dispose
						// retries. Directory.Delete succeeds only on an empty folder, and
						// otherwise its IOException is caught below.
						File.Delete(this.filePath);
						this.filePath = null;
						Directory.Delete(this.folderName);
					}
				}
			}
			catch (Exception e)
			{
				// Errors are only traced and Dispose never throws. The path shows as null when the
				// file went but the folder did not.
				Trace.WriteLine(String.Format("Error remove file by path {0}. Error: {1}", this.filePath, e.ToString()));
			}
		}

		#endregion

		#region Properties
		/// <summary>
		/// Получает или устанавливает должно ли свойство Changed возвращать True
		/// </summary>
		public bool? ForceChanged { get { return this.forceChanged; } set { this.forceChanged = value; } }

		/// <summary>
		/// Получает был ли файл изменён со времени последней проверки.
		/// </summary>
		public bool Changed
		{
			get
			{
				// A set ForceChanged overrides the disk check, whether it is true or false.
				if (this.forceChanged.HasValue)
				{
					return this.forceChanged.Value;
                }

                // After Dispose has deleted the file, filePath is null and this throws
                // ArgumentNullException.
                FileInfo fileInfo = new FileInfo(this.filePath);

                // With stored time T, a file time of T+2s gives false and T+3s gives true. Any
                // time before T, such as T-1s, also gives true.
                double lastModifiedDateTotalSeconds = (fileInfo.LastWriteTime - lastModifiedDate).TotalSeconds;
                // Если TotalSeconds < 0 - значит кто-то при работе с файлом подкрутил дату и время на компьютере назад.
                // И мы можем просто попасть в условие дельта секунд является целевой, но на старом значении.
                // Для этого делаем проверку на TotalSeconds < 0.
                bool isDatTimeOfFileChanged = lastModifiedDateTotalSeconds < 0 || 
                    // Если время файла отличается 2 секунды, то считаем что файл изменили. Либо вперед, либо назад.
                    (lastModifiedDateTotalSeconds > 2);
                return isDatTimeOfFileChanged;
			}
		}

		/// <summary>
		/// Получает признак, используется ли файл кем-то ещё.
		/// </summary>
		public bool InUse
		{
			get
			{
				try
				{
					// Any failure, such as a sharing or access error, reports true. OpenWrite
					// creates an empty file if none exists.
					using (File.OpenWrite(this.filePath)) { }
					return false;
				}
				catch (Exception)
				{
					return true;
				}
			}
		}

		/// <summary>
		/// Получает дату последней модификации файла, был ли файл изменен со времени
		/// последней проверки.
		/// </summary>
		public DateTime LastModifiedDate { get { return this.lastModifiedDate; } }

		/// <summary>
		/// Получает путь файла.
		/// </summary>
		public String Path { get { return this.filePath; } internal set { this.filePath = value; } }

		/// <summary>
		/// Получает признак, можно ли удалять файл при освобождении ресурсов.
		/// </summary>
		public bool NeedDeleted { get { return this.needDeleted; } }

		/// <summary>
		/// Получает или устанавливает статус блокировки файла.
		/// </summary>
        public LockStatus LockStatus { get { return this.lockStatus; } internal set { this.lockStatus = value; } }

		#endregion

		#region Methods

		/// <summary>
		/// Выполняет слежение за изменениями файла.
		/// </summary>
		public void UpdateFileChanges()
		{
			// Clearing ForceChanged and re-reading the time makes Changed false until the file is
			// next modified.
			this.forceChanged = null;
			FileInfo fileInfo = new FileInfo(this.filePath);
			this.lastModifiedDate = fileInfo.LastWriteTime;
		}

		public void SetNeedDeleted(bool needDeleted)
		{
			this.needDeleted = needDeleted;
		}
		#endregion
	}
}
