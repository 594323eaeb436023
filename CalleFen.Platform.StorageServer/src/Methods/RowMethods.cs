/*
 * Carries out row operations on card sections: existence checks, reading a row's location,
 * hierarchy and data, and adding, moving, copying, updating and deleting rows. Each public method
 * runs inside a DataProcessing counter on SessionRequest.Current and checks rights first through
 * AccessCheckRow or AccessCheckRowParent. It then runs a stored procedure on the session
 * connection, timing the call with a nested DataSqlProcessing counter. For rows that carry their
 * own descriptor, it creates or refreshes security descriptors and then writes an event to the
 * log. The nested RowInfo class loads a row's instance, parents and timestamp lazily with one
 * query, and finds the secure object whose descriptor governs the row.
 */
using System;
using System.Data;
using System.Xml;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using CalleFen.Platform.StorageServer.Database;
using CalleFen.Platform.StorageServer.Metadata;
using CalleFen.Platform.StorageServer.Security;
using CalleFen.Platform.StorageServer.Helpers;
using CalleFen.Platform.Data;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Security.AccessControl;

namespace CalleFen.Platform.StorageServer.Methods
{
	internal static class RowMethods
	{
        #region constants

        /// <summary>
        /// Threshold that SetRowData compares with two values. Against the client version it
        /// decides whether fields absent from the XML are still sent. Against the database version
        /// it decides whether a bit mask of present fields is passed to dvsp_row_set_data.
        /// </summary>
        private const int ImprovedUpdateRowVersion = 1408;

        #endregion //constants

        #region row operations

        /// <summary>
        /// Reports a row as present only if dvsys_row_exists finds it and the caller has READ on
        /// it. The check passes throwIfDenied false, so a denied row returns false, the same as a
        /// missing one.
        /// </summary>
        public static bool Exists(Guid sectionTypeID, Guid rowID)
		{
            // The outer counter spans the whole operation, including access checks. The nested
            // DataSqlProcessing counter around the procedure call times only the database work.
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataProcessing))
            {
                // Выполняем процедуру проверки существования строки
                bool exists;
                using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_row_exists"))
                {
                    command.SetParameter("SectionTypeID", sectionTypeID);
                    command.SetParameter("RowID", rowID);
                    // The output parameter must be declared before execution; its value is read
                    // only after ExecuteNonQuery completes.
                    command.SetParameter("Exists", DbType.Boolean, ParameterDirection.Output);

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataSqlProcessing))
                    {
                        command.ExecuteNonQuery();
                    }

                    exists = command.GetBooleanParameter("Exists");
                }

                // Проверяем права доступа к строке
                if (exists)
                {
                    // The RowInfo is built only for existing rows, because its lazy properties
                    // query the row's location from the database.
                    RowInfo rowInfo = new RowInfo(sectionTypeID, rowID);
                    exists = AccessCheckRow(rowInfo, AccessRights.READ, false);
                }

                // Возвращаем результат
                return exists;
            }
		}

		/// <summary>
		/// Returns the location of a readable row. The access check and the out values share one
		/// RowInfo. The first lazy property read, in the check or below, runs dvsp_row_get_info,
		/// which fills all four values at once, so the rest are not queried again. A denied row
		/// surfaces as InvalidRow.
		/// </summary>
		public static void GetRowInfo(Guid sectionTypeID, Guid rowID, out Guid instanceID, out Guid parentRowID, out Guid parentTreeRowID, out long timeStamp)
		{
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataProcessing))
            {
                // Проверяем права доступа к строке
                RowInfo rowInfo = new RowInfo(sectionTypeID, rowID);
                if (!AccessCheckRow(rowInfo, AccessRights.READ, false))
                    throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidRow);

                // Возвращаем результат запроса
                instanceID = rowInfo.InstanceID;
                parentRowID = rowInfo.ParentRowID;
                parentTreeRowID = rowInfo.ParentTreeRowID;
                timeStamp = rowInfo.TimeStamp;
            }
		}

		/// <summary>
		/// Returns the row's hierarchy as XML after a READ check. The check's boolean result is not
		/// used here, so it takes effect only through throwIfDenied being true.
		/// </summary>
		public static string GetRowHierarchy(Guid sectionTypeID, Guid rowID)
		{
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataProcessing))
            {
                // Проверяем родительские строки на доступ к ним
                RowInfo rowInfo = new RowInfo(sectionTypeID, rowID);
                AccessCheckRow(rowInfo, AccessRights.READ, true);

                // Выполняем запрос
                using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsp_row_get_hierarchy", sectionTypeID))
                {
                    command.SetParameter("RowID", rowID);
                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataSqlProcessing))
                    {
                        return command.ExecuteXml(false);
                    }
                }
            }
		}

		/// <summary>
		/// Finds the row id of a given section within a card instance. Rights are checked on the
		/// card, not on a row, since the row is not known until the procedure returns it in the
		/// RowID output parameter.
		/// </summary>
		public static Guid GetInstanceRowID(Guid instanceID, Guid sectionTypeID)
		{
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataProcessing))
            {
                // Проверяем права доступа к карточке
                SecurityMethods.AccessCheckCard(instanceID, AccessRights.READ, true);

                // Выполняем запрос
                Guid rowID;
                using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_card_get_rowid"))
                {
                    command.SetParameter("InstanceID", instanceID);
                    command.SetParameter("SectionTypeID", sectionTypeID);
                    command.SetParameter("RowID", DbType.Guid, ParameterDirection.Output);

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataSqlProcessing))
                    {
                        command.ExecuteNonQuery();
                    }

                    rowID = command.GetGuidParameter("RowID");
                }

                // Возвращаем результат запроса
                return rowID;
            }
		}

		/// <summary>
		/// Creates a row and returns its id. The RowInfo is built with the caller's instance and
		/// parent ids, so the CREATE_CONTENT check on the parent needs no lookup of a row that does
		/// not exist yet. A row that is its own secure object then receives a copy of its parent's
		/// descriptor.
		/// </summary>
		public static Guid AddRow(Guid sectionTypeID, Guid rowID, Guid instanceID, Guid parentRowID, Guid parentTreeRowID)
		{
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataProcessing))
            {
                // Создаем описание строки
                RowInfo rowInfo = new RowInfo(
                    sectionTypeID,
                    rowID != Guid.Empty ? rowID : Guid.NewGuid(),
                    instanceID, parentRowID, parentTreeRowID
                    );

                // Проверяем наличие прав на создание строки
                AccessCheckRowParent(rowInfo, AccessRights.CREATE_CONTENT, true);

                // Выполняем процедуру добавления строки
                using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsp_row_create", rowInfo.SectionTypeID))
                {
                    command.SetParameter("UserID", SessionRequest.Current.Session.UserID);
                    command.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
                    command.SetParameter("RowID", rowInfo.RowID);
                    command.SetParameter("InstanceID", rowInfo.InstanceID);
                    command.SetParameter("ParentRowID", rowInfo.ParentRowID);
                    command.SetParameter("ParentTreeRowID", rowInfo.ParentTreeRowID);

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataSqlProcessing))
                    {
                        command.ExecuteNonQuery();
                    }
                }

                // Регистрируем объект безопасности в случае необходимости
                if (rowInfo.IsSecureObject)
                {
                    // Копируем дескриптор безопасности родителя
                    SecurityDescriptor descriptor = rowInfo.GetParentDescriptor();

                    // Устанавливаем его новой комнате
                    SecureObject secureObject = new SecureObject(SecureObjectEnum.Room, rowInfo.RowID, rowInfo.SectionTypeID);
                    // Created with the default propagation, unlike MoveRow, which passes
                    // AccessControlPropagation.None.
                    SecurityMethods.CreateObjectSecurityDescriptor(secureObject, descriptor.RawSecurityDescriptor);
                }

                // Регистрируем операцию в журнале событий в случае необходимости
                LogMethods.LogMessage(
                    EventTypeEnum.Information,
                    WellKnownLogOperations.System.Rows.AddRow.Id,
                    0, rowInfo.SectionTypeID, rowInfo.RowID, rowInfo.InstanceID, Guid.Empty,
                    null, null
                    );

                // Возвращаем номер добавленной строки
                return rowInfo.RowID;
            }
		}

		/// <summary>
		/// Moves a row within its card. It needs DELETE_CONTENT on the old parent and
		/// CREATE_CONTENT on the new one, both checked before the move. dvsp_row_move is given no
		/// instance id, so the destination RowInfo reuses the source's InstanceID.
		/// </summary>
		public static void MoveRow(Guid sectionTypeID, Guid rowID, Guid newParentRowID, Guid newParentTreeRowID)
		{
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataProcessing))
            {
                // Проверяем права на удаление строки из текущего расположения
                RowInfo srcRowInfo = new RowInfo(sectionTypeID, rowID);
                AccessCheckRowParent(srcRowInfo, AccessRights.DELETE_CONTENT, true);

                // Проверяем права на создание строки в новом расположении
                RowInfo dstRowInfo = new RowInfo(sectionTypeID, rowID, srcRowInfo.InstanceID, newParentRowID, newParentTreeRowID);
                AccessCheckRowParent(dstRowInfo, AccessRights.CREATE_CONTENT, true);

                // Выполняем запрос
                using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsp_row_move", srcRowInfo.SectionTypeID))
                {
                    command.SetParameter("UserID", SessionRequest.Current.Session.UserID);
                    command.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
                    command.SetParameter("RowID", srcRowInfo.RowID);
                    command.SetParameter("NewParentRowID", dstRowInfo.ParentRowID);
                    command.SetParameter("NewParentTreeRowID", dstRowInfo.ParentTreeRowID);

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataSqlProcessing))
                    {
                        command.ExecuteNonQuery();
                    }
                }

                // Обновляем дескриптор безопасности перемещенной строке, если это объект безопасности
                if (dstRowInfo.IsSecureObject)
                {
                    // Копируем дескриптор безопасности родителя
                    SecurityDescriptor descriptor = dstRowInfo.GetParentDescriptor(true);

                    // Устанавливаем его перемещаемой строке
                    SecureObject secureObject = new SecureObject(SecureObjectEnum.Room, srcRowInfo.RowID, srcRowInfo.SectionTypeID);
                    // The moved row gets the new parent's descriptor with propagation None.
                    SecurityMethods.CreateObjectSecurityDescriptor(secureObject, descriptor.RawSecurityDescriptor, AccessControlPropagation.None);
                }
                else if (srcRowInfo.ParentRowID != dstRowInfo.ParentRowID)
                {
                    // Обновляем номера закрепленных элементов
                    SecureObject secureObject = dstRowInfo.GetParentSecureObject();
                    if (secureObject != null)
                    {
                        SecurityDescriptor descriptor = SecurityMethods.GetObjectSecurityDescriptor(secureObject);
                        SecurityMethods.SetObjectSecurityDescriptor(secureObject, descriptor.RawSecurityDescriptor, AccessControlPropagation.None);
                    }
                }

                // Регистрируем операцию перемещения в журнале событий
                LogMethods.LogMessage(
                    EventTypeEnum.Information,
                    WellKnownLogOperations.System.Rows.MoveRow.Id,
                    0, srcRowInfo.SectionTypeID, srcRowInfo.RowID, srcRowInfo.InstanceID, Guid.Empty,
                    null, null
                    );
            }
		}

		/// <summary>
		/// Copies a row, optionally into another card instance, and returns the new row's id. The
		/// source needs READ and COPY together in one mask, and the destination parent needs
		/// CREATE_CONTENT. The log entry records the source ids plus the new row id.
		/// </summary>
		public static Guid CopyRow(Guid sectionTypeID, Guid rowID, Guid newRowID, Guid newInstanceID, Guid newParentRowID, Guid newParentTreeRowID)
		{
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataProcessing))
            {
                // Проверяем права на чтение строки
                RowInfo srcRowInfo = new RowInfo(sectionTypeID, rowID);
                AccessCheckRow(srcRowInfo, AccessRights.READ | AccessRights.COPY, true);

                // Проверяем права на создание строки в новом расположении
                RowInfo dstRowInfo = new RowInfo(
                    sectionTypeID,
                    newRowID != Guid.Empty ? newRowID : Guid.NewGuid(),
                    newInstanceID, newParentRowID, newParentTreeRowID
                    );

                // Проверяем права на создание строки
                AccessCheckRowParent(dstRowInfo, AccessRights.CREATE_CONTENT, true);

                // Выполняем запрос
                using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsp_row_copy", dstRowInfo.SectionTypeID))
                {
                    command.SetParameter("UserID", SessionRequest.Current.Session.UserID);
                    command.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
                    command.SetParameter("RowID", srcRowInfo.RowID);
                    command.SetParameter("NewInstanceID", dstRowInfo.InstanceID);
                    command.SetParameter("NewParentRowID", dstRowInfo.ParentRowID);
                    command.SetParameter("NewParentTreeRowID", dstRowInfo.ParentTreeRowID);
                    command.SetParameter("NewRowID", dstRowInfo.RowID);

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataSqlProcessing))
                    {
                        command.ExecuteNonQuery();
                    }
                }

                // Обновляем дескриптор безопасности копии строке, если это объект безопасности
                if (dstRowInfo.IsSecureObject)
                {
                    // Копируем дескриптор безопасности родителя
                    SecurityDescriptor descriptor = dstRowInfo.GetParentDescriptor(true);

                    // Проверяем, был ли уже скопирован дескриптор
                    SecureObject secureObject = new SecureObject(SecureObjectEnum.Room, dstRowInfo.RowID, dstRowInfo.SectionTypeID);
                    // The copy procedure may already have attached a descriptor to the new row. An
                    // empty id means none exists, so a descriptor is created with default
                    // propagation; otherwise it is re-created with propagation None.
                    Guid descriptorID = SecurityMethods.GetObjectSecurityDescriptorId(secureObject);
                    if (descriptorID == Guid.Empty)
                    {
                        // Устанавливаем его новой строке
                        SecurityMethods.CreateObjectSecurityDescriptor(secureObject, descriptor.RawSecurityDescriptor);
                    }
                    else
                    {
                        // Обновляем ссылку на дескриптор безопасности
                        SecurityMethods.CreateObjectSecurityDescriptor(secureObject, descriptor.RawSecurityDescriptor, AccessControlPropagation.None);
                    }
                }
                else if (srcRowInfo.ParentRowID != dstRowInfo.ParentRowID)
                {
                    // Обновляем номера закрепленных элементов
                    SecureObject secureObject = dstRowInfo.GetParentSecureObject();
                    if (secureObject != null)
                    {
                        SecurityDescriptor descriptor = SecurityMethods.GetObjectSecurityDescriptor(secureObject);
                        // Unlike the matching step in MoveRow, this uses the overload without a
                        // propagation argument.
                        SecurityMethods.SetObjectSecurityDescriptor(secureObject, descriptor.RawSecurityDescriptor);
                    }
                }

                // Регистрируем операцию копирования в журнале событий
                LogMethods.LogMessage(
                    EventTypeEnum.Information,
                    WellKnownLogOperations.System.Rows.CopyRow.Id,
                    0, srcRowInfo.SectionTypeID, srcRowInfo.RowID, srcRowInfo.InstanceID, dstRowInfo.RowID,
                    null, null
                    );

                // Возвращаем идентификатор новой строки
                return dstRowInfo.RowID;
            }
		}

		/// <summary>
		/// Deletes a row after several checks. It confirms the row exists and is readable, then
		/// checks delete rights on the row or its parent. It rejects locked descendants and checks
		/// DELETE on descendant secured rows and on dependent cards. Only then does it log, delete
		/// and remove the listed cards.
		/// </summary>
		public static void DeleteRow(Guid sectionTypeID, Guid rowID, bool permanent)
		{
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataProcessing))
            {
                // Проверяем наличие строки
                if (!Exists(sectionTypeID, rowID))
                    throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidRow);

                // Проверяем наличие прав на удаление строки
                RowInfo rowInfo = new RowInfo(sectionTypeID, rowID);
                // For a row that is not its own secure object, AccessCheckRow maps DELETE to
                // DELETE_CONTENT on the parent descriptor, so the fallback repeats that check but
                // throws. For a secured row, the fallback lets DELETE_CONTENT on the parent stand
                // in for DELETE on the row.
                bool rowPermission = AccessCheckRow(rowInfo, AccessRights.DELETE, false);
                if (!rowPermission)
                    AccessCheckRowParent(rowInfo, AccessRights.DELETE_CONTENT, true);

                // Определяем - разделы этого типа могут быть закреплены
                Card card = ((CardObject)rowInfo.Section).GetParent<Card>();
                // checkSecurity is the inverse of RowInfo.IsSecureObject: it is true when the card
                // or the section has SimpleSecurity.
                bool checkSecurity = (card.CardFlags & CardFlags.SimpleSecurity) != 0;
                if (!checkSecurity)
                    checkSecurity = (rowInfo.Section.SectionFlags & SectionFlags.SimpleSecurity) != 0;

                // Выполняем запрос
                IList<Guid> cardIds = null;
                IList<SecureObject> secureObjects = null;
                // dvsp_row_check_delete returns two result sets. The first holds descendant rows
                // with RowID, SectionTypeID and SDID; the second holds InstanceID values of cards.
                // It also sets the LockedChildren output.
                using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsp_row_check_delete", sectionTypeID))
                {
                    command.SetParameter("UserID", SessionRequest.Current.Session.UserID);
                    command.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
                    command.SetParameter("RowID", rowID);
                    command.SetParameter("LockedChildren", DbType.Boolean, ParameterDirection.Output);

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataSqlProcessing))
                    {
                        DataReader reader = command.ExecuteReader();

                        // Получаем список потенциально закрепленных элементов
                        if (!checkSecurity)
                        {
                            secureObjects = new List<SecureObject>();
                            while (reader.Read())
                            {
                                SecureObject secureObject = new SecureObject(SecureObjectEnum.Room, reader.GetGuid("RowID"), reader.GetGuid("SectionTypeID"));
                                secureObject.DescriptorId = reader.GetGuid("SDID");
                                secureObjects.Add(secureObject);
                            }
                        }

                        // Получаем перечень идентификаторов закрепленных карточек
                        if (reader.NextResult())
                            cardIds = reader.GetGuidList("InstanceID");
                    }

                    // CheckError and the LockedChildren output come after the reader block, once
                    // the result sets have been consumed.
                    command.CheckError();

                    // A locked descendant aborts the delete before any further rights checks,
                    // logging or deletion.
                    if (command.GetBooleanParameter("LockedChildren"))
                        throw ExceptionHelper.CreateException(ErrorCodeEnum.ObjectLocked);
                }

                // Проверяем права в отношении потенциально закрепленных элементов
                bool contentPermission = AccessCheckRow(rowInfo, AccessRights.DELETE_CONTENT, false);
                // Callers without DELETE_CONTENT on the row must hold DELETE on every descendant
                // row that has its own descriptor.
                if (!contentPermission && secureObjects != null)
                {
                    List<SecureObject> secureObjectsDescriptors = new List<SecureObject>();
                    foreach (SecureObject secureObject in secureObjects)
                    {
                        // Descendants whose SDID is empty have no descriptor of their own and are
                        // left out of the check.
                        if (secureObject.DescriptorId != Guid.Empty)
                            secureObjectsDescriptors.Add(secureObject);
                    }

                    SecurityMethods.AccessCheckObjects(secureObjectsDescriptors, AccessRights.DELETE, true);
                }

                // Проверяем права в отношении закрепленных карточек
                if (cardIds != null)
                {
                    List<SecureObject> cardDescriptors = new List<SecureObject>();                    
                    foreach (Guid cardId in cardIds)
                    {
                        Guid descriptorId;
                        CardStateEnum cardState = CardMethods.GetState(cardId, out descriptorId);
                        // Administrators skip the check for cards whose state is not Normal; every
                        // other case is checked. For example, an admin deleting a row linked to a
                        // card in another state is not checked on that card, but the card is still
                        // passed to DeleteCards below.
                        if (cardState != CardStateEnum.Normal && SessionRequest.Current.Session.User.IsAdmin)
                            continue;

                        SecureObject secureObject = new SecureObject(SecureObjectEnum.Card, cardId, Guid.Empty);
                        secureObject.DescriptorId = descriptorId;
                        cardDescriptors.Add(secureObject);
                    }

                    // The list can be empty if every card was skipped.
                    SecurityMethods.AccessCheckObjects(cardDescriptors, AccessRights.DELETE, true);
                }

                // Регистрируем операцию в журнале событий
                LogMethods.LogMessage(
                    EventTypeEnum.Information,
                    WellKnownLogOperations.System.Rows.DeleteRow.Id,
                    0, sectionTypeID, rowID, Guid.Empty, Guid.Empty, null, null
                    );

                // Выполняем запрос на удаление строки, если требуется удаление без возможности восстановления
                if (permanent)
                {
                    using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsp_row_delete", sectionTypeID))
                    {
                        command.SetParameter("UserID", SessionRequest.Current.Session.UserID);
                        command.SetParameter("RowID", rowID);

                        using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataSqlProcessing))
                        {
                            command.ExecuteNonQuery();
                        }
                    }
                }

                // Удаляем карточки, имеющие закрепления
                if (cardIds != null)
                    CardMethods.DeleteCards(Guid.Empty, cardIds, permanent);
            }
		}

		/// <summary>
		/// Runs the command built by PrepareGetRowDataCommand, which also does the READ check, and
		/// disposes it after reading the XML.
		/// </summary>
		public static string GetRowData(Guid sectionTypeID, Guid rowID, Guid instanceID)
		{
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataProcessing))
            {
                using (DatabaseCommand command = PrepareGetRowDataCommand(sectionTypeID, rowID, instanceID))
                {
                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataSqlProcessing))
                    {
                        return command.ExecuteXml(false);
                    }
                }
            }
		}

        /// <summary>
        /// Checks READ and returns a prepared, unexecuted dvsp_row_get_data command that the caller
        /// owns and must dispose. The counter here closes before the command runs, so execution
        /// time falls under the caller's counters.
        /// </summary>
        public static DatabaseCommand PrepareGetRowDataCommand(Guid sectionTypeID, Guid rowID, Guid instanceID)
        {
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataProcessing))
            {
                // Проверяем права доступа к строке
                RowInfo rowInfo = new RowInfo(sectionTypeID, rowID);
                AccessCheckRow(rowInfo, AccessRights.READ, true);

                // Выполняем запрос
                DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsp_row_get_data", sectionTypeID);
                command.SetParameter("UserID", SessionRequest.Current.Session.UserID);
                command.SetParameter("RowID", rowID);
                // An empty instanceID leaves InstanceID declared as a Guid input without a value
                // instead of passing Guid.Empty.
                if (instanceID != Guid.Empty)
                    command.SetParameter("InstanceID", instanceID);
                else
                    command.SetParameter("InstanceID", DbType.Guid, ParameterDirection.Input);
                return command;
            }
        }

		/// <summary>
		/// Updates a row from XML after a WRITE check. The XML is parsed into one entry per section
		/// field in the section's order. The loop sets parameters, log entries, a presence mask and
		/// card links, then the procedure runs and the changed values are logged as XML.
		/// </summary>
		public static void SetRowData(Guid sectionTypeID, Guid rowID, string rowData)
		{
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataProcessing))
            {
                // Проверяем права доступа к строке
                RowInfo rowInfo = new RowInfo(sectionTypeID, rowID);
                AccessCheckRow(rowInfo, AccessRights.WRITE, true);

                // Разбираем XML с описанием свойств
                CardSection sectionType = SessionRequest.Current.Base.CardDefs.GetSection(sectionTypeID);
                // For example, a client below the threshold gives reduced true. Then every field,
                // present or absent, goes through the loop body instead of being skipped.
                bool reduced = SessionRequest.Current.Session.ClientVersion < ImprovedUpdateRowVersion;
                bool maskSupported = SessionRequest.Current.Session.Base.Version >= ImprovedUpdateRowVersion;
                IList<RowFieldData> rowFields = ParseRowData(sectionType, rowData);

                // Создаем событие журнала изменений для регистрации в журнале событий
                LogEventData eventData = new LogEventData();

                // Выполняем запрос
                BitArray bitMask = new BitArray(rowFields.Count);
                using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsp_row_set_data", sectionTypeID))
                {
                    command.SetParameter("UserID", SessionRequest.Current.Session.UserID);
                    command.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
                    command.SetParameter("RowID", rowID);

                    for (int i = 0; i < rowFields.Count; i++)
                    {
                        // The presence bit is recorded before the skip, so an absent field still
                        // leaves a 0 in the mask.
                        bitMask[i] = rowFields[i].Present;
                        if (!reduced && !rowFields[i].Present)
                            continue;

                        // Устанавливаем параметры запроса
                        if (rowFields[i].Value != null)
                        {
                            command.SetParameter(
                                rowFields[i].Field.Name, 
                                rowFields[i].ValueType, ParameterDirection.Input, 0, 
                                rowFields[i].Value
                                );

                            eventData.AddDataEntry(new LogEventDataEntry()
                            {
                                Name = rowFields[i].Field.Name,
                                Type = rowFields[i].ValueType.ToString(),
                                Value = rowFields[i].Value.ToString()
                            });
                        }

                        // Создаем связь с карточкой, при необходимости
                        if (SchemaHelper.HoldLink(rowFields[i].Field))
                        {
                            Guid instanceID; LinkType linkType;
                            // Reads the card the row currently links to through this field, if
                            // any.
                            LinkMethods.GetLinkValue(rowID, rowFields[i].Field.Id, out instanceID, out linkType);

                            // A non-null value of a link field is cast to Guid. For example, an
                            // old target A with new B deletes A and links B. A with null only
                            // deletes. No old link with B only creates. An equal old and new
                            // target does nothing.
                            Guid newInstanceID = rowFields[i].Value != null ? (Guid)rowFields[i].Value : Guid.Empty;
                            if (newInstanceID != instanceID)
                            {
                                // Удаляем существующую связь
                                if (instanceID != Guid.Empty)
                                    LinkMethods.DeleteLink(rowID, rowFields[i].Field.Id);
                                
                                // Создаем новую связь
                                if (newInstanceID != Guid.Empty)
                                {
                                    LinkType newLinkType = rowFields[i].Field.LinkType;
                                    // rowInfo.InstanceID loads the row's location lazily if the
                                    // WRITE check did not.
                                    LinkMethods.CreateLink(rowID, rowFields[i].Field.Id, sectionTypeID, rowInfo.InstanceID, newInstanceID, newLinkType);
                                }
                            }
                        }
                    }

                    // Заполняем битовую маску установки значений
                    if (maskSupported)
                    {
                        // The array holds ceil(count/8) bytes; 13 fields give 13/8 = 1 plus 1 for
                        // the remainder 5, so 2 bytes, and 16 fields give exactly 2.
                        // BitArray.CopyTo puts bit i into byte i/8 at bit position i%8, lowest bit
                        // first.
                        byte[] byteArray = new byte[rowFields.Count / 8 + ((rowFields.Count & 7) == 0 ? 0 : 1)];
                        bitMask.CopyTo(byteArray, 0);
                        command.SetParameter("BitMask", byteArray);
                    }

                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataSqlProcessing))
                    {
                        command.ExecuteNonQuery();
                    }
                }

                // The using block disposes the writer, which flushes it into the builder before
                // ToString is called.
                StringBuilder eventDataText = new StringBuilder();
                using (XmlWriter xmlWriter = XmlWriter.Create(eventDataText))
                {
                    eventData.Save(xmlWriter);
                }

                // Регистрируем операцию в журнале событий
                LogMethods.LogMessage(
                    EventTypeEnum.Information,
                    WellKnownLogOperations.System.Rows.UpdateRow.Id,
                    0, sectionTypeID, rowID, Guid.Empty, Guid.Empty, null, eventDataText.ToString()
                    );
            }
		}

        /// <summary>
        /// Turns the update XML into one RowFieldData per field of the section, whether or not the
        /// XML mentions that field.
        /// </summary>
        private static IList<RowFieldData> ParseRowData(CardSection sectionType, string rowData)
        {
            // Загружаем XML-описание с данными
            XmlDocument doc = new XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities referenced by the
            // XML.
            doc.XmlResolver = null;
            doc.LoadXml(rowData);

            // Получаем описание текущей строки
            XmlElement rowElement = doc.DocumentElement["row"];

            // Проверяем наличие описания строки
            if (rowElement == null)
                throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidRowFormat);

            // Извлекаем описание каждого поля
            List<RowFieldData> rowFieldDataCollection = new List<RowFieldData>();
            // Entries follow sectionType.Fields order, and SetRowData relies on this index
            // matching its bit mask.
            foreach (SectionField sectionField in sectionType.Fields)
            {
                RowFieldData rowFieldData = new RowFieldData();
                rowFieldData.Field = sectionField;
                // ParseValue's return value becomes Present. ValueType and Value are written
                // through out directly, which works because they are fields, not properties.
                rowFieldData.Present = SchemaHelper.ParseValue(sectionField, rowElement, out rowFieldData.ValueType, out rowFieldData.Value);

                rowFieldDataCollection.Add(rowFieldData);
            }
            return rowFieldDataCollection;
        }

        #endregion //row operations

        #region support members

        public static bool AccessCheckRow(RowInfo rowInfo, AccessRights accessMask, bool throwIfDenied)
        {
            //
            // Функция проверяет доступ к строке. Следующие правила справедливы при проверке доступа к строке:
            // 
            // Если строка закреплена, то операции проверяются непосредственно по дескриптору
            // безопасности закрепленного элемента.
            //
            // Если строка не закреплена, то выполняем проверку дескриптора безопасности
            // закрепленного родительского элемента. Операция WRITE над строкой записи проверяет права доступа
            // CREATE_CONTENT над родителем. Операция DELETE проверяется в отношение права DELETE_CONTENT

            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataProcessing))
            {
                // Проверяем права в отношении непосредственно строки
                if (rowInfo.IsSecureObject)
                    return SecurityMethods.AccessCheckRow(rowInfo.RowID, rowInfo.SectionTypeID, accessMask, throwIfDenied);

                // Проверяем родительский элемент
                SecurityDescriptor descriptor = rowInfo.GetParentDescriptor();

                // Заменяем операции
                if ((accessMask & AccessRights.WRITE) != 0)
                {
                    accessMask &= ~AccessRights.WRITE;
                    accessMask |= AccessRights.CREATE_CONTENT;
                }

                if ((accessMask & AccessRights.DELETE) != 0)
                {
                    accessMask &= ~AccessRights.DELETE;
                    accessMask |= AccessRights.DELETE_CONTENT;
                }

                // Выполняем проверку
                return SecurityMethods.AccessCheck(WellKnownSecurityClass.Card, descriptor.RawSecurityDescriptor, accessMask, throwIfDenied);
            }
        }

        /// <summary>
        /// Checks the mask against the governing parent's descriptor as given, with no remapping
        /// and regardless of whether the row is itself secured. It is used for creating rows, which
        /// may not exist yet, and for moving or deleting content within a parent.
        /// </summary>
        public static bool AccessCheckRowParent(RowInfo rowInfo, AccessRights accessMask, bool throwIfDenied)
        {
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataProcessing))
            {
                // Проверяем родительский элемент
                SecurityDescriptor descriptor = rowInfo.GetParentDescriptor();

                // Выполняем проверку
                return SecurityMethods.AccessCheck(WellKnownSecurityClass.Card, descriptor.RawSecurityDescriptor, accessMask, throwIfDenied);
            }
        }

        #endregion //support members

        #region RowInfo

        /// <summary>
        /// Holds a row's identity and a lazily loaded location: instance, parent row, parent tree
        /// row and timestamp. It works out which secure object governs the row. Values not yet
        /// known carry sentinels, and the first read of any of them calls ReadRowInfo, which fills
        /// all four.
        /// </summary>
        public sealed class RowInfo : ICloneable
        {
            #region constants

            /// <summary>
            /// A fixed non-empty marker meaning "not loaded". Guid.Empty cannot serve, because
            /// empty parent ids are real values meaning no parent.
            /// </summary>
            private static readonly Guid UnknownGuid = new Guid("00000000-0000-0000-0000-000000000003");

            #endregion //constants

            #region fields

            private Guid m_sectionTypeID;
            private Guid m_rowID;
            private Guid m_instanceID;
            private Guid m_parentRowID;
            private Guid m_parentTreeRowID;
            /// <summary>
            /// -1 marks the timestamp as not loaded.
            /// </summary>
            private long m_timeStamp;

            #endregion //fields

            /// <summary>
            /// Only identity is known; the instance, parents and timestamp are loaded on first use.
            /// </summary>
            public RowInfo(Guid sectionTypeID, Guid rowID)
                : this(sectionTypeID, rowID, UnknownGuid, UnknownGuid, UnknownGuid, -1) { }

            /// <summary>
            /// For locations supplied by the caller, such as a row about to be created, a copy
            /// destination or a move target. These values are used without a query, while the
            /// timestamp stays unloaded.
            /// </summary>
            public RowInfo(Guid sectionTypeID, Guid rowID, Guid instanceID, Guid parentRowID, Guid parentTreeRowID)
                : this(sectionTypeID, rowID, instanceID, parentRowID, parentTreeRowID, -1) { }

            public RowInfo(Guid sectionTypeID, Guid rowID, Guid instanceID, Guid parentRowID, Guid parentTreeRowID, long timeStamp)
            {
                m_sectionTypeID = sectionTypeID;
                m_rowID = rowID;
                m_instanceID = instanceID;
                m_parentRowID = parentRowID;
                m_parentTreeRowID = parentTreeRowID;
                m_timeStamp = timeStamp;
            }

            #region properties

            public Guid SectionTypeID { get { return m_sectionTypeID; } }

            public Guid RowID { get { return m_rowID; } }

            public Guid InstanceID
            {
                get
                {
                    if (m_instanceID == UnknownGuid)
                        ReadRowInfo();
                    return m_instanceID;
                }
            }

            public Guid ParentRowID
            {
                get
                {
                    if (m_parentRowID == UnknownGuid)
                        ReadRowInfo();
                    return m_parentRowID;
                }
            }

            public Guid ParentTreeRowID
            {
                get
                {
                    if (m_parentTreeRowID == UnknownGuid)
                        ReadRowInfo();
                    return m_parentTreeRowID;
                }
            }

            public long TimeStamp
            {
                get
                {
                    if (m_timeStamp == -1)
                        ReadRowInfo();
                    return m_timeStamp;
                }
            }

            /// <summary>
            /// Looked up from the card definitions on every access; nothing is cached in the
            /// instance.
            /// </summary>
            public CardSection Section
            {
                get { return SessionRequest.Current.Base.CardDefs.GetSection(m_sectionTypeID); }
            }

            /// <summary>
            /// A row is its own secure object only when neither the card type nor the section has
            /// SimpleSecurity. Either flag makes it inherit from a parent.
            /// </summary>
            public bool IsSecureObject
            {
                get
                {
                    // Определяем - разделы этого типа могут быть закреплены
                    Card card = Section.GetParent<Card>();
                    bool result = (card.CardFlags & CardFlags.SimpleSecurity) != 0;
                    if (!result)
                        result = (Section.SectionFlags & SectionFlags.SimpleSecurity) != 0;
                    return !result;
                }
            }

            #endregion //properties

            #region support members

            public SecureObject GetParentSecureObject()
            {
                return GetParentSecureObject(false);
            }

            /// <summary>
            /// Finds the nearest secure object above the row. A card with SimpleSecurity skips
            /// straight to the card-or-null step. Otherwise a non-empty ParentTreeRowID in a
            /// section without SimpleSecurity gives that tree parent as a room of this section.
            /// Otherwise the walk goes up through parent sections until one without SimpleSecurity
            /// is found.
            /// </summary>
            public SecureObject GetParentSecureObject(bool upToCard)
            {                
                // Принимаем решение - можно ли закреплять элементы в текущем разделе
                Card card = Section.GetParent<Card>();
                bool result = (card.CardFlags & CardFlags.SimpleSecurity) != 0;
                if (!result)
                {
                    // Проверяем - осуществляется ли вставка в строки раздела, в котором уже есть строки
                    if (ParentTreeRowID != Guid.Empty && (Section.SectionFlags & SectionFlags.SimpleSecurity) == 0)
                        return new SecureObject(SecureObjectEnum.Room, ParentTreeRowID, SectionTypeID);

                    // The walk uses a clone so this instance's loaded values stay as they are;
                    // sentinels copied into the clone are loaded on its own first read.
                    RowInfo parentInfo = Clone();
                    // Each step builds a RowInfo for the parent row in the parent section, whose
                    // own ParentRowID then costs a query. The walk stops at the top section or at
                    // an empty parent id. For example, with a row in C, a parent section B with
                    // SimpleSecurity and a grandparent A without it, B is skipped and the room
                    // returned is the B row's parent in A.
                    for (CardSection parentType = parentInfo.Section.GetParent<CardSection>(); parentType != null && parentInfo.ParentRowID != Guid.Empty;
                        parentInfo = new RowInfo(parentType.Id, parentInfo.ParentRowID), parentType = parentInfo.Section.GetParent<CardSection>())
                    {
                        if ((parentType.SectionFlags & SectionFlags.SimpleSecurity) == 0)
                            return new SecureObject(SecureObjectEnum.Room, parentInfo.ParentRowID, parentType.Id);
                    }
                }

                // Возвращаем объект безопасности карточки или null
                if (upToCard)
                    return new SecureObject(SecureObjectEnum.Card, InstanceID, Guid.Empty);
                return null;
            }

            public SecurityDescriptor GetParentDescriptor()
            {
                return GetParentDescriptor(true);
            }

            /// <summary>
            /// Returns null only when upToCard is false and no secured row is found above.
            /// </summary>
            public SecurityDescriptor GetParentDescriptor(bool upToCard)
            {
                // Возвращаем дескриптор безопасности родителя или null
                SecureObject secureObject = GetParentSecureObject(upToCard);
                if (secureObject != null)
                    return SecurityMethods.GetObjectSecurityDescriptor(secureObject);
                return null;
            }

            /// <summary>
            /// Runs dvsp_row_get_info and overwrites all four location values, including any
            /// supplied through a constructor.
            /// </summary>
            private void ReadRowInfo()
            {
                using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsp_row_get_info", m_sectionTypeID))
                {
                    command.SetParameter("RowID", m_rowID);
                    command.SetParameter("ParentTreeRowID", DbType.Guid, ParameterDirection.Output);
                    command.SetParameter("ParentRowID", DbType.Guid, ParameterDirection.Output);
                    command.SetParameter("InstanceID", DbType.Guid, ParameterDirection.Output);
                    command.SetParameter("Timestamp", DbType.Int64, ParameterDirection.Output);
                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.DataSqlProcessing))
                    {
                        command.ExecuteNonQuery();
                    }

                    m_instanceID = command.GetGuidParameter("InstanceID");
                    m_parentRowID = command.GetGuidParameter("ParentRowID");
                    m_parentTreeRowID = command.GetGuidParameter("ParentTreeRowID");
                    m_timeStamp = command.GetInt64Parameter("Timestamp");
                }
            }

            public RowInfo Clone()
            {
                return (RowInfo)((ICloneable)this).Clone();
            }

            object ICloneable.Clone()
            {
                // The timestamp is not passed, so the clone starts with -1 and loads it on demand.
                return new RowInfo(m_sectionTypeID, m_rowID, m_instanceID, m_parentRowID, m_parentTreeRowID);
            }

            #endregion //support members
        }

        /// <summary>
        /// One section field's parsed update value. The members are public fields so that
        /// ParseValue can fill ValueType and Value through out parameters.
        /// </summary>
        private sealed class RowFieldData
        {
            public SectionField Field;
            /// <summary>
            /// Whether ParseValue found a value for this field in the row element; it feeds the bit
            /// mask and the skip in SetRowData.
            /// </summary>
            public bool Present;
            public DbType ValueType;
            public object Value;
        }

        #endregion // RowInfo
	}
}
