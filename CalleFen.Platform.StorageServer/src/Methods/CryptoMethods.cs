/*
 * Runs the crypto stored procedures that add, read, delete, list and describe crypto data kept per
 * object ID, account and data type. Each method works inside the CryptoProcessing counter of the
 * current SessionRequest and prepares its procedure on that request's connection. The procedure
 * itself runs inside the nested CryptoSqlProcessing counter, so SQL time is measured apart from
 * the whole call. Where a method takes an account name, an empty one stands for the current
 * session's account.
 */
namespace CalleFen.Platform.StorageServer.Methods
{
    using System;
    using System.Data;
    using CalleFen.Platform.StorageServer.Constants;
    using CalleFen.Platform.StorageServer.Database;
    using CalleFen.Platform.StorageServer.Helpers;

    internal static class CryptoMethods
    {
        /// <summary>
        /// The crypto ID is created here with Guid.NewGuid rather than by the database, and the
        /// same value is returned once the insert has run.
        /// </summary>
        public static Guid AddObject(Guid objectID, string accountName, Guid representUserID, CryptoDataTypeEnum dataType, string certThumbprint, byte[] data, string description)
        {
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CryptoProcessing))
            {
                var cryptoID = Guid.NewGuid();

                // accountName must not be null, because Length is read directly; an empty string
                // is replaced by the session account.
                if (accountName.Length == 0) accountName = SessionRequest.Current.Session.UserAccount;

                using (var command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_crypto_add"))
                {
                    command.SetParameter("CryptoID", cryptoID);
                    command.SetParameter("ID", objectID);
                    command.SetParameter("AccountName", accountName);
                    command.SetParameter("RepresentUserID", representUserID);
                    command.SetParameter("DataType", (int)dataType);
                    command.SetParameter("Data", data);

                    // Certificate thumbprint and description are sent only when non-empty, so
                    // empty strings leave these parameters unset; both must still be non-null.
                    if (certThumbprint.Length > 0)
                        command.SetParameter("CertThumbprint", certThumbprint);
                    if (description.Length > 0)
                        command.SetParameter("Description", description);

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CryptoSqlProcessing))
                    {
                        command.ExecuteNonQuery();
                    }
                }

                return cryptoID;
            }
        }

        /// <summary>
        /// Reads the bytes in the first column of at most one row for the object, account and data
        /// type, and calls CheckError only after the reader is disposed.
        /// </summary>
        public static byte[] GetObject(Guid objectID, string accountName, CryptoDataTypeEnum dataType)
        {
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CryptoProcessing))
            {
                if (accountName.Length == 0) accountName = SessionRequest.Current.Session.UserAccount;
                byte[] result = null;

                using (var command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_crypto_read"))
                {
                    command.SetParameter("ID", objectID);
                    command.SetParameter("AccountName", accountName);
                    command.SetParameter("DataType", (int)dataType);

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CryptoSqlProcessing))
                    {
                        using (var r = command.ExecuteReader(CommandBehavior.SingleRow))
                        {
                            // When no row matches, an empty array is returned instead of null, so
                            // a missing entry and stored empty data look the same to the caller.
                            result = r.Read() ? r.GetBytes(0) : new byte[0];
                        }
                    }
                    command.CheckError();
                }

                return result;
            }
        }

        /// <summary>
        /// Unlike GetObject, a missing row here is an error: no row for the crypto ID throws
        /// InvalidCryptoObject.
        /// </summary>
        public static byte[] GetObjectByID(Guid cryptoID)
        {
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CryptoProcessing))
            {
                using (var command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_crypto_read_by_id"))
                {
                    command.SetParameter("CryptoID", cryptoID);

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CryptoSqlProcessing))
                    {
                        using (var r = command.ExecuteReader(CommandBehavior.SingleRow))
                        {
                            if (!r.Read()) throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidCryptoObject);

                            return r.GetBytes(0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A non-admin may delete Key data only for their own account; other data types pass
        /// without this check.
        /// </summary>
        public static void DeleteObject(Guid objectID, string accountName, bool deleteAll, CryptoDataTypeEnum dataType)
        {
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CryptoProcessing))
            {
                if (accountName.Length == 0)
                    accountName = SessionRequest.Current.Session.UserAccount;

                if (!SessionRequest.Current.Session.User.IsAdmin && dataType == CryptoDataTypeEnum.Key &&
                    accountName.ToUpperInvariant() != SessionRequest.Current.Session.UserAccount.ToUpperInvariant())
                {
                    throw ExceptionHelper.CreateException(ErrorCodeEnum.IsNotAdmin);
                }

                using (var command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_crypto_delete"))
                {
                    command.SetParameter("ID", objectID);
                    command.SetParameter("AccountName", accountName);
                    command.SetParameter("DataType", (int)dataType);
                    command.SetParameter("DeleteAll", deleteAll);

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CryptoSqlProcessing))
                    {
                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// No permission check is done here; instead, the caller's account and admin flag are
        /// passed to the procedure along with the crypto ID.
        /// </summary>
        public static void DeleteObjectByID(Guid cryptoID)
        {
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CryptoProcessing))
            {
                using (var command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_crypto_delete_by_id"))
                {
                    command.SetParameter("CryptoID", cryptoID);
                    command.SetParameter("CallerAccount", SessionRequest.Current.Session.UserAccount);
                    command.SetParameter("IsAdmin", SessionRequest.Current.Session.User.IsAdmin);

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CryptoSqlProcessing))
                    {
                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// The account is always the session's own, never one supplied by the caller.
        /// RepresentUserID is sent only when not Guid.Empty, and certThumbprint only when neither
        /// null nor empty.
        /// </summary>
        public static string ListObjects(Guid objectID, CryptoDataTypeEnum dataType, Guid representUserID, string certThumbprint)
        {
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CryptoProcessing))
            {
                using (var command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_crypto_list"))
                {
                    command.SetParameter("ID", objectID);
                    command.SetParameter("AccountName", SessionRequest.Current.Session.UserAccount);
                    command.SetParameter("DataType", (int)dataType);

                    if (representUserID != Guid.Empty)
                        command.SetParameter("RepresentUserID", representUserID);
                    if (!string.IsNullOrEmpty(certThumbprint))
                        command.SetParameter("CertThumbprint", certThumbprint);

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CryptoSqlProcessing))
                    {
                        return command.ExecuteXml(true);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the XML produced by the info procedure for a single crypto ID.
        /// </summary>
        public static string GetObjectInfo(Guid cryptoID)
        {
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CryptoProcessing))
            {
                using (var command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_crypto_getinfo"))
                {
                    command.SetParameter("CryptoID", cryptoID);

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CryptoSqlProcessing))
                    {
                        return command.ExecuteXml(true);
                    }
                }
            }
        }
    }
}
