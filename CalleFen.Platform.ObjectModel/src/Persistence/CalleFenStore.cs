/*
 * Adapts the card manager of a user session to the object model's persistent-store interface.
 * Objects are loaded, created, deleted and searched as cards or dictionary rows, and each is
 * handed out wrapped in a property store. A list of ObjectInfo entries caches, per object, when it
 * was last fetched or checked, whether it is a dictionary, and its type, so that repeat reads
 * within a validity period skip a server refresh. Between StartTransaction and CommitTransaction
 * or RollbackTransaction, each card touched is put into update mode and its id is kept in a
 * created, modified or deleted set. Commit sends the modified and created cards in one batch
 * update, runs the deletions, and asks a server extension to reset role caches. Security
 * descriptors are built and updated through a static SecurityManager loaded from the session's
 * security schema.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml;
using Microsoft.Win32;
using CalleFen.Platform.ObjectManager.Metadata;
using CalleFen.Platform.ObjectManager.SearchModel;
using CalleFen.Platform.ObjectModel.Search;
using CalleFen.Platform.ObjectModel.Persistence.ObjectManager;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.Tracing;
using CalleFen.Platform.Security.AccessControl;
using CalleFen.Platform.Security.Configuration;

namespace CalleFen.Platform.ObjectModel.Persistence
{
    // The server's card state, not the object context's ObjectState of this namespace's parent.
    using ObjectState = CalleFen.Platform.ObjectManager.ObjectState;

    /// <summary>
    /// One instance holds one object cache and at most one transaction at a time. Every server call
    /// goes through the session that the provider supplies at the moment of that call.
    /// </summary>
    public sealed class CalleFenStore : IPersistentStore, ISessionProvider
    {
        private const string AccountPropertyName = "UserAccount";
        /// <summary>
        /// Name of the column in a FindCardsInfo result row that GetCardObjects reads as the card
        /// id.
        /// </summary>
        private const string InstanceId = "InstanceID";

        /// <summary>
        /// Cache of objects this store has seen. Entries match by ObjectId and LocationId only, so
        /// a lookup builds a throwaway ObjectInfo as a key and then swaps in the stored instance
        /// found through IndexOf. When refreshing an entry, callers remove it and add it again,
        /// which keeps one entry per key. Lookups are linear in the list size.
        /// </summary>
        private readonly List<ObjectInfo> existingObjects = new List<ObjectInfo>();

        /// <summary>
        /// Static, so it is shared by every store instance. InitializeSecurityManager fills it from
        /// the first schema it is given and returns it from then on.
        /// </summary>
        private static CalleFen.Platform.Security.AccessControl.SecurityManager securityManager;
        private readonly ISessionProvider sessionProvider;

        /// <summary>
        /// Ids of cards tracked in the current transaction. Each set stays null until its first id
        /// is tracked and is set back to null by ResetTransaction, so every reader checks for null
        /// first.
        /// </summary>
        private HashSet<Guid> createdCards;
        private HashSet<Guid> deletedCards;
        private HashSet<Guid> modifiedCards;
        /// <summary>
        /// Set by StartTransaction and cleared by ResetTransaction. While it is true, fetched and
        /// created cards are put into update mode and deletions are held back until commit.
        /// </summary>
        private bool transactionActive;

        /// <summary>
        /// Null until GetCardDataAsReadOnly first sees a dictionary card. It then becomes false,
        /// and from then on that method returns null at its first check.
        /// </summary>
        private bool? readOnlySupported;

        /// <summary>
        /// Optional. When set, GetCardData and GetCardState go through it instead of the session's
        /// card manager, while every other call still uses Session.
        /// </summary>
        private IObjectManagerService objectManagerService;

        #region Конструктр

        /// <summary>
        /// The provider is not checked here. A null provider only comes to light when Session is
        /// read, which then throws NoSessionProvider.
        /// </summary>
        public CalleFenStore(ISessionProvider sessionProvider, IObjectManagerService objectManagerService = null)
        {
            this.sessionProvider = sessionProvider;
            this.objectManagerService = objectManagerService;
        }

        #endregion Конструктр

        #region Доступ к сессии

        /// <summary>
        /// Сессия менеджера объектов компоненты.
        /// </summary>
        public UserSession Session
        {
            // Reads the provider's session on every access, so a session swapped through the
            // provider is picked up. A missing provider and a missing session each raise their own
            // error.
            get
            {
                if (sessionProvider == null)
                    throw OMError.NoSessionProvider();

                if (sessionProvider.Session == null)
                    throw OMError.NoSession();

                return sessionProvider.Session;
            }
        }


        #endregion

        #region Доступ к менеджеру безопасности

        /// <summary>
        /// Менеджер безопасности компоненты.
        /// </summary>
        private CalleFen.Platform.Security.AccessControl.SecurityManager SecurityManager
        {
            get
            {
                // The schema is read from the current session on every access, but
                // InitializeSecurityManager parses it only on the first call. Later sessions
                // therefore reuse the manager built from the first schema.
                return InitializeSecurityManager(Session.AccessManager.SecuritySchema);
            }
        }

        #endregion

        #region IPersistentStore Members

        /// <summary>
        /// Получение хранилища объекта по его глобальному идентификатору
        /// </summary>
        /// <param name="objectId">Глобальный идентификатор объекта</param>
        /// <param name="refresh">Рассматривается как обновлять или нет кэшированные данные</param>
        /// <returns>Хранилище свойств объекта, иначе null</returns>
        public PropertyStore GetObject(Guid objectId, bool refresh)
        {
            // Key for the cache lookup. If a stored entry matches, that entry replaces this key,
            // so its LastAccess and IsDictionary values are the ones used.
            ObjectInfo objectInfo = new ObjectInfo(objectId, Guid.Empty);
            if (existingObjects.Contains(objectInfo))
            {
                objectInfo = existingObjects[existingObjects.IndexOf(objectInfo)];
            }

            // A stale or never-fetched entry forces a refresh. A fresh ObjectInfo has LastAccess
            // at DateTime.MinValue, so IsValid is false and an object not yet cached is always
            // read from the server. Example: with the default 10-second period, an object fetched
            // 4 seconds ago keeps the caller's refresh flag, while one fetched 12 seconds ago is
            // refreshed.
            if (!objectInfo.IsValid())
                refresh = true;

            CardData cardData = null;
            try
            {
                // The not-found exception thrown just below is caught by this method's own catch.
                // That catch removes the cache entry and wraps the exception in a second
                // ObjectNotFound.
                cardData = GetCardData(objectId, refresh);
                if (cardData == null)
                {
                    throw OMError.ObjectNotFound(objectId);
                }
                // Only a refresh stamps the entry. Removing and then adding it keeps a single
                // entry per key, and setting LastAccess also moves LastStateCheck, which restarts
                // the validity period.
                if (refresh)
                {
                    existingObjects.Remove(objectInfo);
                    objectInfo.LastAccess = DateTime.Now;
                    existingObjects.Add(objectInfo);
                }

                // Marks the entry as a dictionary. This gives it the longer dictionary validity
                // period and lets ObjectExists answer true from the cache.
                if (cardData != null && (cardData.Type.Flags & CardTypeFlags.DictionaryType) ==
                    CardTypeFlags.DictionaryType)
                    objectInfo.IsDictionary = true;
            }
            catch (Exception ex)
            {
                // On any failure the entry is dropped, so the next call reads from the server
                // again. The error is then rethrown as ObjectNotFound carrying the cause.
                Trace.TraceError("Unable to GetObject from CalleFen store", ex);
                existingObjects.Remove(objectInfo);
                throw OMError.ObjectNotFound(objectId, ex);
            }

            CardData modifiedCardData = null;
            // Inside a transaction the card enters update mode the first time it is fetched.
            // TrackModifiedCard hands back that card only on that first time, and returns nothing
            // for cards created in this transaction.
            if (transactionActive)
            {
                TrackModifiedCard(cardData.Id, out modifiedCardData);
            }

            var cardDataReadOnly = GetCardDataAsReadOnly(cardData);
            // Preference order is the read-only copy, then the card put into update mode by this
            // call, then the fetched card. The second argument marks the store read-only only when
            // the read-only copy was used.
            return new CardDataStore(cardDataReadOnly ?? modifiedCardData ?? cardData, cardDataReadOnly != null);
        }


        /// <summary>
        /// Получение хранилища объекта по его глобальному идентификатору
        /// </summary>
        /// <param name="objectTypeId">Глобальный идентификатор типа объекта</param>
        /// <param name="objectId">Глобальный идентификатор объекта</param>
        /// <returns>Хранилище свойств объекта, иначе null</returns>
        public PropertyStore GetObject(Guid objectTypeId, Guid objectId)
        {
            // Here the type id serves as the cache key's location. Entries made by this overload
            // are therefore separate from those of GetObject(Guid, bool), which use Guid.Empty.
            ObjectInfo objectInfo = new ObjectInfo(objectId, objectTypeId);
            if (existingObjects.Contains(objectInfo))
            {
                objectInfo = existingObjects[existingObjects.IndexOf(objectInfo)];
            }

            CardData cardData = null;
            try
            {
                // Always reads by id and type from the session's card manager, bypassing both the
                // validity check and objectManagerService. The entry is then stamped on every
                // successful read.
                cardData = Session.CardManager.GetCardData(objectId, objectTypeId);
                if (cardData == null)
                {
                    throw OMError.ObjectNotFound(objectId);
                }

                existingObjects.Remove(objectInfo);
                objectInfo.LastAccess = DateTime.Now;
                existingObjects.Add(objectInfo);

                if (cardData != null && (cardData.Type.Flags & CardTypeFlags.DictionaryType) ==
                    CardTypeFlags.DictionaryType)
                    objectInfo.IsDictionary = true;
            }
            catch (Exception ex)
            {
                existingObjects.Remove(objectInfo);
                throw OMError.ObjectNotFound(objectId, ex);
            }

            CardData modifiedCardData = null;
            if (transactionActive)
            {
                TrackModifiedCard(cardData.Id, out modifiedCardData);
            }

            var cardDataReadOnly = GetCardDataAsReadOnly(cardData);
            return new CardDataStore(cardDataReadOnly ?? modifiedCardData ?? cardData, cardDataReadOnly != null);
        }


        /// <summary>
        /// Получение хранилища объекта по его глобальному идентификатору
        /// </summary>
        /// <param name="objectTypeId">Глобальный идентификатор типа объекта</param>
        /// <returns>Хранилище созданного объекта</returns>
        public PropertyStore CreateObject(Guid objectTypeId)
        {
            // The new card is cached at once with a fresh LastAccess and a Guid.Empty location, so
            // GetObject(Guid, bool) treats it as valid for the validity period.
            CardData cardData = Session.CardManager.CreateCardData(objectTypeId);

            existingObjects.Add(new ObjectInfo(cardData.Id, Guid.Empty) { LastAccess = DateTime.Now });

            // Inside a transaction the new card is put into update mode, and it is deleted again
            // if the transaction is rolled back.
            if (transactionActive)
            {
                TrackCreatedCard(cardData.Id);
            }

            return new CardDataStore(cardData, false);
        }

        /// <summary>
        /// Удаление объекта PersistentObject из хранилища по его глобальному идентификатору
        /// </summary>
        /// <param name="objectId">Глобальный идентификатор объекта</param>
        public void DeleteObject(Guid objectId)
        {
            ObjectInfo objectInfo = new ObjectInfo(objectId, Guid.Empty);
            if (existingObjects.Contains(objectInfo))
            {
                objectInfo = existingObjects[existingObjects.IndexOf(objectInfo)];
            }

            // A valid cache entry skips the server state check. Otherwise the card must be in the
            // Existing state; if it is not, its entry is dropped and ObjectNotFound is thrown.
            if (!objectInfo.IsValid() && GetCardState(objectId) != ObjectState.Existing)
            {
                existingObjects.Remove(objectInfo);
                throw OMError.ObjectNotFound(objectId);
            }

            // Inside a transaction the delete is only recorded and runs at commit, and the cache
            // entry is left as it is.
            if (transactionActive)
            {
                TrackDeletedCard(objectId);
            }
            else
            {
                try
                {
                    Session.CardManager.DeleteCard(objectId);
                    existingObjects.Remove(objectInfo);
                }
                catch (Exception)
                {
                    // After a failed delete, the card's state decides the error. A card that is no
                    // longer Existing becomes ObjectNotFound, and any other failure is rethrown
                    // unchanged.
                    if (Session.CardManager.GetCardState(objectId) != ObjectState.Existing)
                    {
                        existingObjects.Remove(objectInfo);
                        throw OMError.ObjectNotFound(objectId);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Проверка существования объекта по его глобальному идентификатору
        /// </summary>
        /// <param name="objectId">Глобальный идентификатор объекта</param>
        /// <param name="checkCache">Проверка по кэшу или по БД</param>
        /// <returns>True, иначе false</returns>
        public bool ObjectExists(Guid objectId, bool checkCache)
        {
            ObjectInfo objectInfo = new ObjectInfo(objectId, Guid.Empty);
            if (existingObjects.Contains(objectInfo))
            {
                objectInfo = existingObjects[existingObjects.IndexOf(objectInfo)];
            }

            // Because && binds tighter than ||, a cached dictionary entry answers true even when
            // checkCache is false. Any other entry needs checkCache set and must still be within
            // its period.
            if (checkCache && objectInfo.IsValid() || objectInfo.IsDictionary)
            {
                return true;
            }
            else
            {
                // Server check: a missing card has its entry dropped, while an existing one
                // records LastStateCheck and is added if absent. An entry added here keeps
                // LastAccess at its default, so IsValid stays false for it and a later cached
                // check still goes to the server.
                var state = GetCardState(objectId);

                if (state != ObjectState.Existing)
                {
                    existingObjects.Remove(objectInfo);
                }
                else
                {
                    objectInfo.LastStateCheck = DateTime.Now;

                    if (!existingObjects.Contains(objectInfo))
                    {
                        existingObjects.Add(objectInfo);
                    }
                }

                return state == ObjectState.Existing;
            }
        }

        /// <summary>
        /// Check if object exists.
        /// </summary>
        /// <param name="objectTypeId">Object type ID./Тип объекта.</param>
        /// <param name="objectId">Object ID./ID объекта.</param>
        /// <param name="checkCache">Check cache/Проверка кэша</param>
        /// <returns>True if object exists./Возвращает True, если объект существует.</returns>
        public bool ObjectExists(Guid objectTypeId, Guid objectId, bool checkCache)
        {
            try
            {
                // Answers straight from the card manager by id and type, without using the cache.
                // Any exception, including one for a missing card, counts as not existing.
                return Session.CardManager.GetCardData(objectId, objectTypeId) != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Выгрузка файла по идентификатору
        /// </summary>
        /// <param name="fileId">Глобальный идентификатор файла</param>
        /// <param name="destinationFilePath">Путь назначения для фйла</param>
        public void DownloadFile(Guid fileId, string destinationFilePath)
        {
            // Creates the destination folder first; CreateDirectory does nothing when the folder
            // already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(destinationFilePath));

            FileData fileData = Session.FileManager.GetFile(fileId);
            fileData.Download(destinationFilePath);
        }

        /// <summary>
        /// Загрузка файла
        /// </summary>
        /// <param name="fileId">Глобальный идентификатор файла</param>
        /// <param name="sourceFilePath">путь расположения локального файла</param>
        public void UploadFile(Guid fileId, string sourceFilePath)
        {
            // An empty id is rejected before the file manager is called. UploadFile(string) is the
            // way to obtain a new file id.
            if (fileId == Guid.Empty)
            {
                throw new ArgumentException("File identifier empty", "fileId");
            }

            FileData fileData = Session.FileManager.GetFile(fileId);
            fileData.Upload(sourceFilePath);
        }

        public Guid UploadFile(string sourceFilePath)
        {
            // Registers a new file named after the source's file name without its folder, uploads
            // the content, and returns the id assigned to the file.
            FileData file = Session.FileManager.CreateFile(Path.GetFileName(sourceFilePath));
            file.Upload(sourceFilePath);
            return file.Id;
        }

        /// <summary>
        /// Starts a transaction.
        /// </summary>
        /// <remarks>
        /// If the method succeeds, the caller must call CommitTransaction 
        /// or RollbackTransaction to end the transaction.
        /// If the method fails, the transaction has already ended or the 
        /// method was called within a transaction.
        /// </remarks>
        public void StartTransaction()
        {
            // Transactions don't nest: starting a second one while one is active throws.
            if (transactionActive)
            {
                throw OMError.TransactionAlreadyActive();
            }

            transactionActive = true;
        }

        /// <summary>
        /// Сохраняет текущие изменения
        /// </summary>
        public void CommitTransaction()
        {
            if (!transactionActive)
            {
                throw OMError.TransactionNotActive();
            }

            // Modified and created ids are sent together in one batch update. TrackModifiedCard
            // skips ids that are already in createdCards.
            var modOrCrt = new List<Guid>();
            if (modifiedCards != null)
            {
                modOrCrt.AddRange(modifiedCards);
            }
            if (createdCards != null)
            {
                modOrCrt.AddRange(createdCards);
            }

            var rolesCardIdSet = new List<Guid>();
            if (modOrCrt.Count > 0)
            {
                // The whole batch is sent first. Then each card that is still in update mode has
                // its update ended.
                Session.CardManager.BatchUpdate(modOrCrt.ToArray());
                foreach (var cardId in modOrCrt)
                {
                    var cd = GetCardData(cardId, false);
                    if (cd != null && cd.InUpdate)
                    {
                        cd.EndUpdate();
                    }

                    if (CardTypeHasRoleModel(cd.Type))
                    {
                        rolesCardIdSet.Add(cardId);
                    }
                }
            }

            // Deletions run after the batch update. A card both created and deleted in the same
            // transaction is therefore saved first and then deleted.
            if (deletedCards != null)
            {
                foreach (var deleteCardId in deletedCards)
                {
                    Session.CardManager.DeleteCard(deleteCardId);
                }
            }

            // Role caches are reset for every modified or created card, and failures there are
            // traced without failing the commit. If an earlier step throws, ResetTransaction is
            // never reached and the transaction stays active, so RollbackTransaction can still end
            // it.
            ResetRoleCache(modOrCrt.ToArray());
            ResetTransaction();
        }

        /// <summary>
        /// Отменяет текущие изменения
        /// </summary>
        public void RollbackTransaction()
        {
            // Locks on the instance, the same lock that ResetRoleCache takes. The finally block
            // clears the transaction state on every path, even when no transaction was active.
            lock (this)
            {
                try
                {
                    if (!transactionActive)
                    {
                        throw OMError.TransactionNotActive();
                    }

                    var modOrCrt = new List<Guid>();
                    if (modifiedCards != null)
                    {
                        modOrCrt.AddRange(modifiedCards);
                    }
                    if (createdCards != null)
                    {
                        modOrCrt.AddRange(createdCards);
                    }

                    // Each modified or created card leaves update mode without saving. An
                    // ObjectManagerException from one card is ignored, so the remaining cards are
                    // still cancelled.
                    foreach (var updCardId in modOrCrt)
                    {
                        if (updCardId != Guid.Empty)
                        {
                            var cardData = GetCardData(updCardId, false);
                            try
                            {
                                cardData.CancelUpdate();
                            }
                            catch (ObjectManagerException)
                            {
                            }
                        }
                    }

                    // Cards created in this transaction are then deleted from the server, again
                    // ignoring an ObjectManagerException from any single card.
                    if (createdCards != null)
                    {
                        foreach (var createdCardId in createdCards)
                        {
                            if (createdCardId != Guid.Empty)
                            {
                                try
                                {
                                    Session.CardManager.DeleteCard(createdCardId);
                                }
                                catch (ObjectManagerException)
                                {
                                }
                            }
                        }
                    }
                }
                finally
                {
                    ResetTransaction();
                }
            }
        }

        /// <summary>
        /// Учетная запись пользователя, используемая при работе
        /// через Document Management Server.
        /// </summary>
        public string UserAccount
        {
            get
            {
                // Reads the session property AccountName, and gives an empty string when the
                // session has none.
                if (Session.Properties.Contains("AccountName"))
                {
                    return Session.Properties["AccountName"].Value.ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Поиск объектов в хранилище
        /// </summary>
        /// <param name="query">Строка запроса</param>
        /// <returns>Массив объектов удовлетворяющих критерию запроса</returns>
        public PropertyStore[] FindObjects(QueryObject query)
        {
            // A query must name its object type. That type picks the card type to search and
            // decides below between a card search and a search of dictionary rows.
            if (!query.ObjectTypeId.HasValue)
            {
                throw new ArgumentException("Object type for query not set", "query");
            }

            var dvSearchQuery = Session.CreateSearchQuery();
            var dvCardTypeQuery = dvSearchQuery.AttributiveSearch.CardTypeQueries.AddNew(query.ObjectTypeId.Value);
            //инициализация дочерних
            var childCardTypes = query.Criteria.Where(x => x.ObjectTypeId.HasValue).GroupBy(x => x.ObjectTypeId.Value);
            // Criteria that have an ObjectTypeId are grouped by it, and each group becomes one
            // section query; criteria without a type id are left out. Example: criteria on
            // sections A, A and B give two section queries, A with two conditions and B with one.
            // Conditions in each are joined by Or when the query's operation is Or, and by And
            // otherwise.
            foreach (var child in childCardTypes)
            {
                var dvChildCardTypeQuery = dvCardTypeQuery.SectionQueries.AddNew(child.Key);
                dvChildCardTypeQuery.ConditionGroup.Operation = query.Operation == QueryOperation.Or
                                                                    ? ConditionGroupOperation.Or
                                                                    : ConditionGroupOperation.And;

                foreach (var criterion in child)
                {
                    AddCondition(dvChildCardTypeQuery, criterion);
                }
            }

            // The card type's dictionary flag picks the search: dictionary types search rows
            // inside the dictionary card, while other types search cards.
            if ((Session.CardManager.CardTypes[query.ObjectTypeId.Value].Flags & CardTypeFlags.DictionaryType) ==
                CardTypeFlags.DictionaryType)
            {
                return GetDictionaryRowsObjects(query, dvCardTypeQuery);
            }
            else
            {
                return GetCardObjects(dvSearchQuery);
            }
        }

        /// <summary>
        /// Возвращает гюид с типом объекта
        /// </summary>
        /// <param name="objectId">Гюид объекта</param>
        /// <returns>Гюид с типом объекта</returns>
        public Guid GetObjectType(Guid objectId)
        {
            try
            {
                ObjectInfo objectInfo = new ObjectInfo(objectId, Guid.Empty);
                if (existingObjects.Contains(objectInfo))
                {
                    objectInfo = existingObjects[existingObjects.IndexOf(objectInfo)];
                }

                // The cached type id is used when it is known. Otherwise the card is loaded with
                // refresh and its type is stored. An entry first created here keeps a default
                // LastAccess, so it does not make the object valid for GetObject or DeleteObject.
                if (objectInfo.ObjectTypeId == Guid.Empty)
                {
                    existingObjects.Remove(objectInfo);
                    objectInfo.ObjectTypeId = GetCardData(objectId).Type.Id;

                    existingObjects.Add(objectInfo);
                }
                return objectInfo.ObjectTypeId;
            }
            catch (Exception ex)
            {
                // Any failure, including a missing card, is wrapped in GetObjectTypeFailed.
                throw OMError.GetObjectTypeFailed(ex);
            }
        }

        #endregion

        #region ISessionProvider Members

        /// <summary>
        /// Passes straight through to the provider, without the null checks of the public Session.
        /// The setter replaces the provider's session, which the public Session then returns.
        /// </summary>
        UserSession ISessionProvider.Session
        {
            get { return sessionProvider.Session; }
            set { sessionProvider.Session = value; }
        }

        #endregion

        /// <summary>
        /// Clears all three sets and the active flag. Called at the end of a commit and in the
        /// finally block of a rollback.
        /// </summary>
        private void ResetTransaction()
        {
            this.modifiedCards = null;
            this.createdCards = null;
            this.deletedCards = null;
            this.transactionActive = false;
        }

        /// <summary>
        /// Puts an existing card into update mode once per transaction. The card comes back only
        /// the first time an id is tracked; a repeat call, or a card in createdCards, yields null
        /// because those cards are already in update mode.
        /// </summary>
        private void TrackModifiedCard(Guid cardId, out CardData cardData)
        {
            cardData = null;

            if (!transactionActive)
                throw OMError.TransactionNotActive();

            if (createdCards != null && createdCards.Contains(cardId))
                return;

            if (modifiedCards == null)
                modifiedCards = new HashSet<Guid>();

            if (modifiedCards.Add(cardId))
            {
                // Uses GetCardData's default refresh, so the card is reloaded before BeginUpdate.
                cardData = GetCardData(cardId);
                cardData.BeginUpdate();
            }
        }

        /// <summary>
        /// Добавляет карточку в список созданных во время сессии
        /// </summary>
        /// <param name="cardId"></param>
        private void TrackCreatedCard(Guid cardId)
        {
            if (!transactionActive)
            {
                throw OMError.TransactionNotActive();
            }

            if (createdCards == null)
            {
                createdCards = new HashSet<Guid>();
            }

            // As in TrackModifiedCard, BeginUpdate runs only when the id is new to the set, so
            // tracking the same card twice never begins a second update.
            if (createdCards.Add(cardId))
            {
                GetCardData(cardId).BeginUpdate();
            }
        }

        /// <summary>
        /// Добавляет карточку в список удаляемых внутри сессии
        /// </summary>
        private void TrackDeletedCard(Guid cardId)
        {
            if (!transactionActive)
            {
                throw OMError.TransactionNotActive();
            }

            if (deletedCards == null)
            {
                deletedCards = new HashSet<Guid>();
            }

            // The HashSet ignores a repeated id, so commit deletes each card only once.
            deletedCards.Add(cardId);
        }

        /// <summary>
        /// Builds the descriptor for a new object. The SecurityManager combines the parent's
        /// descriptor, parsed from its binary form, with a default descriptor for the current
        /// Windows user under propagationFlags. The result is returned as a byte array sized by
        /// BinaryLength.
        /// </summary>
        public byte[] CreateSecurityDescriptor(
            Guid securityClassId,
            byte[] parentDesc,
            AccessControlPropagation propagationFlags)
        {
            //Security Descriptor of the current user
            RawSecurityDescriptor creatorDesc = GetCreatorSecurityDescriptor(securityClassId);

            RawSecurityDescriptor objDesc = SecurityManager.CreateSecurityDescriptor(
                securityClassId,
                new RawSecurityDescriptor(parentDesc, 0), //parent security descriptor
                creatorDesc,
                propagationFlags);

            //Security Descriptor to byte[] 
            var result = new Byte[objDesc.BinaryLength];
            objDesc.GetBinaryForm(result, 0);
            return result;
        }

        /// <summary>
        /// Parses both descriptors from offset 0 and passes them, with the sections to include, to
        /// the SecurityManager. Its result is returned in binary form.
        /// </summary>
        public byte[] UpdateSecurityDescriptor(
            Guid securityClassId,
            byte[] oldDescriptor,
            byte[] newDescriptor,
            AccessControlSections includeSections)
        {
            RawSecurityDescriptor objDesc = SecurityManager.UpdateSecurityDescriptor(
                securityClassId,
                new RawSecurityDescriptor(oldDescriptor, 0),
                new RawSecurityDescriptor(newDescriptor, 0),
                includeSections);

            var result = new Byte[objDesc.BinaryLength];
            objDesc.GetBinaryForm(result, 0);
            return result;
        }

        /// <summary>
        /// Получение карточки по идентификатору
        /// </summary>
        private CardData GetCardData(Guid cardId, bool refresh = true)
        {
            // Cards come from objectManagerService when one was supplied, and from the session's
            // card manager otherwise. refresh defaults to true, so callers that omit it reload the
            // card.
            if (objectManagerService != null) return objectManagerService.GetCardData(cardId, refresh);

            if (this.Session == null)
            {
                throw new ArgumentNullException("this.Session");
            }
            return Session.CardManager.GetCardData(cardId, refresh);
        }

        /// <summary>
        /// Получение версии карточки только для чтения
        /// </summary>
        /// <param name="cardData">Объект "Карточка"</param>
        private CardData GetCardDataAsReadOnly(CardData cardData)
        {
            // A null result means there is no read-only copy. Non-dictionary cards get null at
            // once. A dictionary card sets readOnlySupported to false and also gets null, so after
            // the first dictionary card every call stops at the first check.
            if (readOnlySupported.HasValue && !readOnlySupported.Value)
                return null;

            if ((cardData.Type.Flags & CardTypeFlags.DictionaryType) == 0)
                return null;


            CardData result = null;
            try
            {
                if ((cardData.Type.Flags & CardTypeFlags.DictionaryType) == CardTypeFlags.DictionaryType)
                {
                    result = null;
                    readOnlySupported = false;
                }
            }
            catch
            {
                readOnlySupported = false;
            }

            return result;
        }

        private ObjectState GetCardState(Guid cardId)
        {
            // Same delegation as GetCardData: the service when present, otherwise the session's
            // card manager.
            if (objectManagerService != null) return objectManagerService.GetCardState(cardId);

            return Session.CardManager.GetCardState(cardId);
        }

        private RawSecurityDescriptor GetCreatorSecurityDescriptor(Guid securityClassId)
        {
            // Opens the current Windows token with query access only, which is enough to read the
            // user's SID for the default descriptor.
            var currentIdentity = WindowsIdentity.GetCurrent(TokenAccessLevels.Query);

            if (null == currentIdentity)
            {
                //No current user, no security descriptor
                return new RawSecurityDescriptor(string.Empty);
            }

            return SecurityManager.CreateDefaultSecurityDescriptor(securityClassId, currentIdentity.User);
        }


        /// <summary>
        /// Parses the schema XML only when no manager exists yet. Later calls return the stored
        /// manager whatever schema they pass.
        /// </summary>
        private static CalleFen.Platform.Security.AccessControl.SecurityManager InitializeSecurityManager(string schema)
        {
            if (securityManager == null)
            {
                var securitySchema = new SecuritySchema();

                using (TextReader textReader = new StringReader(schema))
                using (XmlReader xmlReader = XmlReader.Create(textReader))
                    securitySchema.Load(xmlReader);

                securityManager = new CalleFen.Platform.Security.AccessControl.SecurityManager(securitySchema);
            }

            return securityManager;
        }

        private PropertyStore[] GetCardObjects(SearchQuery dvSearchQuery)
        {
            // The search runs on the query's XML form. Each result row gives a card id in its
            // InstanceID column, and that card is loaded with refresh and wrapped as a writable
            // store.
            string query = dvSearchQuery.GetXml();

            PropertyStore[] cardsStore = Session.CardManager.FindCardsInfo(query)
                .Select(row =>
                {
                    var cardId = row.GetGuid(InstanceId).Value;
                    var card = GetCardData(cardId);

                    return new CardDataStore(card, false);
                })
                .ToArray();

            return cardsStore;
        }

        private PropertyStore[] GetDictionaryRowsObjects(
            QueryObject query,
            CardTypeQuery dvCardTypeQuery)
        {
            // Loads the dictionary card of the queried type without refresh. Rows are then
            // searched in the section named by the first criterion's ObjectTypeId, using the XML
            // of the first section query that FindObjects built, so the first criterion must carry
            // a type id. Row stores are marked read-only only when a read-only copy was used.
            CardData cardDataReadOnlyTemp =
                Session.CardManager.GetDictionaryData(query.ObjectTypeId.Value, false);

            CardData cardDataReadOnly = GetCardDataAsReadOnly(cardDataReadOnlyTemp);

            var xml = dvCardTypeQuery.SectionQueries.First().GetXml();

            var rowsStore =
                (cardDataReadOnly ?? cardDataReadOnlyTemp).Sections[query.Criteria.First().ObjectTypeId.Value].FindRows(xml)
                    .Select(rowData => new RowDataStore(rowData, cardDataReadOnly != null))
                    .ToArray();

            return rowsStore;
        }

        private void AddCondition(SectionQuery dvSectionQuery, Criterion criterion)
        {
            // A null value adds a condition without a value, for example for an IsNull criterion;
            // its field type is Unknown, because that is what GetFieldType returns for null.
            if (criterion.Value == null)
            {
                dvSectionQuery.ConditionGroup.Conditions.AddNew(
                    criterion.FieldName, GetFieldType(criterion.Value), GetConditionOperation(criterion.Operation));
            }
            else
            {
                dvSectionQuery.ConditionGroup.Conditions.AddNew(
                    criterion.FieldName, GetFieldType(criterion.Value),
                    GetConditionOperation(criterion.Operation), criterion.Value);
            }
        }

        /// <summary>
        /// The field type is chosen by the value's runtime type: int, bool, DateTime, Guid and
        /// string map to their FieldType, and anything else, null included, gives Unknown. Example:
        /// a boxed long 5 is not Int32, so it maps to Unknown.
        /// </summary>
        private FieldType GetFieldType(object value)
        {
            if (value is Int32)
            {
                return FieldType.Int32;
            }
            if (value is Boolean)
            {
                return FieldType.Boolean;
            }
            if (value is DateTime)
            {
                return FieldType.Date;
            }
            if (value is Guid)
            {
                return FieldType.Guid;
            }
            if (value is string)
            {
                return FieldType.Text;
            }
            return FieldType.Unknown;
        }

        /// <summary>
        /// Maps comparison operations one to one, except Contains, which becomes a wildcard equals.
        /// An operation outside these six throws ArgumentOutOfRangeException.
        /// </summary>
        private static ConditionOperation GetConditionOperation(CompareOperation compareOperation)
        {
            switch (compareOperation)
            {
                case CompareOperation.Contains:
                    return ConditionOperation.EqualsWithWildcards;
                case CompareOperation.StartsWith:
                    return ConditionOperation.StartsWith;
                case CompareOperation.EndsWith:
                    return ConditionOperation.EndsWith;
                case CompareOperation.Equals:
                    return ConditionOperation.Equals;
                case CompareOperation.NotEquals:
                    return ConditionOperation.NotEquals;
                case CompareOperation.IsNull:
                    return ConditionOperation.IsNull;
                default:
                    throw new ArgumentOutOfRangeException("compareOperation");
            }
        }

        /// <summary>
        /// Card type ids checked by CardTypeHasRoleModel.
        /// </summary>
        private static readonly List<Guid> roleModelCardTypes = new List<Guid>
        {
            new Guid("B9F7BFD7-7429-455E-A3F1-94FFB569C794"),
            new Guid("04280BC4-A660-4AEB-866F-F3ECE579D945"),
            new Guid("C7B36F33-CDD4-4DA9-8444-600FE14111E4"),
            new Guid("2182E2A5-22A9-471F-9D65-E45DEEAE1C73"),
        };

        #region ObjectInfo (class)

        /// <summary>
        /// Cache entry for one object. Its identity is ObjectId plus LocationId; the rest is
        /// mutable bookkeeping read by the store's cache checks.
        /// </summary>
        private sealed class ObjectInfo
        {
            /// <summary>
            /// Registry key read for both validity periods, first under the current user and then
            /// under the local machine.
            /// </summary>
            private const string RegistrySettingsPath = @"SOFTWARE\CalleFen\Platform\5.5\Client";
            private const string ObjectValidPeriodSettingsName = "ObjectValidPeriod";
            private const string DictionaryValidPeriodSettingsName = "DictionaryValidPeriod";
            private static readonly TimeSpan DefaultObjectValidPeriod = TimeSpan.FromSeconds(10);
            private static readonly TimeSpan DefaultDictionaryValidPeriod = TimeSpan.FromMinutes(5);
            /// <summary>
            /// Set once by the static constructor and shared by all entries. Objects and
            /// dictionaries each have their own period.
            /// </summary>
            private static TimeSpan validationPeriod;
            private static TimeSpan dictionaryValidationPeriod;

            /// <summary>
            /// For each period, the current user's setting wins, then the machine's, then the
            /// default of 10 seconds for objects and 5 minutes for dictionaries. Registry values
            /// are in minutes, so a stored 0.5 gives 30 seconds.
            /// </summary>
            static ObjectInfo()
            {

                if (!GetValidTimeSpanFromSubKey(Registry.CurrentUser, RegistrySettingsPath, ObjectValidPeriodSettingsName, out validationPeriod)
                    && !GetValidTimeSpanFromSubKey(Registry.LocalMachine, RegistrySettingsPath, ObjectValidPeriodSettingsName, out validationPeriod))
                {
                    validationPeriod = DefaultObjectValidPeriod;

                }

                if (!GetValidTimeSpanFromSubKey(Registry.CurrentUser, RegistrySettingsPath, DictionaryValidPeriodSettingsName, out dictionaryValidationPeriod)
                    && !GetValidTimeSpanFromSubKey(Registry.LocalMachine, RegistrySettingsPath, DictionaryValidPeriodSettingsName, out dictionaryValidationPeriod))
                {
                    dictionaryValidationPeriod = DefaultDictionaryValidPeriod;
                }
            }

            private Guid objectId;
            private Guid locationId;
            private DateTime lastAccess;

            public ObjectInfo(Guid objectId, Guid locationId)
            {
                this.objectId = objectId;
                this.locationId = locationId;
            }

            public Guid ObjectId
            {
                get { return objectId; }
            }

            public Guid LocationId
            {
                get { return locationId; }
            }

            public DateTime LastAccess
            {
                get { return lastAccess; }
                set
                {
                    lastAccess = value;
                    LastStateCheck = value; // если мы обновляем дату доступа, то можно обновлять и дату проверки актуальности.
                }
            }

            public DateTime LastStateCheck { get; set; }

            public Guid ObjectTypeId { get; set; }

            public bool IsDictionary { get; set; }

            /// <summary>
            /// Equality ignores the mutable fields, so a fresh key with the same ids finds the
            /// stored entry through List.Contains and IndexOf. GetHashCode uses the same two ids.
            /// </summary>
            public override bool Equals(object obj)
            {
                ObjectInfo info = obj as ObjectInfo;
                if (info == null)
                {
                    return false;
                }

                return (ObjectId == info.ObjectId) && (LocationId == info.LocationId);
            }

            public override int GetHashCode()
            {
                return ObjectId.GetHashCode() ^ LocationId.GetHashCode();
            }

            /// <summary>
            /// Checks time since LastAccess against the period that IsDictionary selects. Example:
            /// with the defaults, an object accessed 9 seconds ago is valid, one accessed 10
            /// seconds ago is not, and a dictionary stays valid for 5 minutes.
            /// </summary>
            public bool IsValid()
            {
                var result = DateTime.Now - LastAccess < (IsDictionary
                                                           ? dictionaryValidationPeriod
                                                           : validationPeriod);

                return result;
            }

            /// <summary>
            /// With stateCheckOnly, a dictionary is always valid and any other entry is timed from
            /// LastStateCheck. Without it, this is the same test as IsValid().
            /// </summary>
            public bool IsValid(bool stateCheckOnly)
            {
                if (stateCheckOnly && IsDictionary)
                    return true;

                var result = DateTime.Now - (stateCheckOnly ? LastStateCheck : LastAccess) < (IsDictionary
                                                                                                  ? dictionaryValidationPeriod
                                                                                                  : validationPeriod);
                return result;
            }
        }

        #endregion // ObjectInfo (class)

        /// <summary>
        /// Reads a period in minutes from a registry value under path. A zero value, a missing key
        /// or value, or a value that fails to open or convert returns false with result zero, so
        /// the caller can try the next source.
        /// </summary>
        private static bool GetValidTimeSpanFromSubKey(RegistryKey key, string path, string name, out TimeSpan result)
        {
            result = new TimeSpan();

            try
            {
                using (var objectValidPeriodSettingsKey = key.OpenSubKey(path, false))
                {
                    if (objectValidPeriodSettingsKey != null)
                    {
                        // A missing value yields the default 0d and so counts as unset. The
                        // invariant culture makes a string such as "1.5" read as one and a half
                        // whatever the locale.
                        double objectValidPeriodSettings = Convert.ToDouble(objectValidPeriodSettingsKey.GetValue(name, 0d), CultureInfo.InvariantCulture);

                        if (objectValidPeriodSettings != 0)
                        {
                            result = TimeSpan.FromMinutes(objectValidPeriodSettings);
                            return true;
                        }
                    }
                }
            }
            catch
            {
                // something wrong invalid settings, permissions
                return false;
            }

            return false;
        }

        private void ResetRoleCache(Guid[] cardIds)
        {
            // Each card is reset on its own, and empty ids are skipped. A failure is traced and
            // the loop goes on, so a commit never fails at this step.
            foreach (var cardId in cardIds)
            {
                try
                {
                    if (cardId != Guid.Empty)
                    {
                        ResetRoleCache(cardId);
                    }
                }
                catch (Exception roleException)
                {
                    System.Diagnostics.Trace.WriteLine(String.Format("{0} : unable to reset roles cache on {1}, {2}.", DateTime.Now.ToString(), cardIds, roleException.Message));
                }
            }
        }

        private void ResetRoleCache(Guid cardId)
        {
            lock (this)
            {
                // Looks up a server extension method by name and runs it with the card id as a
                // Guid parameter. When the extension is absent, nothing happens.
                ExtensionMethod method = Session.ExtensionManager.GetExtensionMethod("BackOfficeExtension", "ResetRolesCache");
                if (method != null)
                {
                    method.Parameters.AddNew("cardId", ParameterValueType.Guid, cardId);
                    method.Execute();
                }
            }
        }

        private bool CardTypeHasRoleModel(CardType type)
        {
            return roleModelCardTypes.Contains(type.Id);
        }
    }
}
