/*
 * Holds one file's identifiers, name, size and its archive, offline and storage states as an
 * IGroupItem. Every value is fixed by the constructor except Error, which callers can overwrite
 * afterwards. TypeID and Data carry no per-file value.
 */
using System;
namespace CalleFen.Platform.StorageServer.GroupOperations
{
	internal sealed class FileStateInfo : IGroupItem
	{
		private Guid m_id;
		private Guid m_binaryID;
		private Guid m_sdid;
		private string m_name;
		private long m_size;
		private int m_error;
		private ArchiveStateEnum m_archiveState;
		private OfflineStateEnum m_offlineState;
		private StorageStateEnum m_storageState;
		/// <summary>
		/// Инициализирует экземпляр <see cref="FileStateInfo"/>.
		/// </summary>
		/// <param name="id">Идентификатор файла.</param>
		/// <param name="binaryID">Идентификатор бинарных данных файла.</param>
		/// <param name="sdid">Идентификатор хранилища на который должен быть перемещен файл.</param>
		/// <param name="name">Имя файла.</param>
		/// <param name="size">Размер файла.</param>
		/// <param name="archiveState">Состояние архивации.</param>
		/// <param name="offlineState">Состояние оффлайна.</param>
		/// <param name="storageState">Состояние синхронизации.</param>
		public FileStateInfo(Guid id, Guid binaryID, Guid sdid, string name, long size, ArchiveStateEnum archiveState, OfflineStateEnum offlineState, StorageStateEnum storageState, int error)
		{
			// The constructor takes error as its last argument, after storageState, so positional
			// callers must not assume the field order.
			m_id = id;
			m_binaryID = binaryID;
			m_sdid = sdid;
			m_name = name;
			m_size = size;
			m_error = error;
			m_archiveState = archiveState;
			m_offlineState = offlineState;
			m_storageState = storageState;
		}
		public Guid ID
		{
			get { return m_id; }
		}
		public Guid BinaryID
		{
			get { return m_binaryID; }
		}
		public Guid SDID
		{
			get { return m_sdid; }
		}
		/// <summary>
		/// TypeID is not stored per file: it returns Guid.Empty for every instance.
		/// </summary>
		public Guid TypeID
		{
			get { return Guid.Empty; }
		}
		public string Name
		{
			get { return m_name; }
		}
		public long Size
		{
			get { return m_size; }
		}
		/// <summary>
		/// Data likewise returns an empty string, never null, whatever the constructor arguments
		/// were.
		/// </summary>
		public string Data
		{
			get { return string.Empty; }
		}
		public int Error
		{
			// Error is the one writable member, so the value given to the constructor can be
			// replaced later.
			get { return m_error; }
			set { m_error = value; }
		}
		public ArchiveStateEnum ArchiveState
		{
			get { return m_archiveState; }
		}
		public OfflineStateEnum OfflineState
		{
			get { return m_offlineState; }
		}
		public StorageStateEnum StorageState
		{
			get { return m_storageState; }
		}
	}
}
