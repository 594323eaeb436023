/*
 * Keeps a server-side cursor over one file's binary data, stored as a database row keyed by its id
 * so a later request can rebuild it with GetCursor. CreateCursor returns an unopened cursor of
 * this class or of FileStreamCursor, and Open registers it, in write mode after creating a fresh
 * binary. Read and Write move through the data block by block, then save the new position with
 * CursorMethods.SetInfo. In write mode Close can commit the new binary to the file before it drops
 * the cursor row, and each step is logged as a file event.
 */
using System;
using System.Data;
using System.Text;
using System.Data.Common;
using System.Data.SqlClient;

using CalleFen.Platform.Data;

using CalleFen.Platform.ObjectManager;

using CalleFen.Platform.StorageServer;
using CalleFen.Platform.StorageServer.Helpers;
using CalleFen.Platform.StorageServer.Methods;

namespace CalleFen.Platform.StorageServer.Database
{
	internal class FileCursor
	{
		/// <summary>
		/// Key for the stored cursor row, for SetInfo and Close, and the SessObjID at commit; each
		/// newly created cursor gets a new Guid.
		/// </summary>
		protected Guid m_id;
		protected Guid m_fileId;
		protected Guid m_binaryId;
		protected CursorFlagEnum m_flags;

		// Позиция в файле курсора
		protected Int64 m_pos;

		// Общая длина файла курсора
		protected Int64 m_length;

		// Расширение (только в режиме записи)
		protected string m_extension;

		/// <summary>
		/// GetCursor uses this to rebuild a stored cursor and restores the position afterwards
		/// through Pos.
		/// </summary>
		protected FileCursor(Guid id, Guid fileId, Guid binaryId, CursorFlagEnum flags, Int64 length)
		{
			m_id = id;
			m_fileId = fileId;
			m_binaryId = binaryId;
			m_flags = flags;

			m_length = length;
			m_extension = String.Empty;

			m_pos = 0;
		}

		public FileCursor(FileDataInfo fileInfo, bool modify):
			this(fileInfo, modify, false)
		{
		}

		public FileCursor(FileDataInfo fileInfo, bool modify, bool useCompression)
		{
			m_id = Guid.NewGuid();
			m_fileId = fileInfo.ID;
			m_binaryId = fileInfo.BinaryID;
			// Mode checks elsewhere test only the FileWriteMode bit, so any cursor without it is
			// treated as read-only.
			m_flags = modify ? CursorFlagEnum.FileWriteMode : CursorFlagEnum.FileReadMode;
			m_length = fileInfo.Size;
			m_extension = fileInfo.Ext;

			m_pos = 0;

			// Для чтения не имеет значения
			if (useCompression)
				m_flags |= CursorFlagEnum.UseCompression;
		}


		public Guid Id
		{
			get { return m_id; }
		}

		public Guid FileId
		{
			get { return m_fileId; }
		}

		public CursorFlagEnum Flags
		{
			get { return m_flags; }
		}


		// В открытом курсоре он всегда задает место записи в БД
		// На чтение можно влиять только созданием курсора
		public Guid BinaryId
		{
			get { return m_binaryId; }
		}

		public Int64 Pos
		{
			get { return m_pos; }
			set { m_pos = value; }
		}

		public Int64 Length
		{
			get { return m_length; }
		}


		protected StorageStateEnum StorageState
		{
			// FileStreamCursor.BeforeCommit can clear FileStreamStorage when the data goes to the
			// field, so this value depends on being read after that step.
			get { return (m_flags & CursorFlagEnum.FileStreamStorage) != CursorFlagEnum.FileStreamStorage ? StorageStateEnum.Field : StorageStateEnum.FileStream; }
		}


		public virtual void Open()
		{
			if ((m_flags & CursorFlagEnum.FileWriteMode) == CursorFlagEnum.FileWriteMode)
			{
				// Write mode always gets a new binary in place of the BinaryID from the file info,
				// so the existing data stays unchanged until commit.
				m_binaryId = Guid.NewGuid();
				DataMethods.CreateBinary(m_binaryId, m_extension);
			}

			OpenCursor(String.Empty);

			LogMethods.LogMessage(
				EventTypeEnum.FileEvent,
				Platform.Data.Metadata.CardModel.WellKnownLogOperations.System.Files.OpenFile.Id,
				0,
				Guid.Empty,
				m_fileId,
				Guid.Empty,
				Guid.Empty,
				null,
				null);
		}


		public void Write(byte[] fileData)
		{
			if ((m_flags & CursorFlagEnum.FileWriteMode) != CursorFlagEnum.FileWriteMode)
				throw ExceptionHelper.CreateException(ErrorCodeEnum.FileIsReadOnly);

			WriteBytes(fileData);

			// The position advances by the whole array length and is saved, so the next request,
			// rebuilt through GetCursor, continues at the right offset.
			m_pos += fileData.Length;

			CursorMethods.SetInfo(m_id, m_pos);
		}

		public byte[] Read()
		{
			if ((m_flags & CursorFlagEnum.FileWriteMode) == CursorFlagEnum.FileWriteMode)
				throw ExceptionHelper.CreateException(ErrorCodeEnum.FileIsWriteOnly);

			// FileBlockSize is in kilobytes. With 64, a 100000-byte file at position 65536 gives
			// min(65536, 34464) = 34464 bytes, and at the end count is 0.
			int count = (int)Math.Min(SessionRequest.Current.Session.FileBlockSize * 1024, m_length - m_pos);
			byte[] fileData = new byte[ count ];

			// At end of file an empty array comes back and the position is left as it is, which
			// tells the caller the data is exhausted.
			if (count > 0)
			{
				int bytesRead = ReadBytes(fileData, count);

				// Если прочитано меньше, то произошла ошибка
				if (bytesRead < count)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.FileReadError);

				m_pos += bytesRead;

				CursorMethods.SetInfo(m_id, m_pos);
			}

			return fileData;
		}


		public void Close(bool commitWrite)
		{
			if ((m_flags & CursorFlagEnum.FileWriteMode) == CursorFlagEnum.FileWriteMode)
			{
				// BeforeCommit must run first, because the FileStream override may move the data
				// to the field and clear the flag that CommitData sends as StorageState. Without
				// commitWrite the new binary is not attached to the file.
				if (commitWrite)
				{
					// T-FS76053
					BeforeCommit();
					CommitData();
				}

				LogMethods.LogMessage(
					EventTypeEnum.FileEvent,
					Platform.Data.Metadata.CardModel.WellKnownLogOperations.System.Files.WriteFile.Id,
					0,
					Guid.Empty,
					m_fileId,
					Guid.Empty,
					Guid.Empty,
					null,
					null);
			}

			// The cursor row is closed in both modes, whether or not data was committed.
			CursorMethods.Close(m_id);

			LogMethods.LogMessage(
				EventTypeEnum.FileEvent,
				Platform.Data.Metadata.CardModel.WellKnownLogOperations.System.Files.CloseFile.Id,
				0,
				Guid.Empty,
				m_fileId,
				Guid.Empty,
				Guid.Empty,
				null,
				null);
		}


		protected virtual int ReadBytes(byte[] buffer, int bytesToRead)
		{
			return DataMethods.ReadBinary(m_binaryId, buffer, (int)m_pos, bytesToRead);
		}

		protected virtual void WriteBytes(byte[] buffer)
		{
			DataMethods.WriteBinary(m_binaryId, buffer, (int)m_pos, buffer.Length);
		}

		/// <summary>
		/// This does nothing for field storage. The FileStream override moves the temporary file
		/// into storage here.
		/// </summary>
		protected virtual void BeforeCommit()
		{
		}



		/// <summary>
		/// Rebuilds a cursor from its stored row, and a missing row raises InvalidFile. The stored
		/// Flags choose the class, Path is read only for FileStream, and the Misc column becomes
		/// the position.
		/// </summary>
		public static FileCursor GetCursor(Guid cursorID)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CursorProcessing))
			{
				using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_cursor_file_get_info"))
				{
					cmd.SetParameter("ID", cursorID);

					// Только для выполнения запроса - без учета обработки строк
					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CursorSqlProcessing))
					{
						using (DataReader rdr = cmd.ExecuteReader(CommandBehavior.SingleRow))
						{
							if (!rdr.Read())
								throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidFile);

							CursorFlagEnum flags = (CursorFlagEnum)rdr.GetInt32("Flags");
							FileCursor cursor =
								(flags & CursorFlagEnum.FileStreamStorage) != CursorFlagEnum.FileStreamStorage ?
									new FileCursor(cursorID, rdr.GetGuid("FileID"), rdr.GetGuid("BinaryID"), flags, rdr.GetInt64("Length")) :
									new FileStreamCursor(cursorID, rdr.GetGuid("FileID"), rdr.GetGuid("BinaryID"), flags, rdr.GetInt64("Length"), rdr.GetString("Path"));

							cursor.Pos = rdr.GetInt64("Misc");

							return cursor;
						}
					}
				}
			}
		}


		public static FileCursor CreateCursor(FileDataInfo fileInfo, bool modify, bool useCompression)
		{
			bool useFsCursor = false;

			// Если происходит запись, то данные должен писать сам Cursor - он делает выбор между FileStream и БД.
			// Т.е. используется общий механизм

			// Иначе, используется механизм, прямо указанный в FileNS.
			if (modify)
			{
				// При записи выбор зависит только от настроек.
				if (SessionRequest.Current.Base.FileStorage == DatabaseFileStorageTypes.FileStream)
					useFsCursor = true;
			}
			else
			{
				// При чтении же смотрим только реальное расположение.
				if (fileInfo.StorageState == StorageStateEnum.FileStream)
					useFsCursor = true;
			}

			// Nothing is stored until Open registers the cursor.
			return !useFsCursor ? new FileCursor(fileInfo, modify, useCompression) : new FileStreamCursor(fileInfo, modify, useCompression);
		}



		/// <summary>
		/// Stores the cursor state under m_id for the current session. The path is empty for field
		/// storage, and FileStreamCursor passes its temporary or FileStream path.
		/// </summary>
		protected void OpenCursor(string path)
		{
			using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_cursor_file_create"))
			{
				cmd.SetParameter("ID", m_id);
				cmd.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
				cmd.SetParameter("Flags", (int)m_flags);
				cmd.SetParameter("FileID", m_fileId);
				cmd.SetParameter("BinaryID", m_binaryId);
				cmd.SetParameter("Length", m_length);
				cmd.SetParameter("Path", path);

				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CursorSqlProcessing))
				{
					cmd.ExecuteNonQuery();
				}
			}
		}


		protected void CommitData()
		{
			// Attaches the data gathered under this cursor's id to the file, with the storage kind
			// taken from the flags.
			using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_file_set_data"))
			{
				cmd.SetParameter("FileID", m_fileId);
				cmd.SetParameter("SessObjID", m_id);
				cmd.SetParameter("StorageState", (byte)StorageState);
				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CursorSqlProcessing))
				{
					cmd.ExecuteNonQuery();
				}
			}
		}
	}
}
