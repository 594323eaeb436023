using System;
using System.IO;
using System.Security.Principal;
using Microsoft.Win32.SafeHandles;

using CalleFen.Platform.Interop;
using CalleFen.Platform.StorageServer;
using CalleFen.Platform.StorageServer.Helpers;
using CalleFen.Platform.StorageServer.Methods;

namespace CalleFen.Platform.StorageServer.Database
{
	/// <summary>
	/// Cursor for FILESTREAM storage: writes go to a temporary disk file, reads go to the
	/// FILESTREAM path.
	/// </summary>
	internal class FileStreamCursor : FileCursor
	{
		protected string m_path;

		public FileStreamCursor(Guid id, Guid fileId, Guid binaryId, CursorFlagEnum flags, Int64 length, string path) :
			base(id, fileId, binaryId, flags, length)
		{
			m_path = path;
		}

		public FileStreamCursor(FileDataInfo fileInfo, bool modify):
			this(fileInfo, modify, false)
		{
		}

		public FileStreamCursor(FileDataInfo fileInfo, bool modify, bool useCompression) : base(fileInfo, modify)
		{
			// This flag is what GetCursor and StorageState use to recognise this cursor type.
			m_flags |= CursorFlagEnum.FileStreamStorage;
			m_path = String.Empty;
			if ( useCompression )
				m_flags |= CursorFlagEnum.UseCompression;
		}


		public string FilePath
		{
			get { return m_path; }
		}


		public override void Open()
		{
			if ((m_flags & CursorFlagEnum.FileWriteMode) == CursorFlagEnum.FileWriteMode)
			{
				m_binaryId = Guid.NewGuid();
				DataMethods.CreateFileStreamBinary(m_binaryId, m_extension);

				// The written data collects in a temporary file named after the cursor Id, not in
				// FILESTREAM, until commit.
				m_path = GetCursorFilePath();
			}
			else
			{
				m_path = DataMethods.GetFileStreamPath(m_binaryId);
			}

			OpenCursor(m_path);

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


		protected override int ReadBytes(byte[] buffer, int bytesToRead)
		{
			bool tranStarted = false;
			SessionRequest request = SessionRequest.Current;

			try
			{
				// FILESTREAM access needs a transaction context, so one is opened only when the
				// connection has none, and only that one is ended here.
				if (!request.Connection.InTransaction)
				{
					request.Connection.BeginTransaction();
					tranStarted = true;
				}

				// Здесь используется главная особенность TransactionContext - если получали внутри транзакции,
				// то работаем в ней, если вне - то в автокоммите.
				// Собственно, получение контекста тоже не обязательно, т.к. получим все равно правильный.
				byte[] fileTransactionContext = DataMethods.GetFileStreamTranContext();
				int bytesRead = DataMethods.ReadFileStreamBinary(m_path, fileTransactionContext, buffer, m_pos, bytesToRead);

				if (tranStarted)
					request.Connection.CommitTransaction();

				return bytesRead;
			}
			catch
			{
				if (tranStarted)
					request.Connection.RollbackTransaction();
				
				throw;
			}
		}

		protected override void WriteBytes(byte[] buffer)
		{
			// Всегда добавляем данные в конец
			using (FileStream fS = new FileStream(m_path, FileMode.Append, FileAccess.Write))
			{
				fS.Write(buffer, 0, buffer.Length);
			}
		}


		protected override void BeforeCommit()
		{
			// T-FS76053 Прежде чем делать коммит, проверяем, не нужно ли перелить в FIELD.
			if (SessionRequest.Current.Session.FileChecker.UseFileStream(m_pos, DataMethods.GetType(m_binaryId)))
			{
				FileMethods.LoadFileStreamFromDisk(m_binaryId, m_path);
			}
			else
			{
				// Перелили в FIELD. Надо в курсоре поменять флаг.
				DataMethods.SetDbStorage(m_binaryId);
				// The flag is cleared so CommitData records field storage.
				m_flags &= ~CursorFlagEnum.FileStreamStorage;

				FileMethods.LoadFileFromDisk(m_binaryId, m_path);
			}

			// Удаляем файл:
			// Либо он уже записан в FIELD /FileStream в транзакции,
			// Либо в FileStream, - причем физический файл из FileStream будет удален сервисом к тому моменту, когда можно будет его трогать. 
			// Каждый раз создается новый (только в транзакции)
			try
			{
				// A failed delete is ignored; the file is left for a service to remove.
				File.Delete(m_path);
			}
			catch
			{
				// Ничего. Файл попробуем удалить потом, сервисом
			}
		}


		// Файл точно новый. Формируем путь для куда писать данные
		// Берем FolderPath из SERVICE.
		// Файл имеет имя, равное Cursor.ID
		private string GetCursorFilePath()
		{
			string path = Path.Combine(SessionRequest.Current.Base.TempFolder, m_id.ToString());

			// Проверяем существует ли к этой директории доступ 
			DirectoryInfo tempDir = new DirectoryInfo(Path.GetDirectoryName(path));
			// The temporary folder is created on first use.
			if (!tempDir.Exists)
				tempDir.Create();

			return path;
		}
	}
}
