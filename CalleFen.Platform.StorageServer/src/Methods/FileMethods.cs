/*
 * Implements the storage server's file operations: creating, deleting, copying and replacing
 * files, reading and setting file metadata, searching, cursor-based content I/O, archiving, and
 * moving file content to a disk folder and back. Most public methods run inside a FileProcessing
 * counter of the current SessionRequest, check rights through SecurityMethods, read the file row
 * with GetInfo or QueryFileGroupState, call stored procedures on the request's connection and
 * write a log entry. Offline copies live under the base's OfflineFolder, at paths built by
 * GetOfflineFilePath and removed by DeleteOfflineFile. Open returns a cursor handle that Read and
 * Write use and Close releases, together with any exclusive lock taken for writing.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Data;
using System.Collections.Generic;
using System.Security.AccessControl;
using System.Xml.Serialization;

using CalleFen.Platform.Data.Metadata.SearchModel;
using CalleFen.Platform.StorageServer.Constants;
using CalleFen.Platform.StorageServer.Database;
using CalleFen.Platform.StorageServer.GroupOperations;
using CalleFen.Platform.StorageServer.Helpers;
using CalleFen.Platform.StorageServer.Search;
using CalleFen.Platform.StorageServer.Security;
using CalleFen.Platform.Xml.Schemas;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Security.AccessControl;

using FileInfo = CalleFen.Platform.Xml.Schemas.FileInfo;

namespace CalleFen.Platform.StorageServer.Methods
{
    internal static class FileMethods
    {
        /// <summary>
        /// Chunk size for copying content between storage and offline disk files. Each loop
        /// iteration moves at most 65536 bytes, so a 150000-byte file is copied as blocks of 65536,
        /// 65536 and 18864 bytes.
        /// </summary>
        private const int FileReadBlockSize = 65536; // 64*1024

        /// <summary>
        /// Upper bound on the length of the offline file path built by GetOfflineFilePath. It
        /// equals the classic Windows MAX_PATH value, and the folder name and base name are
        /// truncated so the whole path stays within it.
        /// </summary>
        private const int MaxPath = 260;

		/// <summary>
		/// Registers a new file record and returns its new ID; no content is written here. The name
		/// is split so that "C:\docs\report.docx" stores Name "report.docx" and Ext ".docx", and a
		/// name without a dot gets an empty Ext. After the row exists, a default file security
		/// descriptor is created with no source descriptor, and the creation is logged under the
		/// new ID.
		/// </summary>
		public static Guid Create(string name)
		{
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileProcessing))
            {
                // The ID is generated here rather than by the procedure, so one value is passed to
                // the database insert, the security descriptor and the log entry.
                Guid retVal = Guid.NewGuid();
                string fileName = Path.GetFileName(name);
                string fileExt = Path.GetExtension(name);

                using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_file_create"))
                {
                    cmd.SetParameter("FileID", retVal);
                    cmd.SetParameter("Name", fileName);
                    cmd.SetParameter("Ext", fileExt);

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileSqlProcessing))
                        cmd.ExecuteNonQuery();
                }

                // Создаем описатель защиты для файла по умолчанию.
                var secObject = new SecureObject(SecureObjectEnum.File, retVal, Guid.Empty);
                // The descriptor is created only after the insert has run, so if the procedure
                // throws, no descriptor is created for the new ID.
                SecurityMethods.CreateObjectSecurityDescriptor(secObject, null);

                var createOp = WellKnownLogOperations.System.Files.CreateFile;
				LogMethods.LogMessage(EventTypeEnum.Information, createOp.Id, 0, Guid.Empty, 
                    retVal, Guid.Empty, Guid.Empty, null, null);

                return retVal;
            }
		}

		/// <summary>
		/// Requires DELETE rights. The file row is read before the delete procedure runs because
		/// afterwards its Name and OfflineState can no longer be fetched, and both are needed to
		/// locate and remove the offline copy. The log entry is written before the row is deleted.
		/// </summary>
		public static void Delete(Guid fileID)
		{
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileProcessing))
            {
                SecurityMethods.AccessCheckFile(fileID, AccessRights.DELETE, true);

                FileDataInfo fileInfo = GetInfo(fileID);

                var delOp = WellKnownLogOperations.System.Files.DeleteFile;
				LogMethods.LogMessage(EventTypeEnum.Information, delOp.Id, 0, Guid.Empty, 
                    fileID, Guid.Empty, Guid.Empty, null, null);

                using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_file_delete"))
                {
                    cmd.SetParameter("UserID", SessionRequest.Current.Session.UserID);
                    cmd.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
                    cmd.SetParameter("FileID", fileID);

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileSqlProcessing))
                        cmd.ExecuteNonQuery();
                }

                // Only files in an offline state have a copy on disk. The path is recomputed from
                // the ID and name the same way TakeOffLine built it, and recomputing it also
                // recreates its folders if they are missing, just before DeleteOfflineFile removes
                // them.
                if (fileInfo.OfflineState != OfflineStateEnum.OFFLINE_STATE_NONE)
                    DeleteOfflineFile(GetOfflineFilePath(fileID, fileInfo.Name));
            }
		}

		/// <summary>
		/// Returns false both when the row is missing and when the caller lacks READ rights, so a
		/// caller cannot tell the two cases apart. This access check passes false as its last
		/// argument and uses the boolean result, unlike the form with true used by most other
		/// methods here.
		/// </summary>
		public static bool Exists(Guid fileID)
		{
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileProcessing))
            {
                bool exists;
                using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_file_exists"))
                {
                    cmd.SetParameter("FileID", fileID);
                    cmd.SetParameter("Exists", DbType.Boolean, ParameterDirection.Output);
                    cmd.SetParameter("SDID", DbType.Guid, ParameterDirection.Output);

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileSqlProcessing))
                        cmd.ExecuteNonQuery();

                    cmd.GetGuidParameter("SDID");
                    exists = cmd.GetBooleanParameter("Exists");
                }

                // Проверить права на чтение файла.
                var secObject = new SecureObject(SecureObjectEnum.File, fileID, Guid.Empty);
                // The access check runs only when the row exists, because && short-circuits for a
                // missing file.
                if (exists && !SecurityMethods.AccessCheckObject(secObject, Guid.Empty, AccessRights.READ, false))
                    exists = false;

                return exists;
            }
		}

		/// <summary>
		/// Needs both READ and COPY rights. Archived files and plain offline files are refused. A
		/// file that is offline with auto-restore is first brought online through BringOnLine,
		/// which also requires the caller to be an archive operator. The new ID is generated here,
		/// dvsys_file_copy duplicates the file under it, and the log entry records both the source
		/// and the copy.
		/// </summary>
		public static Guid Copy(Guid fileID)
		{
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileProcessing))
            {
                SecurityMethods.AccessCheckFile(fileID, AccessRights.READ | AccessRights.COPY, true);

                FileDataInfo fileInfo = GetInfo(fileID);

                if (fileInfo.ArchiveState != ArchiveStateEnum.Normal)
                    throw ExceptionHelper.CreateException(ErrorCodeEnum.FileIsArchived);

                switch (fileInfo.OfflineState)
                {
                    case OfflineStateEnum.OFFLINE_STATE_OFFLINE:
                        throw ExceptionHelper.CreateException(ErrorCodeEnum.FileIsOffline);
                    case OfflineStateEnum.OFFLINE_STATE_OFFLINE_AUTO_RESTORE:
                        BringOnLine(fileID);
                        break;
                }

                Guid newFileID = Guid.NewGuid();

                using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_file_copy"))
                {
                    cmd.SetParameter("FileID", fileID);
                    cmd.SetParameter("NewFileID", newFileID);

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileSqlProcessing))
                        cmd.ExecuteNonQuery();
                }

                var copyOp = WellKnownLogOperations.System.Files.CopyFile;
                LogMethods.LogMessage(EventTypeEnum.Information, copyOp.Id, 0, Guid.Empty, 
                    fileID, Guid.Empty, newFileID, null, null);

                return newFileID;
            }
		}

		/// <summary>
		/// Requires DELETE on the file being replaced and READ on the replacement. Both files get
		/// the same offline handling: a plain offline file throws FileIsOffline, and an
		/// auto-restore file is brought online before the swap. Only after both files pass their
		/// checks is the replacement logged and dvsys_file_replace run with the session's user and
		/// session IDs.
		/// </summary>
		public static void Replace(Guid oldFileID, Guid newFileID)
		{
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileProcessing))
            {
                SecurityMethods.AccessCheckFile(oldFileID, AccessRights.DELETE, true);

                FileDataInfo fileInfo = GetInfo(oldFileID);

                if (fileInfo.ArchiveState != ArchiveStateEnum.Normal)
                    throw ExceptionHelper.CreateException(ErrorCodeEnum.FileIsArchived);

                switch (fileInfo.OfflineState)
                {
                    case OfflineStateEnum.OFFLINE_STATE_OFFLINE:
                        throw ExceptionHelper.CreateException(ErrorCodeEnum.FileIsOffline);
                    case OfflineStateEnum.OFFLINE_STATE_OFFLINE_AUTO_RESTORE:
                        BringOnLine(oldFileID);
                        break;
                }

                // The new file is checked for read access and its offline state, but is not
                // archive-checked here.
                SecurityMethods.AccessCheckFile(newFileID, AccessRights.READ, true);
                // fileInfo is reused for the replacement, because the old file's info is not
                // needed after its checks.
                fileInfo = GetInfo(newFileID);

                switch (fileInfo.OfflineState)
                {
                    case OfflineStateEnum.OFFLINE_STATE_OFFLINE:
                        throw ExceptionHelper.CreateException(ErrorCodeEnum.FileIsOffline);
                    case OfflineStateEnum.OFFLINE_STATE_OFFLINE_AUTO_RESTORE:
                        BringOnLine(newFileID);
                        break;
                }

                var repOp = WellKnownLogOperations.System.Files.ReplaceFile;
                LogMethods.LogMessage(EventTypeEnum.Information, repOp.Id, 0, Guid.Empty, 
                    oldFileID, newFileID, Guid.Empty, null, null);

                using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_file_replace"))
                {
                    cmd.SetParameter("UserID", SessionRequest.Current.Session.UserID);
                    cmd.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
                    cmd.SetParameter("OldFileID", oldFileID);
                    cmd.SetParameter("NewFileID", newFileID);

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileSqlProcessing))
                        cmd.ExecuteNonQuery();
                }
            }
		}

		/// <summary>
		/// Reads one file row into a FileDataInfo and throws InvalidFile when no row matches. It
		/// runs no access check and starts only the SQL counter, so callers check rights themselves
		/// before calling it. The three byte columns are cast straight to the state enums, so the
		/// stored numbers must match those enum values.
		/// </summary>
		private static FileDataInfo GetInfo(Guid fileID)
		{
            using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_file_get_info"))
            {
                cmd.SetParameter("FileID", fileID);

                FileDataInfo retVal;
                using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileSqlProcessing))
                {
                    DataReader rdr = cmd.ExecuteReader(CommandBehavior.SingleRow);
                    if (!rdr.Read()) 
                        throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidFile);

                    retVal = new FileDataInfo
                    {
                        ID = fileID,
                        BinaryID = rdr.GetGuid("BinaryID"),
                        Name = rdr.GetString("Name"),
                        Ext = rdr.GetString("Ext"),
                        Size = rdr.GetInt64("Size"),
                        ArchiveState = (ArchiveStateEnum)rdr.GetByte("ArchiveState"),
                        OfflineState = (OfflineStateEnum)rdr.GetByte("OfflineState"),
                        StorageState = (StorageStateEnum)rdr.GetByte("StorageState"),
                    };
                }

                return retVal;
            }
		}

		/// <summary>
		/// Returns the file row as XML wrapped in a Root element, i.e. "&lt;Root&gt;", then the row
		/// XML, then "&lt;/Root&gt;". It runs the same procedure as GetInfo, with the same
		/// InvalidFile rule, but serialises the whole row instead of picking columns. Only READ
		/// rights are required.
		/// </summary>
		public static string GetXmlInfo(Guid fileID)
		{
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileProcessing))
            {
                // Проверить права доступа к файлу (только чтение).
                SecurityMethods.AccessCheckFile(fileID, Security.AccessRights.READ, true);

                var sb = new StringBuilder("<Root>");

                using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_file_get_info"))
                {
                    cmd.SetParameter("FileID", fileID);

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileSqlProcessing))
                    {
                        DataReader rdr = cmd.ExecuteReader(CommandBehavior.SingleRow);
                        if (!rdr.Read()) 
                            throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidFile);
                        sb.Append(rdr.GetXmlData(false));
                    }
                }

                sb.Append("</Root>");

                return sb.ToString();
            }
		}

		/// <summary>
		/// Performs a partial update: a property is sent to dvsys_file_set_info only when it is
		/// given (Name or OwnerCardID not null, or its Specified flag set), so omitted parameters
		/// are left to the procedure. WRITE rights are required.
		/// </summary>
		public static void SetInfo(Guid fileID, FileInfo fileInfo)
		{
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileProcessing))
            {
                SecurityMethods.AccessCheckFile(fileID, Security.AccessRights.WRITE, true);

                Guid ownerCardID = Guid.Empty;
                using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_file_set_info"))
                {
                    cmd.SetParameter("UserID", SessionRequest.Current.Session.UserID);
                    cmd.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
                    cmd.SetParameter("FileID", fileID);
                    if (fileInfo.Name != null)
                    {
                        // As in Create, the directory part is dropped and the extension is split
                        // off; Ext keeps its leading dot.
                        string fileName = Path.GetFileName(fileInfo.Name);
                        string fileExt = Path.GetExtension(fileInfo.Name);
                        cmd.SetParameter("Name", fileName);
                        cmd.SetParameter("Ext", fileExt);
                    }
                    if (fileInfo.StandardAttribsSpecified)
                        cmd.SetParameter("StandardAttribs", fileInfo.StandardAttribs);
                    if (fileInfo.ExtendedAttribsSpecified)
                        cmd.SetParameter("ExtendedAttribs", fileInfo.ExtendedAttribs);
                    if (fileInfo.DataTimeSpecified)
                        cmd.SetParameter("DateTime", fileInfo.DataTime);
                    if (fileInfo.OwnerCardID != null)
                    {
                        // OwnerCardID arrives as a string and is parsed with the Guid constructor.
                        // Text that is not a GUID throws FormatException here, before the
                        // procedure runs.
                        ownerCardID = new Guid(fileInfo.OwnerCardID);
                        cmd.SetParameter("OwnerCardID", ownerCardID);
                    }

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileSqlProcessing))
                        cmd.ExecuteNonQuery();
                }

                // The file's security descriptor is recreated with no propagation only when an
                // owner card was given, based on the owner card's descriptor. Otherwise it is kept.
                RawSecurityDescriptor sd = null;
                // An OwnerCardID whose text parses to Guid.Empty is still sent to the procedure,
                // but it skips this descriptor step as if no owner card had been given.
                if (ownerCardID != Guid.Empty)
                {
                    var cardSecureObj = new SecureObject(SecureObjectEnum.Card, ownerCardID, Guid.Empty);
                    sd = SecurityMethods.GetObjectSecurityDescriptor(cardSecureObj).RawSecurityDescriptor;
                    var fileSecureObj = new SecureObject(SecureObjectEnum.File, fileID, Guid.Empty);
                    SecurityMethods.CreateObjectSecurityDescriptor(fileSecureObj, sd, AccessControlPropagation.None);
                }
            }
		}

		/// <summary>
		/// Builds a SQL script from the query with FileSearchBuilder, runs it and returns the
		/// matching rows as XML under a Root element, keeping only files the caller may read. The
		/// row limit comes from the application's ResultLimit setting, or 2000 if it is not set.
		/// Access filtering happens afterwards on the returned rows, so the result can hold fewer
		/// rows than the script produced.
		/// </summary>
		public static string Find(FileSearchQuery fileSearch)
		{
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.SearchRun))
            {
                var builder = new FileSearchBuilder(SessionRequest.Current.Base)
                                  {
                                      TopNumber = AppSettings.GetInt32Setting(SessionRequest.Current.Base.Application, "ResultLimit", 2000),

                                      FulltextEnabled = SessionRequest.Current.Base.FullTextEnabled,

                                      UseInflection = SessionRequest.Current.Session.LocaleID == SessionRequest.Current.Base.FullTextLanguage,
                                  };

                // Rows are buffered as (FileID, row XML) pairs, so the reader and its command are
                // disposed before any access check runs.
                var collect = new List<KeyValuePair<Guid, string>>();

                using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareStatement(builder.GetSqlScript(fileSearch)))
                {
                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileSqlProcessing))
                    {
                        DataReader rdr = cmd.ExecuteReader();
                        while (rdr.Read())
                            collect.Add(new KeyValuePair<Guid, string>(rdr.GetGuid("FileID"), rdr.GetXmlData(false)));
                    }
                }

                // Перепроверка доступности файлов.
                var sb = new StringBuilder("<Root>");
                foreach (var item in collect)
                {
                    bool check = false;
                    try
                    {
                        // The non-throwing form of the check is used, so a refused file is left
                        // out of the result instead of aborting the whole search.
                        check = SecurityMethods.AccessCheckFile(item.Key, AccessRights.READ, false);
                    }
                    catch (StorageServerException ex)
                    {
                        // Если в связи с полнотекстовым поиском файл был помечен на удаление - проверка не пройдет.
                        // Все другие исключения глушить не следует.
                        if (ex.ErrorCode != (int)ErrorCodeEnum.AccessObjectNotFound)
                            throw;
                    }

                    if (check)
                        sb.Append(item.Value);
                }

                sb.Append("</Root>");

                return sb.ToString();
            }
		}

		/// <summary>
		/// Opens without compression: the options are serialised with CompressionModeSpecified true
		/// and NoCompression, so the session's compression settings are never consulted on this
		/// path.
		/// </summary>
		public static Guid Open(Guid fileID, bool modify)
		{
            var options = new OpenFileOptions
            {
                CompressionModeSpecified = true,
                CompressionMode = CompressionModeType.NoCompression
            };

            return Open(fileID, modify, XmlHelper<OpenFileOptions>.Serialize(options));
		}

		/// <summary>
		/// Checks WRITE when modify is true and READ otherwise, refuses archived and plain offline
		/// files, and restores an auto-restore file in place. When modify is true it takes an
		/// exclusive lock that Close releases. It then creates and opens a cursor and returns its
		/// ID as the handle for Read, Write and Close.
		/// </summary>
		public static Guid Open(Guid fileID, bool modify, string optionsXml)
		{
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileProcessing))
            {
                SecurityMethods.AccessCheckFile(fileID, modify ? Security.AccessRights.WRITE : Security.AccessRights.READ, true);

                FileDataInfo fileInfo = GetInfo(fileID);

                if (fileInfo.ArchiveState != ArchiveStateEnum.Normal)
                    throw ExceptionHelper.CreateException(ErrorCodeEnum.FileIsArchived);

                switch (fileInfo.OfflineState)
                {
                    case OfflineStateEnum.OFFLINE_STATE_OFFLINE:
                        throw ExceptionHelper.CreateException(ErrorCodeEnum.FileIsOffline);
                    case OfflineStateEnum.OFFLINE_STATE_OFFLINE_AUTO_RESTORE:
                        // accessChecked is !modify. A read open has already checked READ, so
                        // BringOnLinePrivate skips that check; a write open has checked only
                        // WRITE, so BringOnLinePrivate still checks READ. The returned info
                        // replaces fileInfo, so the cursor gets the size measured during the
                        // restore.
                        fileInfo = BringOnLinePrivate(fileID, !modify);
                        break;
                }

                if (modify)
                    LockMethods.Lock(fileID, ResourceTypeEnum.File, LockTypeEnum.Exclusive, Guid.Empty, Guid.Empty, false);

                OpenFileOptions options = XmlHelper<OpenFileOptions>.Deserialize(optionsXml);
                bool updateCompress = false;
                // With no mode given, compression follows the session: it must be enabled and the
                // file must be larger than MinCompressSize kilobytes. For MinCompressSize 100 the
                // threshold is 102400 bytes, so a 150000-byte file is compressed and a 102400-byte
                // one is not. A specified mode other than the two handled below leaves compression
                // off.
                if (!options.CompressionModeSpecified)
                    updateCompress = SessionRequest.Current.Session.UseCompression
                        && fileInfo.Size > SessionRequest.Current.Session.MinCompressSize * 1024;
                else if (options.CompressionMode == CompressionModeType.NoCompression)
                    updateCompress = false;
                else if (options.CompressionMode == CompressionModeType.Compress)
                    updateCompress = true;

                FileCursor cursor = FileCursor.CreateCursor(fileInfo, modify, updateCompress);
                cursor.Open();

                return cursor.Id;
            }
		}

		/// <summary>
		/// Closes the cursor, committing written data when commitWrite is true, then releases the
		/// exclusive lock if the cursor was opened in write mode. The unlock comes after the close,
		/// so the lock is held for as long as the cursor is open.
		/// </summary>
		public static void Close(Guid fileHandleID, bool commitWrite)
		{
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileProcessing))
            {
                FileCursor cursor = FileCursor.GetCursor(fileHandleID);

                cursor.Close(commitWrite);

                // Если открывали для модификации, то освобождаем блокировку.
                if ((cursor.Flags & CursorFlagEnum.FileWriteMode) == CursorFlagEnum.FileWriteMode)
                    LockMethods.Unlock(cursor.FileId, LockTypeEnum.Exclusive, false);
            }
		}

		/// <summary>
		/// Returns the next data from the cursor. useCompression reports whether the cursor was
		/// opened with compression, so the caller knows how to treat the returned bytes.
		/// </summary>
		public static byte[] Read(Guid fileHandleID, out bool useCompression)
		{
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileProcessing))
            {
                FileCursor cursor = FileCursor.GetCursor(fileHandleID);

                useCompression = (cursor.Flags & CursorFlagEnum.UseCompression) != 0;

                return cursor.Read();
            }
		}

		/// <summary>
		/// Hands the bytes to the cursor behind the handle. No access check or lock is repeated
		/// here; both were done by Open when the handle was created.
		/// </summary>
		public static void Write(Guid fileHandleID, byte[] fileData)
		{
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileProcessing))
            {
                FileCursor cursor = FileCursor.GetCursor(fileHandleID);

                cursor.Write(fileData);
            }
		}

		/// <summary>
		/// Copies fileSize bytes of binary content to a new disk file in 64 KiB blocks, each read
		/// at the running offset. File.Create truncates any existing file at that path. The loop
		/// ends when fileSize bytes are written or a read returns 0, so a shorter stored binary
		/// yields a shorter disk file without an error. For example, fileSize 70000 takes reads of
		/// 65536 and then 4464 bytes.
		/// </summary>
		public static void SaveFileToDisk(Guid binaryID, string filePath, int fileSize)
		{
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileProcessing))
            {
                byte[] fileData = new byte[FileReadBlockSize];
                using (var stream = File.Create(filePath))
                {
                    int inputOffset = 0;
                    while (inputOffset < fileSize)
                    {
                        int count = Math.Min(FileReadBlockSize, fileSize - inputOffset);
                        int readCount = DataMethods.ReadBinary(binaryID, fileData, inputOffset, count);
                        if (readCount == 0)
                            break;

                        stream.Write(fileData, 0, readCount);
                        inputOffset += readCount;
                    }
                }
            }
		}

		/// <summary>
		/// Runs the same copy loop for content kept in database file-stream storage, at the path
		/// from DataMethods.GetFileStreamPath, opened for reading with no transaction context. The
		/// offset is a long, so sizes beyond the int range are handled; each block length is
		/// clamped to 65536 before the int cast.
		/// </summary>
		public static void SaveFileStreamToDisk(Guid binaryID, string filePath, long fileSize)
		{
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileProcessing))
            {
                string path = DataMethods.GetFileStreamPath(binaryID);
                byte[] fileData = new byte[FileReadBlockSize];
                using (var streamOut = File.Create(filePath))
                {
                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileSqlProcessing))
                    {
                        using (var streamInp = new DatabaseFileStream(path, null,
                            DatabaseFileStreamAccess.Read, DatabaseFileStreamOpenOptions.NoFlags))
                        {
                            long inputOffset = 0;
                            while (inputOffset < fileSize)
                            {
                                int count = (int)Math.Min(FileReadBlockSize, fileSize - inputOffset);
                                int readCount = streamInp.Read(fileData, 0, count);
                                if (readCount == 0)
                                    break;

                                streamOut.Write(fileData, 0, readCount);
                                inputOffset += readCount;
                            }
                        }
                    }
                }
            }
		}

		/// <summary>
		/// Reads the disk file in 64 KiB blocks and writes each block into the binary at the
		/// running offset, returning the total number of bytes loaded. BringOnLinePrivate stores
		/// this return value as the file size. An empty disk file writes nothing and returns 0.
		/// </summary>
		public static int LoadFileFromDisk(Guid binaryID, string filePath)
		{
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileProcessing))
            {
                byte[] fileData = new byte[FileReadBlockSize];
                int fileSize = 0;
                using (var stream = File.Open(filePath, FileMode.Open, FileAccess.Read))
                {
                    while (true)
                    {
                        int readCount = stream.Read(fileData, 0, FileReadBlockSize);
                        if (readCount == 0)
                            break;

                        DataMethods.WriteBinary(binaryID, fileData, fileSize, readCount);
                        fileSize += readCount;
                    }
                }
                return fileSize;
            }
		}

		/// <summary>
		/// Writes the disk file into file-stream storage, opened for writing with the current
		/// transaction context from DataMethods. The returned long is the number of bytes copied.
		/// </summary>
		public static long LoadFileStreamFromDisk(Guid binaryID, string filePath)
		{
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileProcessing))
            {
                string path = DataMethods.GetFileStreamPath(binaryID);
                byte[] context = DataMethods.GetFileStreamTranContext();
                long fileSize = 0;
                using (var streamInp = File.Open(filePath, FileMode.Open, FileAccess.Read))
                {
                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileSqlProcessing))
                    {
                        using (var streamOut = 
                            new DatabaseFileStream(path, context, DatabaseFileStreamAccess.Write, DatabaseFileStreamOpenOptions.NoFlags))
                        {
                            var fileData = new byte[FileReadBlockSize];
                            while (true)
                            {
                                int readCount = streamInp.Read(fileData, 0, FileReadBlockSize);
                                if (readCount == 0)
                                    break;

                                streamOut.Write(fileData, 0, readCount);
                                fileSize += readCount;
                            }
                        }
                    }
                }
                return fileSize;
            }
		}
		
		/// <summary>
		/// Wraps one file in a group operation, delegates to the group overload, then turns that
		/// file's recorded error into a StorageServerException. The using block disposes the group
		/// info even when an exception is thrown.
		/// </summary>
		public static void Archive(Guid fileID, bool delay)
		{
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileProcessing))
            {
                using (var operationInfo = new FileGroupOperationInfo(new List<Guid> { fileID }))
                {
                    Archive(operationInfo, delay);
                    if (operationInfo.Items[fileID].Error != (int)ErrorCodeEnum.Success)
                        throw new StorageServerException(Resources.Error_ArchiveFileGroup, operationInfo.Items[fileID].Error);
                }
            }
		}

		/// <summary>
		/// Only archive operators may call it. QueryFileGroupState marks files that fail the READ
		/// check or are locked as failed. With delay, dvsys_file_set_info_group is called only to
		/// set ArchiveState to ArchivePending; otherwise the group is archived at once and a
		/// pending operation with code 0 is recorded. CheckResults then reports failures, and the
		/// log lists the group's items.
		/// </summary>
		public static void Archive(FileGroupOperationInfo groupOperation, bool delay)
		{
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileProcessing))
            {
                // Проверяем права на группу файлов
                if (!SessionRequest.Current.Session.User.IsArchiveOperator)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.IsNotArchiveOperator);

                // Получаем состояния файлов, проверяем доступ
                QueryFileGroupState(groupOperation, AccessRights.READ);

                if (delay)
                {
                    using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_file_set_info_group"))
                    {
                        cmd.SetParameter("UserID", SessionRequest.Current.Session.UserID);
                        cmd.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
                        cmd.SetParameter("GroupID", groupOperation.GroupID);
                        cmd.SetParameter("ArchiveState", (int)ArchiveStateEnum.ArchivePending);

                        using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileSqlProcessing))
                            cmd.ExecuteNonQuery();
                    }
                }
                else
                {
                    using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_file_archive_group"))
                    {
                        cmd.SetParameter("GroupID", groupOperation.GroupID);

                        using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileSqlProcessing))
                            cmd.ExecuteNonQuery();
                    }
                    using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_file_set_pending_operation"))
                    {
                        cmd.SetParameter("GroupID", groupOperation.GroupID);
                        cmd.SetParameter("Op", 0); // Архивирование

                        using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileSqlProcessing))
                            cmd.ExecuteNonQuery();
                    }
                }

                groupOperation.CheckResults(Resources.Error_ArchiveFileGroup);

                LogMethods.LogMessage(
                    EventTypeEnum.Information,
                    WellKnownLogOperations.System.Files.ArchiveFile.Id,
                    0,
                    groupOperation.Items);
            }
		}

		/// <summary>
		/// Wraps one file in a group operation, delegates to the group overload, then turns that
		/// file's recorded error into a StorageServerException.
		/// </summary>
		public static void Dearchive(Guid fileID, bool delay)
		{
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileProcessing))
            {
                using (var operationInfo = new FileGroupOperationInfo(new List<Guid>() { fileID }))
                {
                    Dearchive(operationInfo, delay);
                    if (operationInfo.Items[fileID].Error != (int)ErrorCodeEnum.Success)
                        throw new StorageServerException(Resources.Error_DearchiveFileGroup, operationInfo.Items[fileID].Error);
                }
            }
		}

		/// <summary>
		/// Mirrors the group Archive: the same operator and access checks, DearchivePending when
		/// delayed, otherwise dvsys_file_dearchive_group followed by a pending operation with code
		/// 1.
		/// </summary>
		public static void Dearchive(FileGroupOperationInfo groupOperation, bool delay)
		{
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileProcessing))
            {
                // Проверяем права на группу файлов
                if (!SessionRequest.Current.Session.User.IsArchiveOperator)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.IsNotArchiveOperator);

                // Получаем состояния файлов, проверяем доступ
                QueryFileGroupState(groupOperation, AccessRights.READ);

                if (delay)
                {
                    using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_file_set_info_group"))
                    {
                        cmd.SetParameter("UserID", SessionRequest.Current.Session.UserID);
                        cmd.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
                        cmd.SetParameter("GroupID", groupOperation.GroupID);
                        cmd.SetParameter("ArchiveState", (int)ArchiveStateEnum.DearchivePending);

                        using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileSqlProcessing))
                            cmd.ExecuteNonQuery();
                    }
                }
                else
                {
                    using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_file_dearchive_group"))
                    {
                        cmd.SetParameter("GroupID", groupOperation.GroupID);

                        using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileSqlProcessing))
                            cmd.ExecuteNonQuery();
                    }
                    using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_file_set_pending_operation"))
                    {
                        cmd.SetParameter("GroupID", groupOperation.GroupID);
                        cmd.SetParameter("Op", 1); // Разархивирование

                        using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileSqlProcessing))
                            cmd.ExecuteNonQuery();
                    }
                }

                groupOperation.CheckResults(Resources.Error_DearchiveFileGroup);

                LogMethods.LogMessage(
                    EventTypeEnum.Information,
                    WellKnownLogOperations.System.Files.DearchiveFile.Id,
                    0,
                    groupOperation.Items);
            }
		}

		/// <summary>
		/// Moves one file's content to a disk copy under the offline folder and clears it from
		/// storage. Only archive operators with READ rights may do this, and only for a normal,
		/// online file. autoRestore selects the offline state that lets Open, Copy and Replace
		/// restore the file on demand instead of refusing it.
		/// </summary>
		public static void TakeOffLine(Guid fileID, bool autoRestore)
		{
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileProcessing))
            {
                if (!SessionRequest.Current.Session.User.IsArchiveOperator)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.IsNotArchiveOperator);

                SecurityMethods.AccessCheckFile(fileID, AccessRights.READ, true);

                FileDataInfo fileInfo = GetInfo(fileID);

                if (fileInfo.ArchiveState != ArchiveStateEnum.Normal)
                    throw ExceptionHelper.CreateException(ErrorCodeEnum.FileIsArchived);

                if (fileInfo.OfflineState != OfflineStateEnum.OFFLINE_STATE_NONE)
                    throw ExceptionHelper.CreateException(ErrorCodeEnum.FileIsOffline);

                // The path is computed before the try block. GetOfflineFilePath throws for an
                // empty or too-long offline folder, and in that case nothing has been written to
                // disk.
                string offileFilePath = GetOfflineFilePath(fileID, fileInfo.Name);
                try
                {
                    LockStatusEnum status;
                    string locker;
                    LockMethods.GetStatus(fileID, out status, out locker);
                    // LockedByYou is refused too, so a file the caller has open for writing (Open
                    // holds an exclusive lock) cannot be taken offline.
                    if ((status == LockStatusEnum.LockedByOtherUser)
                            || (status == LockStatusEnum.LockedByYou))
                        throw ExceptionHelper.CreateException(ErrorCodeEnum.FileLocked);

                    // Загружаем файл
                    if (fileInfo.StorageState == StorageStateEnum.FileSystem)
                        SaveFileToDisk(fileInfo.BinaryID, offileFilePath, (int)fileInfo.Size);
                    else
                        SaveFileStreamToDisk(fileInfo.BinaryID, offileFilePath, fileInfo.Size);

                    using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_file_clear_data"))
                    {
                        cmd.SetParameter("UserID", SessionRequest.Current.Session.UserID);
                        cmd.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
                        cmd.SetParameter("FileID", fileID);

                        using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileSqlProcessing))
                            cmd.ExecuteNonQuery();
                    }
                    using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_file_set_info"))
                    {
                        cmd.SetParameter("UserID", SessionRequest.Current.Session.UserID);
                        cmd.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
                        cmd.SetParameter("FileID", fileID);
                        cmd.SetParameter("OfflineState", (int)(autoRestore ? OfflineStateEnum.OFFLINE_STATE_OFFLINE_AUTO_RESTORE : OfflineStateEnum.OFFLINE_STATE_OFFLINE));

                        using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileSqlProcessing))
                            cmd.ExecuteNonQuery();
                    }
                }
                catch
                {
                    DeleteOfflineFile(offileFilePath);
                    throw;
                }

                var tofOp = WellKnownLogOperations.System.Files.TakeFileOffLine;
				LogMethods.LogMessage(EventTypeEnum.Information, tofOp.Id, 0, Guid.Empty, 
                    fileID, Guid.Empty, Guid.Empty, offileFilePath, null);
            }
		}

		/// <summary>
		/// In this group version, state failures are recorded per file instead of thrown, each item
		/// in groupOperation.Items is saved to disk, and one procedure marks the group offline.
		/// Disk copies of items that end up failed are then removed. A file whose save throws has
		/// its partial copy deleted and gets the exception's error code, or InternalFailure for
		/// exceptions that are not StorageServerException.
		/// </summary>
		public static void TakeOffLine(FileGroupOperationInfo groupOperation, bool autoRestore)
		{
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileProcessing))
            {
                if (!SessionRequest.Current.Session.User.IsArchiveOperator)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.IsNotArchiveOperator);

                var fileStateList = QueryFileGroupState(groupOperation, AccessRights.READ);

                // Проверяем статусы
                foreach (var fileInfo in fileStateList)
                {
                    if (fileInfo.ArchiveState != ArchiveStateEnum.Normal)
                        groupOperation.AddFailedItem(fileInfo, (int)ErrorCodeEnum.FileIsArchived);
                    else if (fileInfo.OfflineState != OfflineStateEnum.OFFLINE_STATE_NONE)
                        groupOperation.AddFailedItem(fileInfo, (int)ErrorCodeEnum.FileIsOffline);
                }

                // Сохранение файла
                var failedOfflineFiles = new Dictionary<Guid, string>(groupOperation.Items.Count);
                foreach (FileStateInfo fileInfo in groupOperation.Items.Values)
                {
                    // Starts empty so the catch can still call DeleteOfflineFile when
                    // GetOfflineFilePath itself threw; DeleteOfflineFile swallows whatever that
                    // empty path causes.
                    string offileFilePath = string.Empty;
                    try
                    {
                        offileFilePath = GetOfflineFilePath(fileInfo.ID, fileInfo.Name);
                        if (fileInfo.StorageState == StorageStateEnum.FileSystem)
                            SaveFileToDisk(fileInfo.BinaryID, offileFilePath, (int)fileInfo.Size);
                        else
                            SaveFileStreamToDisk(fileInfo.BinaryID, offileFilePath, fileInfo.Size);
                        failedOfflineFiles.Add(fileInfo.ID, offileFilePath);
                    }
                    catch (Exception ex)
                    {
                        DeleteOfflineFile(offileFilePath);
                        var storageEx = ex as StorageServerException;
                        groupOperation.AddFailedItem(fileInfo, storageEx != null ? storageEx.ErrorCode : (int)ErrorCodeEnum.InternalFailure);
                    }
                }

                try
                {
                    using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_file_takeoffline_group"))
                    {
                        cmd.SetParameter("UserID", SessionRequest.Current.Session.UserID);
                        cmd.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
                        cmd.SetParameter("GroupID", groupOperation.GroupID);
                        cmd.SetParameter("OfflineState", (int)(autoRestore ? OfflineStateEnum.OFFLINE_STATE_OFFLINE_AUTO_RESTORE : OfflineStateEnum.OFFLINE_STATE_OFFLINE));

                        using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileSqlProcessing))
                            cmd.ExecuteNonQuery();
                    }
                }
                catch
                {
                    // If the group procedure fails, every saved copy is removed before the
                    // exception is rethrown.
                    foreach (string offlineFilePath in failedOfflineFiles.Values)
                        DeleteOfflineFile(offlineFilePath);
                    throw;
                }

                groupOperation.CheckResults(Resources.Error_TakeOfflineFileGroup);

                // Удаления автономного файла для неудавшихся записей
                foreach (FileStateInfo fileInfo in groupOperation.FailedItems.Values)
                {
                    string offlineFilePath;
                    if (failedOfflineFiles.TryGetValue(fileInfo.ID, out offlineFilePath))
                        DeleteOfflineFile(offlineFilePath);
                }

                LogMethods.LogMessage(
                    EventTypeEnum.Information,
                    WellKnownLogOperations.System.Files.TakeFileOffLine.Id,
                    0,
                    groupOperation.Items);
            }
		}

		/// <summary>
		/// Restores a single file. It passes false for accessChecked, so the READ check always runs
		/// on this path.
		/// </summary>
		public static FileDataInfo BringOnLine(Guid fileID)
		{
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileProcessing))
                return BringOnLinePrivate(fileID, false);
		}

		/// <summary>
		/// Copies an offline file's disk copy back into storage, marks the file online and removes
		/// the disk copy. The file must be normal and currently offline, and the caller must be an
		/// archive operator; READ is checked unless accessChecked is true. Returns the file info,
		/// with Size replaced by the number of bytes loaded when storage is FileSystem.
		/// </summary>
		private static FileDataInfo BringOnLinePrivate(Guid fileID, bool accessChecked)
		{
            if (!SessionRequest.Current.Session.User.IsArchiveOperator)
				throw ExceptionHelper.CreateException(ErrorCodeEnum.IsNotArchiveOperator);

            if (!accessChecked)
                SecurityMethods.AccessCheckFile(fileID, AccessRights.READ, true);

            FileDataInfo fileInfo = GetInfo(fileID);

            if (fileInfo.ArchiveState != ArchiveStateEnum.Normal)
                throw ExceptionHelper.CreateException(ErrorCodeEnum.FileIsArchived);

            if (fileInfo.OfflineState == OfflineStateEnum.OFFLINE_STATE_NONE)
                throw ExceptionHelper.CreateException(ErrorCodeEnum.FileNotOffline);

            string offileFilePath = GetOfflineFilePath(fileID, fileInfo.Name);

            // The exclusive lock is held across the load and the state update, and is released
            // only after the offline state has been reset.
            LockMethods.Lock(fileID, ResourceTypeEnum.File, LockTypeEnum.Exclusive, Guid.Empty, Guid.Empty, false);

            // Загружаем файл
            if (fileInfo.StorageState == StorageStateEnum.FileSystem)
                fileInfo.Size = LoadFileFromDisk(fileInfo.BinaryID, offileFilePath);
            else
                LoadFileStreamFromDisk(fileInfo.BinaryID, offileFilePath);

            using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_file_set_info"))
            {
                cmd.SetParameter("UserID", SessionRequest.Current.Session.UserID);
                cmd.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
                cmd.SetParameter("FileID", fileID);
                cmd.SetParameter("OfflineState", (int)OfflineStateEnum.OFFLINE_STATE_NONE);

                using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileSqlProcessing))
                    cmd.ExecuteNonQuery();
            }

            LockMethods.Unlock(fileID, LockTypeEnum.Exclusive, false);

            // The disk copy is removed only after the state update and the unlock have succeeded;
            // the log entry still records its path.
            DeleteOfflineFile(offileFilePath);

            var bofOp = WellKnownLogOperations.System.Files.BringFileOnLine;
            LogMethods.LogMessage(EventTypeEnum.Information, bofOp.Id, 0, Guid.Empty, fileID, 
                Guid.Empty, Guid.Empty, offileFilePath, null);

            return fileInfo;
		}

		/// <summary>
		/// Files that are not normal or not offline are marked failed. Exclusive locks are then
		/// taken on the group's items, and lock failures are added to the group. Each item is
		/// loaded from disk, one procedure marks the group online, the locks are released and the
		/// disk copies of loaded files are deleted. A load error is recorded per file with its
		/// storage error code, or InternalFailure.
		/// </summary>
		public static void BringOnLine(FileGroupOperationInfo groupOperation)
		{
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileProcessing))
            {
                if (!SessionRequest.Current.Session.User.IsArchiveOperator)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.IsNotArchiveOperator);

                List<FileStateInfo> fileStateList = QueryFileGroupState(groupOperation, AccessRights.READ);

                // Проверяем статусы
                foreach (var fileInfo in fileStateList)
                {
                    if (fileInfo.ArchiveState != ArchiveStateEnum.Normal)
                        groupOperation.AddFailedItem(fileInfo, (int)ErrorCodeEnum.FileIsArchived);
                    else if (fileInfo.OfflineState == OfflineStateEnum.OFFLINE_STATE_NONE)
                        groupOperation.AddFailedItem(fileInfo, (int)ErrorCodeEnum.FileNotOffline);
                }

                // Захватывае монопольную блокировку на все файлы.
                var files = new LockGroupOperationInfo(groupOperation.Items.Keys);
                // Files that could not be locked come back in files.FailedItems, and each is added
                // to the group's failures with its lock error.
                LockMethods.LockGroup(files, ResourceTypeEnum.File, LockTypeEnum.Exclusive, false);
                foreach (var item in files.FailedItems.Values)
                    groupOperation.AddFailedItem(item.ID, item.Error, true);

                // Распаковка автономных данных
                var failedOfflineFiles = new List<string>();
                foreach (var fileInfo in groupOperation.Items.Values)
                {
                    try
                    {
                        string offileFilePath = GetOfflineFilePath(fileInfo.ID, fileInfo.Name);
                        if (fileInfo.StorageState == StorageStateEnum.FileSystem)
                            LoadFileFromDisk(fileInfo.BinaryID, offileFilePath);
                        else
                            LoadFileStreamFromDisk(fileInfo.BinaryID, offileFilePath);
                        failedOfflineFiles.Add(offileFilePath);
                    }
                    catch (Exception ex)
                    {
                        var storageEx = ex as StorageServerException;
                        groupOperation.AddFailedItem(fileInfo, storageEx != null ? storageEx.ErrorCode : (int)ErrorCodeEnum.InternalFailure);
                    }
                }

                using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_file_set_info_group"))
                {
                    cmd.SetParameter("UserID", SessionRequest.Current.Session.UserID);
                    cmd.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
                    cmd.SetParameter("GroupID", groupOperation.GroupID);
                    cmd.SetParameter("OfflineState", (int)OfflineStateEnum.OFFLINE_STATE_NONE);

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileSqlProcessing))
                        cmd.ExecuteNonQuery();
                }

                // Разблокируем все файлы.
                LockMethods.UnlockGroup(files, LockTypeEnum.Exclusive, false);

                foreach (var offlineFilePath in failedOfflineFiles)
                    DeleteOfflineFile(offlineFilePath);

                groupOperation.CheckResults(Resources.Error_BringOnlineFileGroup);

                LogMethods.LogMessage(
                    EventTypeEnum.Information,
                    WellKnownLogOperations.System.Files.BringFileOnLine.Id,
                    0,
                    groupOperation.Items);
            }
		}

		private static string GetOfflineFilePath(Guid fileID, string fileName)
		{
            string fn = fileName;
            string fgd = fileID.ToString(); // Строка идентификатора файла.
            string fnn = Path.GetFileNameWithoutExtension(fileName);
            string fne = Path.GetExtension(fileName);
            int dirLevelCount = 8; // Количество уровней папок.

            if (string.IsNullOrEmpty(SessionRequest.Current.Base.OfflineFolder))
                throw ExceptionHelper.CreateException(ErrorCodeEnum.InternalFailure, Resources.Err_EmptyOfflineFolderPath);

            // With a 20-character OfflineFolder, the 36-character GUID and three separators,
            // maxLen = 260 - 20 - 36 - 3 = 201, and for the extension ".txt" it drops by 8 + 4 + 1
            // to 188. A 300-character name is cut to 188 for the folder, leaving 0; adding back 8
            // allows an 8-character base name, for 20+1+188+1+36+1+8+4 = 259 characters in all.
            var maxLen = MaxPath - SessionRequest.Current.Base.OfflineFolder.Length - fgd.Length - 3;
            maxLen -= (dirLevelCount + fne.Length + 1);
            if (maxLen <= 0)
                throw ExceptionHelper.CreateException(ErrorCodeEnum.InternalFailure, Resources.Err_LongOfflineFolderPath);

            // A short name is not cut: in the same setting, "report.txt" (10 characters) leaves
            // maxLen = 188 - 10 + 8 = 186, so the base name "report" is kept whole.
            if (maxLen < fn.Length)
                fn = fn.Substring(0, maxLen);
            maxLen -= fn.Length;
            maxLen += dirLevelCount;
            if (maxLen < fnn.Length)
                fnn = fnn.Substring(0, maxLen);

            // Составляем путь к файлу.
            var sb = new StringBuilder(5); // (0-2)+(3)+(*)+(4)
            // Copies of different files with the same name share this name folder, and the GUID
            // folder below it keeps them apart.
            sb.Append(Path.Combine(SessionRequest.Current.Base.OfflineFolder, fn)); // 0
            sb.Append(Path.DirectorySeparatorChar); // 1
            sb.Append(fgd); // 2
            sb.Append(Path.DirectorySeparatorChar); // 3
            sb.Append(fnn); // *
            sb.Append(fne); // 4

            string filePath = sb.ToString();

            // Создаем папки, если их нет.
            DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(filePath));
            if (!dir.Exists)
                dir.Create();

            return filePath;
		}

		/// <summary>
		/// Removes the GUID folder that holds the copy, or the whole name folder when no other GUID
		/// folder sits beneath it, so empty name folders do not accumulate. Every exception is
		/// swallowed, so a missing path, an empty path or a file in use leaves the disk as it is
		/// without failing the caller.
		/// </summary>
		private static void DeleteOfflineFile(string filePath)
		{
            try
            {
                DirectoryInfo dirCur = new DirectoryInfo(Path.GetDirectoryName(filePath));
                DirectoryInfo dirPar = dirCur.Parent;
                // If the name folder holds GUID folders for two files, only this file's GUID
                // folder is deleted. If it holds only this one, the name folder itself is deleted
                // with its contents.
                if (dirPar.GetDirectories().Length > 1)
                    dirCur.Delete(true);
                else
                    dirPar.Delete(true);
            }
            catch
            {
            }
		}

		/// <summary>
		/// Reads state rows for the group's files, one FileStateInfo per row, and gives a row that
		/// is locked or has a pending operation the FileLocked error. Each item is then
		/// access-checked against accessMask: a refused item fails with AccessDenied, which takes
		/// precedence over the lock error, and an item with no error is stored with SetItemInfo.
		/// The returned list includes failed items, so the callers' own status checks see them as
		/// well.
		/// </summary>
		private static List<FileStateInfo> QueryFileGroupState(FileGroupOperationInfo groupOperation, AccessRights accessMask)
		{
            List<FileStateInfo> list = new List<FileStateInfo>();

            using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_file_get_info_group"))
            {
                cmd.SetParameter("GroupID", groupOperation.GroupID);
                using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileSqlProcessing))
                {
                    DataReader rdr = cmd.ExecuteReader(CommandBehavior.SingleResult);
                    while (rdr.Read())
                    {
                        int error = 0;

                        // A pending operation is reported with the same FileLocked code as a lock.
                        if (rdr.GetBoolean("Locked") || rdr.GetBoolean("PendingOperation"))
                            error = (int)ErrorCodeEnum.FileLocked;

                        list.Add(new FileStateInfo(
                            rdr.GetGuid("FileID"),
                            rdr.GetGuid("BinaryID"),
                            rdr.GetGuid("SDID"),
                            rdr.GetString("Name"),
                            rdr.GetInt64("Size"),
                            (ArchiveStateEnum)rdr.GetByte("ArchiveState"),
                            (OfflineStateEnum)rdr.GetByte("OfflineState"),
                            (StorageStateEnum)rdr.GetByte("StorageState"),
                            error));
                    }
                }
            }

            foreach (var item in list)
            {
                SecureObject secObj = new SecureObject(SecureObjectEnum.File, item.ID, Guid.Empty);
                if (!SecurityMethods.AccessCheckObject(secObj, Guid.Empty, accessMask, false))
                    groupOperation.AddFailedItem(item, (int)ErrorCodeEnum.AccessDenied);
                else if (item.Error != (int)ErrorCodeEnum.Success)
                    groupOperation.AddFailedItem(item, item.Error);
                else
                    groupOperation.SetItemInfo(item);
            }

            return list;
		}
    }
}
