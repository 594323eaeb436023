/*
 * Stores and fetches binary payloads for the storage server in two ways: through stored procedures
 * that move bytes as row data, or through a database file stream opened on a path with a
 * transaction context. Every method runs against SessionRequest.Current. Each wraps its whole body
 * in a DataProcessing counter and the database work in a nested DataSqlProcessing counter. For the
 * file-stream route, GetFileStreamPath and GetFileStreamTranContext supply the path and context
 * that ReadFileStreamBinary and WriteFileStreamBinary need. Queries that return no row raise
 * InvalidFile, except the transaction-context query, which raises SQLFailure.
 */
using System;
using System.Text;

using System.Runtime.InteropServices;
using System.IO;

using CalleFen.Platform.StorageServer.Database;
using System.Data;

namespace CalleFen.Platform.StorageServer.Methods
{
    /// <summary>
    /// Holds no state of its own; the connection and timing counters all come from
    /// SessionRequest.Current.
    /// </summary>
    internal static class DataMethods
    {
        #region Binary operations

        public static void CreateBinary(Guid id, string type)
        {
            // The outer counter times the whole call, and the inner one at the execute step times
            // only the database round trip.
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataProcessing))
            using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_binary_create"))
            {
                command.SetParameter("ID", id);
                command.SetParameter("Type", type);
                using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataSqlProcessing))
                    command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The procedure receives the offset and size, so the slice is chosen on the database side,
        /// and the first column of the returned row is copied into the buffer from index 0.
        /// </summary>
        public static int ReadBinary(Guid id, byte[] buffer, int offset, int bytesToRead)
        {
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataProcessing))
            using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_binary_read_data"))
            {
                command.SetParameter("ID", id);
                command.SetParameter("Offset", offset);
                command.SetParameter("Size", bytesToRead);
                using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataSqlProcessing))
                {
                    // SequentialAccess lets the column be read as it streams instead of being
                    // buffered whole, and SingleRow matches the one row read below.
                    DataReader reader = command.ExecuteReader(CommandBehavior.SingleRow | CommandBehavior.SequentialAccess);
                    if (!reader.Read()) throw Helpers.ExceptionHelper.CreateException(ErrorCodeEnum.InvalidFile);
                    // For offset 4096 and bytesToRead 1024, the procedure gets Offset 4096 and
                    // Size 1024, and at most 1024 bytes land in buffer positions 0 to 1023. The
                    // returned value is the count ReadBytes reports, narrowed from long to int.
                    return (int)reader.ReadBytes(0, 0, buffer, 0, bytesToRead);
                }
            }
        }

        public static void WriteBinary(Guid id, byte[] data, int offset, int size)
        {
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataProcessing))
            using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_binary_write_data"))
            {
                command.SetParameter("ID", id);
                command.SetParameter("Offset", offset);
                // Only the first size bytes of data are bound, so the array may be larger than the
                // payload.
                command.SetParameter("Data", data, size);
                using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataSqlProcessing))
                    command.ExecuteNonQuery();
            }
        }

        public static string GetType(Guid id)
        {
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataProcessing))
            using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_binary_get_type"))
            {
                command.SetParameter("ID", id);
                using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataSqlProcessing))
                {
                    // The type comes back as the first column of a single row; a missing row means
                    // the id has no binary record.
                    DataReader reader = command.ExecuteReader(CommandBehavior.SingleRow);
                    if (!reader.Read()) throw Helpers.ExceptionHelper.CreateException(ErrorCodeEnum.InvalidFile);
                    return reader.GetString(0);
                }
            }
        }

        public static void CreateFileStreamBinary(Guid id, string type)
        {
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataProcessing))
            using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_binary_create_stream"))
            {
                command.SetParameter("ID", id);
                command.SetParameter("Type", type);
                using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataSqlProcessing))
                    command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Each call opens and disposes its own stream, so no position carries over between calls.
        /// </summary>
        public static int ReadFileStreamBinary(string path, byte[] tranContext, byte[] buffer, long offset, int bytesToRead)
        {
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataProcessing))
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataSqlProcessing))
            using (DatabaseFileStream stream = new DatabaseFileStream(path, tranContext, DatabaseFileStreamAccess.Read, DatabaseFileStreamOpenOptions.NoFlags))
            {
                // Seeking from the beginning makes offset absolute. It is a long here, unlike the
                // int offset of ReadBinary.
                stream.Seek(offset, SeekOrigin.Begin);
                // This is a single Read, so it returns whatever that call yields, which is not
                // guaranteed to be bytesToRead.
                return stream.Read(buffer, 0, bytesToRead);
            }
        }

        public static void WriteFileStreamBinary(string path, byte[] tranContext, byte[] data, long offset, int size)
        {
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataProcessing))
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataSqlProcessing))
            using (DatabaseFileStream stream = new DatabaseFileStream(path, tranContext, DatabaseFileStreamAccess.Write, DatabaseFileStreamOpenOptions.NoFlags))
            {
                // Write access plus an absolute seek places the first size bytes of data at offset
                // within the stored stream.
                stream.Seek(offset, SeekOrigin.Begin);
                stream.Write(data, 0, size);
            }
        }

        public static string GetFileStreamPath(Guid id)
        {
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataProcessing))
            using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_binary_get_path"))
            {
                command.SetParameter("ID", id);
                using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataSqlProcessing))
                {
                    DataReader reader = command.ExecuteReader(CommandBehavior.SingleRow);
                    if (!reader.Read()) throw Helpers.ExceptionHelper.CreateException(ErrorCodeEnum.InvalidFile);
                    return reader.GetString(0);
                }
            }
        }

        /// <summary>
        /// Takes no id, because the context belongs to the current connection. That is why an empty
        /// result is reported as SQLFailure rather than InvalidFile.
        /// </summary>
        public static byte[] GetFileStreamTranContext()
        {
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataProcessing))
            using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_binary_get_stream_tran_context"))
            {
                using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataSqlProcessing))
                {
                    DataReader reader = command.ExecuteReader(CommandBehavior.SingleRow);
                    if (!reader.Read()) throw Helpers.ExceptionHelper.CreateException(ErrorCodeEnum.SQLFailure);
                    return reader.GetBytes(0);
                }
            }
        }

        /// <summary>
        /// Only the id is sent and no result is read, so any failure surfaces from ExecuteNonQuery
        /// itself.
        /// </summary>
        public static void SetDbStorage(Guid id)
        {
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataProcessing))
            using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_binary_set_db_storage"))
            {
                command.SetParameter("ID", id);
                using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataSqlProcessing))
                    command.ExecuteNonQuery();
            }
        }

        #endregion
    }
}
