/*
 * Provides numerator operations for the storage server: reading number statuses and IDs, moving
 * the numerator's left and right bounds, reserving numbers and releasing them. Every method
 * follows the same path. It opens a NumeratorProcessing counter on the current SessionRequest,
 * then checks card access on the numerator. It then prepares a stored procedure on the session
 * connection, binds inputs and outputs, runs it inside a nested NumeratorSqlProcessing counter and
 * reads the outputs back. Lookups need READ, bound changes need WRITE, reservations need
 * CREATE_CONTENT and releases need DELETE_CONTENT. Each bound, reserve and release method writes a
 * NumeratorChange log entry only after the procedure returned without throwing.
 */
using System;
using System.Data;
using System.Globalization;

using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.StorageServer.Security;
using CalleFen.Platform.StorageServer.Database;
using CalleFen.Platform.StorageServer.Helpers;

namespace CalleFen.Platform.StorageServer.Methods
{
    /// <summary>
    /// Holds no state of its own; each method takes its connection, session and counters from
    /// SessionRequest.Current at call time.
    /// </summary>
    internal static class NumeratorMethods
    {
        #region Info

        /// <summary>
        /// Получить статус номера по его номеру.
        /// </summary>
        /// <param name="numeratorID">Идентификатор нумератора.</param>
        /// <param name="zoneName">Имя зоны в нумераторе.</param>
        /// <param name="number">Номер.</param>
        /// <returns>Статус номера.</returns>
        public static NumberStatusEnum GetNumberStatus(Guid numeratorID, string zoneName, int number)
        {
            // The outer counter spans the whole call, access check included, while the inner SQL
            // counter wraps only the procedure execution, so database time is measured apart from
            // total time; using disposes both even when an exception is thrown.
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.NumeratorProcessing))
            {
                // Access is checked before any command is prepared, so a caller without READ
                // rights on the numerator card gets InvalidCard and the database is never queried.
                if (!SecurityMethods.AccessCheckCard(numeratorID, AccessRights.READ, false))
                    throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidCard);

                NumberStatusEnum result;

                // The command is disposed at the end of this using block, so the output parameter
                // has to be read inside it.
                using (DatabaseCommand getStatus = SessionRequest.Current.Connection.PrepareProcedure("dvsys_num_get_number_status"))
                {
                    getStatus.SetParameter("NumeratorID", numeratorID);
                    getStatus.SetParameter("Zone", zoneName);
                    getStatus.SetParameter("Number", number);
                    // Status is bound as an Int32 output with no input value; it holds the
                    // procedure's answer only after execution.
                    getStatus.SetParameter("Status", DbType.Int32, ParameterDirection.Output);

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.NumeratorSqlProcessing))
                        getStatus.ExecuteNonQuery();

                    // The integer is cast straight to NumberStatusEnum; a C# enum cast does not
                    // reject an integer with no matching member, so such a value is returned as it
                    // is.
                    result = (NumberStatusEnum)(getStatus.GetInt32Parameter("Status"));
                }
                return result;
            }
        }

        /// <summary>
        /// Получить курсор с записями для перечня номеров со статусами.
        /// </summary>
        /// <param name="numeratorID">Идентификатор нумератора.</param>
        /// <param name="zoneName">Имя зоны номеров в нумераторе.</param>
        /// <param name="firstNumber">Нижняя граница диапазона номеров.</param>
        /// <param name="lastNumber">Верхняя граница диапазона номеров.</param>
        /// <returns>Созданный курсор.</returns>
        public static CursorInfo GetNumbersStatus(Guid numeratorID, string zoneName, int firstNumber, int lastNumber)
        {
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.NumeratorProcessing))
            {
                if (!SecurityMethods.AccessCheckCard(numeratorID, AccessRights.READ, false))
                    throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidCard);

                // The builder gathers the schema and then every row, and turns them into a cursor
                // only at the end, after the command has been disposed.
                CursorBuilder builder = new CursorBuilder();
                using (DatabaseCommand getStatuses = SessionRequest.Current.Connection.PrepareProcedure("dvsys_num_get_numbers_status"))
                {
                    getStatuses.SetParameter("NumeratorID", numeratorID);
                    getStatuses.SetParameter("Zone", zoneName);
                    // No ordering of firstNumber and lastNumber is checked here; both bounds go to
                    // the procedure as given.
                    getStatuses.SetParameter("StartNumber", firstNumber);
                    getStatuses.SetParameter("EndNumber", lastNumber);

                    // The reader is opened inside the SQL counter, so reading the rows counts as
                    // SQL time as well as running the procedure.
                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.NumeratorSqlProcessing))
                    using (DataReader dataReader = getStatuses.ExecuteReader())
                    {
                        // The schema is appended first and only once; if the query returns no
                        // rows, the cursor holds the schema and no rows.
                        builder.AppendSchema(dataReader.GetXmlSchema());

                        while (dataReader.Read())
                        {
                            builder.AppendRow(dataReader.GetXmlData(true));
                        }
                    }
                    // CheckError runs after the reader's using block has closed it, so it comes
                    // after the last row has been read.
                    getStatuses.CheckError();
                }
                return builder.CreateCursorObject();
            }
        }

        /// <summary>
        /// Получить номер по ID.
        /// </summary>
        /// <param name="numeratorID">Идентификатор нумератора.</param>
        /// <param name="zoneName">Имя зоны в нумераторе.</param>
        /// <param name="numberID">Идентификатор номера.</param>
        /// <returns>Номер.</returns>
        public static int GetNumberByID(Guid numeratorID, string zoneName, Guid numberID)
        {
            // Same READ-checked lookup as GetNumberStatus, but keyed by the number's ID, and it
            // returns the number value through the Number output.
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.NumeratorProcessing))
            {
                if (!SecurityMethods.AccessCheckCard(numeratorID, AccessRights.READ, false))
                    throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidCard);

                int number;

                using (DatabaseCommand getNumber = SessionRequest.Current.Connection.PrepareProcedure("dvsys_num_get_number_by_id"))
                {
                    getNumber.SetParameter("NumeratorID", numeratorID);
                    getNumber.SetParameter("Zone", zoneName);
                    getNumber.SetParameter("NumberID", numberID);
                    getNumber.SetParameter("Number", DbType.Int32, ParameterDirection.Output);

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.NumeratorSqlProcessing))
                        getNumber.ExecuteNonQuery();

                    // Read after ExecuteNonQuery and before the command is disposed, which is the
                    // only point where the output is both set and reachable.
                    number = getNumber.GetInt32Parameter("Number");
                }
                return number;
            }
        }

        /// <summary>
        /// Получить ID номера по его имени.
        /// </summary>
        /// <param name="numeratorID">Идентификатор нумератора.</param>
        /// <param name="zoneID">Идентификатор зоны.</param>
        /// <param name="number">Номер.</param>
        /// <returns>Идентификатор номера.</returns>
        public static Guid GetNumberID(Guid numeratorID, Guid zoneID, int number)
        {
            // Unlike the other lookups, the zone here is identified by its ID rather than its
            // name, and the result comes back through the Guid output NumberID.
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.NumeratorProcessing))
            {
                if (!SecurityMethods.AccessCheckCard(numeratorID, AccessRights.READ, false))
                    throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidCard);

                Guid result;

                using (DatabaseCommand getNumberID = SessionRequest.Current.Connection.PrepareProcedure("dvsys_num_get_number_id"))
                {
                    getNumberID.SetParameter("NumeratorID", numeratorID);
                    getNumberID.SetParameter("ZoneID", zoneID);
                    getNumberID.SetParameter("Number", number);
                    getNumberID.SetParameter("NumberID", DbType.Guid, ParameterDirection.Output);

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.NumeratorSqlProcessing))
                        getNumberID.ExecuteNonQuery();

                    result = getNumberID.GetGuidParameter("NumberID");
                }
                return result;
            }
        }

        #endregion

        #region Boundaries

        /// <summary>
        /// Изменить левую границу нумератора.
        /// </summary>
        /// <param name="numeratorID">Идентификатор нумератора.</param>
        /// <param name="newLeftBound">Новая левая граница.</param>
        /// <param name="forceChange">Признак принудительной смены границ.</param>
        public static void ChangeLeftBound(Guid numeratorID, int newLeftBound, bool forceChange)
        {
            // Changing a bound needs WRITE rather than READ rights on the numerator card.
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.NumeratorProcessing))
            {
                if (!SecurityMethods.AccessCheckCard(numeratorID, AccessRights.WRITE, false))
                    throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidCard);

                using (DatabaseCommand changeBound = SessionRequest.Current.Connection.PrepareProcedure("dvsys_num_change_left_bound"))
                {
                    // The caller's user and session IDs are sent with the request, and the
                    // forceChange flag is passed through unchanged.
                    changeBound.SetParameter("UserID", SessionRequest.Current.Session.UserID);
                    changeBound.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
                    changeBound.SetParameter("NumeratorID", numeratorID);
                    changeBound.SetParameter("ForceChange", forceChange);
                    changeBound.SetParameter("NewLeftBound", newLeftBound);

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.NumeratorSqlProcessing))
                        changeBound.ExecuteNonQuery();
                }
                // Logged only after the procedure ran without throwing; the new bound goes in the
                // entry's numeric slot, the numerator ID is passed, and the other Guid slots are
                // Guid.Empty.
                LogMethods.LogMessage(EventTypeEnum.NumeratorChange, WellKnownLogOperations.System.Numerators.NumeratorChangeLeftBound.Id,
                    newLeftBound, Guid.Empty, Guid.Empty, numeratorID, Guid.Empty, null, null);
            }
        }

        /// <summary>
        /// Изменить правую границу нумератора.
        /// </summary>
        /// <param name="numeratorID">Идентификатор нумератора.</param>
        /// <param name="newRightBound">Новая правая граница.</param>
        /// <param name="forceChange">Признак принудительной смены границ.</param>
        public static void ChangeRightBound(Guid numeratorID, int newRightBound, bool forceChange)
        {
            // Mirrors ChangeLeftBound with the same rights check, parameters and logging, but uses
            // its own procedure, the NewRightBound parameter and the right-bound log operation.
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.NumeratorProcessing))
            {
                if (!SecurityMethods.AccessCheckCard(numeratorID, AccessRights.WRITE, false))
                    throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidCard);

                using (DatabaseCommand changeBound = SessionRequest.Current.Connection.PrepareProcedure("dvsys_num_change_right_bound"))
                {
                    changeBound.SetParameter("UserID", SessionRequest.Current.Session.UserID);
                    changeBound.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
                    changeBound.SetParameter("NumeratorID", numeratorID);
                    changeBound.SetParameter("ForceChange", forceChange);
                    changeBound.SetParameter("NewRightBound", newRightBound);

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.NumeratorSqlProcessing))
                        changeBound.ExecuteNonQuery();
                }
                LogMethods.LogMessage(EventTypeEnum.NumeratorChange, WellKnownLogOperations.System.Numerators.NumeratorChangeRightBound.Id,
                    newRightBound, Guid.Empty, Guid.Empty, numeratorID, Guid.Empty, null, null);
            }
        }

        #endregion

        #region Allocate/Release

        /// <summary>
        /// Зарезервировать свободный номер с наименьшим значением в указанной зоне нумератора.
        /// </summary>
        /// <param name="numeratorID">Идентификатор нумератора.</param>
        /// <param name="zoneName">Имя зоны в нумераторе, в которой нужно использовать свободный номер.</param>
        /// <param name="userID">Идентификатор пользователя, который резервирует свободный номер.</param>
        /// <param name="number">Порядковый номер.</param>
        /// <returns>Идентификатор номера.</returns>
        public static Guid GetFirstFree(Guid numeratorID, string zoneName, Guid userID, out int number)
        {
            // Reserving a number needs CREATE_CONTENT on the numerator card.
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.NumeratorProcessing))
            {
                if (!SecurityMethods.AccessCheckCard(numeratorID, AccessRights.CREATE_CONTENT, false))
                    throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidCard);

                Guid numberID;

                using (DatabaseCommand getNumber = SessionRequest.Current.Connection.PrepareProcedure("dvsys_num_get_first_free"))
                {
                    // UserID is the session's own user, while NumUserID below is the userID
                    // argument, the user the number is reserved for; the two can differ.
                    getNumber.SetParameter("UserID", SessionRequest.Current.Session.UserID);
                    getNumber.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
                    getNumber.SetParameter("NumeratorID", numeratorID);
                    getNumber.SetParameter("NumUserID", userID);
                    getNumber.SetParameter("Zone", zoneName);
                    // Both the number and its ID come back as outputs; the number leaves through
                    // the out parameter and the ID is the return value.
                    getNumber.SetParameter("Number", DbType.Int32, ParameterDirection.Output);
                    getNumber.SetParameter("NumberID", DbType.Guid, ParameterDirection.Output);

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.NumeratorSqlProcessing))
                        getNumber.ExecuteNonQuery();

                    number = getNumber.GetInt32Parameter("Number");
                    numberID = getNumber.GetGuidParameter("NumberID");
                }
                // The log entry carries the allocated number, its ID, the numerator and the zone
                // name.
                LogMethods.LogMessage(EventTypeEnum.NumeratorChange, WellKnownLogOperations.System.Numerators.NumeratorAllocateNumber.Id,
                    number, Guid.Empty, numberID, numeratorID, Guid.Empty, zoneName, null);
                return numberID;
            }
        }

        /// <summary>
        /// Зарезервировать свободный номер с наибольшим значением в указанной зоне нумератора.
        /// </summary>
        /// <param name="numeratorID">Идентификатор нумератора.</param>
        /// <param name="zoneName">Имя зоны в нумераторе, в которой нужно использовать свободный номер.</param>
        /// <param name="userID">Идентификатор пользователя, который резервирует свободный номер.</param>
        /// <param name="number">Порядковый номер.</param>
        /// <returns>Идентификатор номера.</returns>
        public static Guid GetLastFree(Guid numeratorID, string zoneName, Guid userID, out int number)
        {
            // Identical to GetFirstFree except that it calls dvsys_num_get_max_free; it logs under
            // the same NumeratorAllocateNumber operation.
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.NumeratorProcessing))
            {
                if (!SecurityMethods.AccessCheckCard(numeratorID, AccessRights.CREATE_CONTENT, false))
                    throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidCard);

                Guid numberID;

                using (DatabaseCommand getNumber = SessionRequest.Current.Connection.PrepareProcedure("dvsys_num_get_max_free"))
                {
                    getNumber.SetParameter("UserID", SessionRequest.Current.Session.UserID);
                    getNumber.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
                    getNumber.SetParameter("NumeratorID", numeratorID);
                    getNumber.SetParameter("NumUserID", userID);
                    getNumber.SetParameter("Zone", zoneName);
                    getNumber.SetParameter("Number", DbType.Int32, ParameterDirection.Output);
                    getNumber.SetParameter("NumberID", DbType.Guid, ParameterDirection.Output);

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.NumeratorSqlProcessing))
                        getNumber.ExecuteNonQuery();

                    number = getNumber.GetInt32Parameter("Number");
                    numberID = getNumber.GetGuidParameter("NumberID");
                }
                LogMethods.LogMessage(EventTypeEnum.NumeratorChange, WellKnownLogOperations.System.Numerators.NumeratorAllocateNumber.Id,
                    number, Guid.Empty, numberID, numeratorID, Guid.Empty, zoneName, null);
                return numberID;
            }
        }

        /// <summary>
        /// Зарезервировать назначенный номер в указанной зоне нумератора.
        /// </summary>
        /// <param name="numeratorID">Идентификатор нумератора.</param>
        /// <param name="zoneName">Имя зоны в нумераторе, в которой нужно использовать резервируемый номер.</param>
        /// <param name="userID">Идентификатор пользователя, который резервирует номер.</param>
        /// <param name="number">Порядковый номер.</param>
        /// <returns>Идентификатор номера.</returns>
        public static Guid AllocateNumber(Guid numeratorID, string zoneName, Guid userID, int number)
        {
            // Here the caller chooses the number, so Number is an input and only NumberID is an
            // output.
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.NumeratorProcessing))
            {
                if (!SecurityMethods.AccessCheckCard(numeratorID, AccessRights.CREATE_CONTENT, false))
                    throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidCard);

                Guid numberID;

                using (DatabaseCommand getNumber = SessionRequest.Current.Connection.PrepareProcedure("dvsys_num_allocate_number"))
                {
                    getNumber.SetParameter("UserID", SessionRequest.Current.Session.UserID);
                    getNumber.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
                    getNumber.SetParameter("NumeratorID", numeratorID);
                    getNumber.SetParameter("NumUserID", userID);
                    getNumber.SetParameter("Zone", zoneName);
                    getNumber.SetParameter("Number", number);
                    getNumber.SetParameter("NumberID", DbType.Guid, ParameterDirection.Output);

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.NumeratorSqlProcessing))
                        getNumber.ExecuteNonQuery();

                    numberID = getNumber.GetGuidParameter("NumberID");
                }
                // The logged number is the requested one passed in, not a value read back from the
                // procedure.
                LogMethods.LogMessage(EventTypeEnum.NumeratorChange, WellKnownLogOperations.System.Numerators.NumeratorAllocateNumber.Id,
                    number, Guid.Empty, numberID, numeratorID, Guid.Empty, zoneName, null);
                return numberID;
            }
        }

        /// <summary>
        /// Зарезервировать диапазон номеров в указанной зоне нумератора.
        /// </summary>
        /// <param name="numeratorID">Идентификатор нумератора.</param>
        /// <param name="zoneName">Имя зоны в нумераторе, в которой нужно использовать резервируемые номера.</param>
        /// <param name="userID">Идентификатор пользователя, который резервирует номер.</param>
        /// <param name="firstNumber">Нижняя граница диапазона номеров.</param>
        /// <param name="lastNumber">Верхняя граница диапазона номеров.</param>
        public static void AllocateNumbers(Guid numeratorID, string zoneName, Guid userID, int firstNumber, int lastNumber)
        {
            // Reserves a whole range in one procedure call and returns no IDs.
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.NumeratorProcessing))
            {
                if (!SecurityMethods.AccessCheckCard(numeratorID, AccessRights.CREATE_CONTENT, false))
                    throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidCard);

                using (DatabaseCommand reserveNumbers = SessionRequest.Current.Connection.PrepareProcedure("dvsys_num_allocate_numbers"))
                {
                    reserveNumbers.SetParameter("UserID", userID);
                    reserveNumbers.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
                    reserveNumbers.SetParameter("NumeratorID", numeratorID);
                    reserveNumbers.SetParameter("Zone", zoneName);
                    reserveNumbers.SetParameter("StartNumber", firstNumber);
                    reserveNumbers.SetParameter("EndNumber", lastNumber);

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.NumeratorSqlProcessing))
                        reserveNumbers.ExecuteNonQuery();
                }
                // A range has no single number, so 0 goes in the numeric slot and both bounds are
                // written as XML; InvariantCulture keeps the number format independent of the
                // current culture, so firstNumber 5 and lastNumber 12 give
                // <Data><Num>5</Num><Num>12</Num></Data>.
                LogMethods.LogMessage(EventTypeEnum.NumeratorChange, WellKnownLogOperations.System.Numerators.NumeratorAllocateNumber.Id,
                    0, Guid.Empty, Guid.Empty, numeratorID, Guid.Empty, zoneName,
                    string.Format(CultureInfo.InvariantCulture, "<Data><Num>{0}</Num><Num>{1}</Num></Data>", firstNumber, lastNumber));
            }
        }

        /// <summary>
        /// Освободить номер по его значению.
        /// </summary>
        /// <param name="numeratorID">Идентификатор нумератора.</param>
        /// <param name="zoneName">Имя зоны в нумераторе.</param>
        /// <param name="number">Номер.</param>
        public static void ReleaseNumber(Guid numeratorID, string zoneName, int number)
        {
            // Releasing needs DELETE_CONTENT, the counterpart of the CREATE_CONTENT right checked
            // when reserving.
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.NumeratorProcessing))
            {
                if (!SecurityMethods.AccessCheckCard(numeratorID, AccessRights.DELETE_CONTENT, false))
                    throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidCard);

                using (DatabaseCommand releaseNumber = SessionRequest.Current.Connection.PrepareProcedure("dvsys_num_release_number"))
                {
                    releaseNumber.SetParameter("UserID", SessionRequest.Current.Session.UserID);
                    releaseNumber.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
                    releaseNumber.SetParameter("NumeratorID", numeratorID);
                    releaseNumber.SetParameter("Zone", zoneName);
                    releaseNumber.SetParameter("Number", number);

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.NumeratorSqlProcessing))
                        releaseNumber.ExecuteNonQuery();
                }
                // Logged under NumeratorReleaseNumber with the released number and the zone name.
                LogMethods.LogMessage(EventTypeEnum.NumeratorChange, WellKnownLogOperations.System.Numerators.NumeratorReleaseNumber.Id,
                    number, Guid.Empty, Guid.Empty, numeratorID, Guid.Empty, zoneName, null);
            }
        }

        /// <summary>
        /// Освободить номер по его ID.
        /// </summary>
        /// <param name="numeratorID">Идентификатор нумератора.</param>
        /// <param name="numberID">Идентификатор номера.</param>
        public static void ReleaseNumberByID(Guid numeratorID, Guid numberID)
        {
            // Release by ID takes no zone name; the number's ID alone identifies it to the
            // procedure.
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.NumeratorProcessing))
            {
                if (!SecurityMethods.AccessCheckCard(numeratorID, AccessRights.DELETE_CONTENT, false))
                    throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidCard);

                using (DatabaseCommand releaseNumber = SessionRequest.Current.Connection.PrepareProcedure("dvsys_num_release_number_id"))
                {
                    releaseNumber.SetParameter("UserID", SessionRequest.Current.Session.UserID);
                    releaseNumber.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
                    releaseNumber.SetParameter("NumeratorID", numeratorID);
                    releaseNumber.SetParameter("NumberID", numberID);

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.NumeratorSqlProcessing))
                        releaseNumber.ExecuteNonQuery();
                }
                // The number value is not available here, so 0 is logged as the number, numberID
                // fills the Guid slot the allocation entries use for it, and the zone name is
                // null.
                LogMethods.LogMessage(EventTypeEnum.NumeratorChange, WellKnownLogOperations.System.Numerators.NumeratorReleaseNumber.Id,
                    0, Guid.Empty, numberID, numeratorID, Guid.Empty, null, null);
            }
        }

        /// <summary>
        /// Освободить номера по границам диапазона.
        /// </summary>
        /// <param name="numeratorID">Идентификатор нумератора.</param>
        /// <param name="zoneName">Имя зоны в нумераторе.</param>
        /// <param name="firstNumber">Нижняя граница диапазона номеров.</param>
        /// <param name="lastNumber">Верхняя граница диапазона номеров.</param>
        public static void ReleaseNumbers(Guid numeratorID, string zoneName, int firstNumber, int lastNumber)
        {
            // Range counterpart of ReleaseNumber; as in AllocateNumbers, the bounds go to the
            // procedure without an ordering check.
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.NumeratorProcessing))
            {
                if (!SecurityMethods.AccessCheckCard(numeratorID, AccessRights.DELETE_CONTENT, false))
                    throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidCard);

                using (DatabaseCommand releaseNumbers = SessionRequest.Current.Connection.PrepareProcedure("dvsys_num_release_numbers"))
                {
                    releaseNumbers.SetParameter("UserID", SessionRequest.Current.Session.UserID);
                    releaseNumbers.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
                    releaseNumbers.SetParameter("NumeratorID", numeratorID);
                    releaseNumbers.SetParameter("Zone", zoneName);
                    releaseNumbers.SetParameter("StartNumber", firstNumber);
                    releaseNumbers.SetParameter("EndNumber", lastNumber);

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.NumeratorSqlProcessing))
                        releaseNumbers.ExecuteNonQuery();
                }
                // Logs the range in the same XML shape as AllocateNumbers, with 0 as the number,
                // so both kinds of range entry read alike.
                LogMethods.LogMessage(EventTypeEnum.NumeratorChange, WellKnownLogOperations.System.Numerators.NumeratorReleaseNumber.Id,
                    0, Guid.Empty, Guid.Empty, numeratorID, Guid.Empty, zoneName,
                    string.Format(CultureInfo.InvariantCulture, "<Data><Num>{0}</Num><Num>{1}</Num></Data>", firstNumber, lastNumber));
            }
        }

        #endregion
    }
}
