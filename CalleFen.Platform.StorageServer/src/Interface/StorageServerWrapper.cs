/*
 * Passes each call of the storage-server interface on to another server held by reference, so that
 * a derived class can change a few operations and inherit the rest unchanged. The constructor
 * takes the inner server once and refuses null. After that the only state is that readonly
 * reference, which every forwarding method reads. Each method is virtual and calls the same-named
 * method of the inner server with its arguments in the same order. It hands back whatever out and
 * ref values the inner server sets. Nothing is caught, logged or checked here, so an exception
 * from the inner server reaches the caller as thrown.
 */
using System;

namespace CalleFen.Platform.StorageServer.Interface
{
	/// <summary>
	/// Обертка сервера хранилища: every method is handed on to the wrapped server; a derived class
	/// overrides the ones it changes (as LocalProxy does for the session login).
	/// </summary>
	public abstract class StorageServerWrapper : IStorageServer
	{
		/// <summary>
		/// Only the constructor sets this field and nothing reassigns it, so every call on one
		/// wrapper reaches the same inner server for the wrapper's whole life. Nothing here stops
		/// two wrappers from holding the same server, and any state they then share lives in that
		/// server, not here.
		/// </summary>
		private readonly IStorageServer storageServer;

		/// <summary>
		/// Инициализирует обертку.
		/// </summary>
		/// <param name="storageServer">Оборачиваемый сервер.</param>
		protected StorageServerWrapper(IStorageServer storageServer)
		{
			// The check runs at construction so that a wrapper can never exist without an inner
			// server. Without it, the first forwarded call would fail later with a
			// NullReferenceException, far from the place where the null was passed in.
			if (storageServer == null)
				throw new ArgumentNullException("storageServer");
			this.storageServer = storageServer;
		}

		/// <summary>
		/// Оборачиваемый сервер.
		/// </summary>
		protected IStorageServer StorageServer
		{
			// Lets a derived class reach the inner server from its overrides, for example to call
			// it with changed arguments or to call a different method of it. The field itself
			// stays private and cannot be replaced.
			get { return storageServer; }
		}

		/// <summary>
		/// Methods with a usingCompression out flag return it exactly as the inner server set it.
		/// The wrapper neither compresses nor expands the string, so a caller has to read the flag
		/// together with the payload.
		/// </summary>
		public virtual void CardLibGetList(Guid sessionID, out string cardLibInfo, out bool usingCompression)
		{
			// An out argument is assigned straight from the inner call. If the inner server
			// throws, the exception leaves this method as it came, and the caller's out variables
			// are not definitely assigned and cannot be read.
			storageServer.CardLibGetList(sessionID, out cardLibInfo, out usingCompression);
		}

		/// <summary>
		/// The infoType value is forwarded without being checked against the enum's declared
		/// members. An integer cast to CardTypeInfoEnum that names no member therefore reaches the
		/// inner server as it is.
		/// </summary>
		public virtual void CardLibGetInfo(Guid sessionID, Guid cardLibID, CardTypeInfoEnum infoType, out string cardLibInfo, out bool usingCompression)
		{
			storageServer.CardLibGetInfo(sessionID, cardLibID, infoType, out cardLibInfo, out usingCompression);
		}

		public virtual void CardLibGetInfoInstall(Guid sessionID, Guid cardLibID, out string cardLibInfo, out bool usingCompression)
		{
			storageServer.CardLibGetInfoInstall(sessionID, cardLibID, out cardLibInfo, out usingCompression);
		}

		/// <summary>
		/// CardGetList has no compression flag, unlike CardLibGetList and CardTypeGetList above and
		/// below. Its cardInfo string comes back as the inner server wrote it, with nothing to say
		/// whether it is compressed.
		/// </summary>
		public virtual void CardGetList(Guid sessionID, Guid cardTypeID, out string cardInfo)
		{
			storageServer.CardGetList(sessionID, cardTypeID, out cardInfo);
		}

		/// <summary>
		/// newInstanceID is passed by ref. The caller's value goes in to the inner server, and
		/// whatever value the inner server leaves there becomes the caller's value after return.
		/// The wrapper adds no step between the two directions.
		/// </summary>
		public virtual void CardCreate(Guid sessionID, Guid cardTypeID, ref Guid newInstanceID)
		{
			storageServer.CardCreate(sessionID, cardTypeID, ref newInstanceID);
		}

		/// <summary>
		/// This is the same ref id handling as CardCreate. The extra cardInfo out value comes from
		/// the same single inner call, so it describes the card whose id is returned.
		/// </summary>
		public virtual void CardCreateEx(Guid sessionID, Guid cardTypeID, ref Guid newInstanceID, out string cardInfo)
		{
			storageServer.CardCreateEx(sessionID, cardTypeID, ref newInstanceID, out cardInfo);
		}

		public virtual void CardDelete(Guid sessionID, Guid instanceID, bool permanent)
		{
			storageServer.CardDelete(sessionID, instanceID, permanent);
		}

		/// <summary>
		/// The items string is passed through as given, and failedItems comes back as the inner
		/// server wrote it. The wrapper parses neither, so their format is set only by the inner
		/// server. The same holds for every other group method here.
		/// </summary>
		public virtual void CardDeleteGroup(Guid sessionID, string items, bool permanent, out string failedItems)
		{
			storageServer.CardDeleteGroup(sessionID, items, permanent, out failedItems);
		}

		public virtual void CardRestore(Guid sessionID, Guid instanceID)
		{
			storageServer.CardRestore(sessionID, instanceID);
		}

		public virtual void CardRestoreGroup(Guid sessionID, string items, out string failedItems)
		{
			storageServer.CardRestoreGroup(sessionID, items, out failedItems);
		}

		/// <summary>
		/// maxDate travels as a double and is not changed. Any conversion between this number and a
		/// calendar date happens outside this class.
		/// </summary>
		public virtual void CardPurge(Guid sessionID, Guid cardTypeID, double maxDate)
		{
			storageServer.CardPurge(sessionID, cardTypeID, maxDate);
		}

		public virtual void CardGetInfo(Guid sessionID, Guid instanceID, out string cardInfo)
		{
			storageServer.CardGetInfo(sessionID, instanceID, out cardInfo);
		}

		public virtual void CardSetInfo(Guid sessionID, Guid instanceID, string description, bool template, string topic)
		{
			storageServer.CardSetInfo(sessionID, instanceID, description, template, topic);
		}

		public virtual void CardSetReadStatus(Guid sessionID, Guid instanceID, bool wasRead)
		{
			storageServer.CardSetReadStatus(sessionID, instanceID, wasRead);
		}

		public virtual void CardGetInfoEx(Guid sessionID, Guid instanceID, string timestampRequest, out string cardInfo)
		{
			storageServer.CardGetInfoEx(sessionID, instanceID, timestampRequest, out cardInfo);
		}

		/// <summary>
		/// state is an out value, so the language requires it to be assigned before the method
		/// returns. The forwarded call does that. An override that skips the inner call must assign
		/// state itself, or it will not compile.
		/// </summary>
		public virtual void CardGetState(Guid sessionID, Guid instanceID, out CardStateEnum state)
		{
			storageServer.CardGetState(sessionID, instanceID, out state);
		}

		/// <summary>
		/// The new id is produced by the inner server. The wrapper keeps no record of copies, so a
		/// copy made through one wrapper is known only to the inner server.
		/// </summary>
		public virtual void CardCopy(Guid sessionID, Guid instanceID, out Guid newInstanceID)
		{
			storageServer.CardCopy(sessionID, instanceID, out newInstanceID);
		}

		/// <summary>
		/// newItems and failedItems both come from one inner call, so together they describe the
		/// result of a single group copy, not of separate steps.
		/// </summary>
		public virtual void CardCopyGroup(Guid sessionID, string items, out string newItems, out string failedItems)
		{
			storageServer.CardCopyGroup(sessionID, items, out newItems, out failedItems);
		}

		public virtual void CardAddToTopicChain(Guid sessionID, Guid instanceID, Guid addToCardID)
		{
			storageServer.CardAddToTopicChain(sessionID, instanceID, addToCardID);
		}

		public virtual void CardArchive(Guid sessionID, Guid instanceID, int options)
		{
			storageServer.CardArchive(sessionID, instanceID, options);
		}

		public virtual void CardArchiveGroup(Guid sessionID, string items, int options, out string failedItems)
		{
			storageServer.CardArchiveGroup(sessionID, items, options, out failedItems);
		}

		public virtual void CardDearchive(Guid sessionID, Guid instanceID, int options)
		{
			storageServer.CardDearchive(sessionID, instanceID, options);
		}

		public virtual void CardDearchiveGroup(Guid sessionID, string items, int options, out string failedItems)
		{
			storageServer.CardDearchiveGroup(sessionID, items, options, out failedItems);
		}

		public virtual void CardTypeGetList(Guid sessionID, out string cardTypeInfo, out bool usingCompression)
		{
			storageServer.CardTypeGetList(sessionID, out cardTypeInfo, out usingCompression);
		}

		public virtual void CardTypeGetInfo(Guid sessionID, Guid cardTypeID, CardTypeInfoEnum infoType, out string cardTypeInfo, out bool usingCompression)
		{
			storageServer.CardTypeGetInfo(sessionID, cardTypeID, infoType, out cardTypeInfo, out usingCompression);
		}

		/// <summary>
		/// options is ref, so the value the inner server writes back replaces the caller's own
		/// variable when this call returns. The value the caller passed in is lost unless it kept a
		/// copy.
		/// </summary>
		public virtual void CardTypeSetOptions(Guid sessionID, Guid cardTypeID, ref int options)
		{
			storageServer.CardTypeSetOptions(sessionID, cardTypeID, ref options);
		}

		/// <summary>
		/// The data array reference is passed on without being copied here. The inner server sees
		/// the very array the caller holds.
		/// </summary>
		public virtual void CryptoAddObject(Guid sessionID, Guid objectID, string accountName, Guid representUserID, CryptoDataTypeEnum dataType, string certThumbprint, byte[] data, string description, out Guid cryptoID)
		{
			storageServer.CryptoAddObject(sessionID, objectID, accountName, representUserID, dataType, certThumbprint, data, description, out cryptoID);
		}

		/// <summary>
		/// The out array is whatever reference the inner server assigns. The wrapper does not copy
		/// or check its length.
		/// </summary>
		public virtual void CryptoGetObject(Guid sessionID, Guid objectID, string accountName, CryptoDataTypeEnum dataType, out byte[] data)
		{
			storageServer.CryptoGetObject(sessionID, objectID, accountName, dataType, out data);
		}

		public virtual void CryptoGetObjectByID(Guid sessionID, Guid cryptoID, out byte[] data)
		{
			storageServer.CryptoGetObjectByID(sessionID, cryptoID, out data);
		}

		public virtual void CryptoDeleteObject(Guid sessionID, Guid objectID, string accountName, bool deleteAll, CryptoDataTypeEnum dataType)
		{
			storageServer.CryptoDeleteObject(sessionID, objectID, accountName, deleteAll, dataType);
		}

		public virtual void CryptoDeleteObjectByID(Guid sessionID, Guid cryptoID)
		{
			storageServer.CryptoDeleteObjectByID(sessionID, cryptoID);
		}

		public virtual void CryptoListObjects(Guid sessionID, Guid objectID, CryptoDataTypeEnum dataType, string representUserID, string certThumbprint, out string objectList)
		{
			storageServer.CryptoListObjects(sessionID, objectID, dataType, representUserID, certThumbprint, out objectList);
		}

		public virtual void CryptoGetObjectInfo(Guid sessionID, Guid cryptoID, out string objectInfo)
		{
			storageServer.CryptoGetObjectInfo(sessionID, cryptoID, out objectInfo);
		}

		/// <summary>
		/// timestamp is ref in both cursor-opening methods. The caller's value goes to the inner
		/// server, and the value it returns replaces the caller's own.
		/// </summary>
		public virtual void CursorOpenCardData(Guid sessionID, Guid instanceID, ref long timestamp, out CursorInfo cursorInfo)
		{
			// The wrapper keeps no cursor state. The cursorID inside cursorInfo is known only to
			// the inner server, and each later cursor call passes that id straight back to it.
			storageServer.CursorOpenCardData(sessionID, instanceID, ref timestamp, out cursorInfo);
		}

		public virtual void CursorOpenSectionData(Guid sessionID, ObjectInfo objectInfo, ReadTypeEnum readType, ref long timestamp, out CursorInfo cursorInfo)
		{
			storageServer.CursorOpenSectionData(sessionID, objectInfo, readType, ref timestamp, out cursorInfo);
		}

		/// <summary>
		/// pageNum and the count from CursorGetPageCount are unsigned. No range check is made here,
		/// so a page number past the count goes to the inner server as it is.
		/// </summary>
		public virtual void CursorReadPage(Guid sessionID, Guid cursorID, uint pageNum, out string data, out bool usingCompression)
		{
			storageServer.CursorReadPage(sessionID, cursorID, pageNum, out data, out usingCompression);
		}

		public virtual void CursorGetPageCount(Guid sessionID, Guid cursorID, out uint count)
		{
			storageServer.CursorGetPageCount(sessionID, cursorID, out count);
		}

		/// <summary>
		/// This class has no finalizer or Dispose. Dropping a wrapper closes nothing, and a cursor
		/// stays open on the inner server until this call, or the inner server itself, ends it.
		/// </summary>
		public virtual void CursorClose(Guid sessionID, Guid cursorID)
		{
			storageServer.CursorClose(sessionID, cursorID);
		}

		public virtual void FileExists(Guid sessionID, Guid fileID, out bool exists)
		{
			storageServer.FileExists(sessionID, fileID, out exists);
		}

		public virtual void FileGetInfo(Guid sessionID, Guid fileID, out string fileInfo)
		{
			storageServer.FileGetInfo(sessionID, fileID, out fileInfo);
		}

		public virtual void FileSetInfo(Guid sessionID, Guid fileID, string fileInfoXml)
		{
			storageServer.FileSetInfo(sessionID, fileID, fileInfoXml);
		}

		/// <summary>
		/// fileHandleID is made by the inner server. As with cursors, open handles are not tracked
		/// here, so FileRead, FileWrite and FileClose each have to be given the id that this call
		/// returned.
		/// </summary>
		public virtual void FileOpen(Guid sessionID, Guid fileID, bool modify, out Guid fileHandleID)
		{
			storageServer.FileOpen(sessionID, fileID, modify, out fileHandleID);
		}

		/// <summary>
		/// optionsXml is forwarded unparsed. An empty or malformed string is handled, if at all, by
		/// the inner server.
		/// </summary>
		public virtual void FileOpenEx(Guid sessionID, Guid fileID, bool modify, string optionsXml, out Guid fileHandleID)
		{
			storageServer.FileOpenEx(sessionID, fileID, modify, optionsXml, out fileHandleID);
		}

		public virtual void FileClose(Guid sessionID, Guid fileHandleID, bool commitWrite)
		{
			storageServer.FileClose(sessionID, fileHandleID, commitWrite);
		}

		public virtual void FileCreate(Guid sessionID, string name, out Guid fileID)
		{
			storageServer.FileCreate(sessionID, name, out fileID);
		}

		public virtual void FileCopy(Guid sessionID, Guid fileID, out Guid newFileID)
		{
			storageServer.FileCopy(sessionID, fileID, out newFileID);
		}

		public virtual void FileDelete(Guid sessionID, Guid fileID)
		{
			storageServer.FileDelete(sessionID, fileID);
		}

		/// <summary>
		/// The compressed flag goes with the bytes in both directions, as an out value here and an
		/// input in FileWrite. The wrapper never looks at either the flag or the bytes.
		/// </summary>
		public virtual void FileRead(Guid sessionID, Guid fileHandleID, out bool compressed, out byte[] fileData)
		{
			storageServer.FileRead(sessionID, fileHandleID, out compressed, out fileData);
		}

		public virtual void FileWrite(Guid sessionID, Guid fileHandleID, bool compressed, byte[] fileData)
		{
			storageServer.FileWrite(sessionID, fileHandleID, compressed, fileData);
		}

		public virtual void FileFind(Guid sessionID, string fileSearchXml, out string foundFiles)
		{
			storageServer.FileFind(sessionID, fileSearchXml, out foundFiles);
		}

		public virtual void FileReplace(Guid sessionID, Guid fileID, Guid newFileID)
		{
			storageServer.FileReplace(sessionID, fileID, newFileID);
		}

		public virtual void FileGetPreview(Guid sessionID, Guid fileID, out string previewData)
		{
			storageServer.FileGetPreview(sessionID, fileID, out previewData);
		}

		/// <summary>
		/// The delay flag is forwarded as given. The wrapper does not wait, queue or retry on
		/// either setting.
		/// </summary>
		public virtual void FileArchive(Guid sessionID, Guid fileID, bool delay)
		{
			storageServer.FileArchive(sessionID, fileID, delay);
		}

		public virtual void FileArchiveGroup(Guid sessionID, string items, bool delay, out string failedItems)
		{
			storageServer.FileArchiveGroup(sessionID, items, delay, out failedItems);
		}

		public virtual void FileDearchive(Guid sessionID, Guid fileID, bool delay)
		{
			storageServer.FileDearchive(sessionID, fileID, delay);
		}

		public virtual void FileDearchiveGroup(Guid sessionID, string items, bool delay, out string failedItems)
		{
			storageServer.FileDearchiveGroup(sessionID, items, delay, out failedItems);
		}

		/// <summary>
		/// autoRestore is forwarded unchanged, as it is in the group form below.
		/// </summary>
		public virtual void FileTakeOffLine(Guid sessionID, Guid fileID, bool autoRestore)
		{
			storageServer.FileTakeOffLine(sessionID, fileID, autoRestore);
		}

		public virtual void FileTakeOffLineGroup(Guid sessionID, string items, bool autoRestore, out string failedItems)
		{
			storageServer.FileTakeOffLineGroup(sessionID, items, autoRestore, out failedItems);
		}

		public virtual void FileBringOnLine(Guid sessionID, Guid fileID)
		{
			storageServer.FileBringOnLine(sessionID, fileID);
		}

		public virtual void FileBringOnLineGroup(Guid sessionID, string items, out string failedItems)
		{
			storageServer.FileBringOnLineGroup(sessionID, items, out failedItems);
		}

		public virtual void FolderGetUnreadCount(Guid sessionID, Guid folderID, out int unread)
		{
			storageServer.FolderGetUnreadCount(sessionID, folderID, out unread);
		}

		public virtual void FolderGetUnreadCountEx(Guid sessionID, Guid folderID, bool includeArchived, out int unread)
		{
			storageServer.FolderGetUnreadCountEx(sessionID, folderID, includeArchived, out unread);
		}

		/// <summary>
		/// folderIDs and folderInfoOptions are plain strings handed on whole. The result comes back
		/// as a cursor, so it is read with the cursor methods above, not as a returned string.
		/// </summary>
		public virtual void FolderGetInfoGroup(Guid sessionID, string folderIDs, string folderInfoOptions, out CursorInfo cursorInfo)
		{
			storageServer.FolderGetInfoGroup(sessionID, folderIDs, folderInfoOptions, out cursorInfo);
		}

		public virtual void FolderMakeHardLink(Guid sessionID, Guid cardID, Guid shortcutID)
		{
			storageServer.FolderMakeHardLink(sessionID, cardID, shortcutID);
		}

		public virtual void FolderFindHardLink(Guid sessionID, Guid folderCardID, Guid cardID, out Guid shortcutID)
		{
			storageServer.FolderFindHardLink(sessionID, folderCardID, cardID, out shortcutID);
		}

		public virtual void FolderDeleteCard(Guid sessionID, Guid folderCardID, Guid cardID, bool permanent)
		{
			storageServer.FolderDeleteCard(sessionID, folderCardID, cardID, permanent);
		}

		public virtual void FolderDelete(Guid sessionID, Guid folderID, bool permanent)
		{
			storageServer.FolderDelete(sessionID, folderID, permanent);
		}

		public virtual void FolderMarkAll(Guid sessionID, Guid folderID, bool read)
		{
			storageServer.FolderMarkAll(sessionID, folderID, read);
		}

		public virtual void FolderPurge(Guid sessionID, Guid folderID, bool recursive, double maxDate)
		{
			storageServer.FolderPurge(sessionID, folderID, recursive, maxDate);
		}

		public virtual void FolderCopy(Guid sessionID, Guid folderID, Guid newParentFolderID, out Guid newFolderID)
		{
			storageServer.FolderCopy(sessionID, folderID, newParentFolderID, out newFolderID);
		}

		public virtual void FolderCopyEx(Guid sessionID, Guid folderID, Guid newParentFolderID, string newFolderName, out Guid newFolderID)
		{
			storageServer.FolderCopyEx(sessionID, folderID, newParentFolderID, newFolderName, out newFolderID);
		}

		public virtual void FolderCopyData(Guid sessionID, Guid folderID, Guid newParentFolderID, string folderOptions, out Guid newFolderID)
		{
			storageServer.FolderCopyData(sessionID, folderID, newParentFolderID, folderOptions, out newFolderID);
		}

		public virtual void FolderGetShortcuts(Guid sessionID, Guid folderCardID, Guid cardID, out string shortcuts, out bool usingCompression)
		{
			storageServer.FolderGetShortcuts(sessionID, folderCardID, cardID, out shortcuts, out usingCompression);
		}

		public virtual void FolderSetCardDescriptor(Guid sessionID, Guid cardID, byte[] descBytes, int securityInfo, int flags)
		{
			storageServer.FolderSetCardDescriptor(sessionID, cardID, descBytes, securityInfo, flags);
		}

		/// <summary>
		/// linkTypes and maxDistance are plain integers passed on unchecked. A zero or negative
		/// distance reaches the inner server without being changed.
		/// </summary>
		public virtual void LinkGetCardInfo(Guid sessionID, Guid instanceID, bool toCard, int linkTypes, int maxDistance, out string linksData, out bool usingCompression)
		{
			storageServer.LinkGetCardInfo(sessionID, instanceID, toCard, linkTypes, maxDistance, out linksData, out usingCompression);
		}

		public virtual void LinkClear(Guid sessionID, Guid sectionTypeID, Guid rowID, string fieldName)
		{
			storageServer.LinkClear(sessionID, sectionTypeID, rowID, fieldName);
		}

		public virtual void LinkGetParent(Guid sessionID, Guid instanceID, out Guid sourceInstanceID, out Guid sourceRowID, out Guid sourceFieldID, out Guid sourceSectionID)
		{
			storageServer.LinkGetParent(sessionID, instanceID, out sourceInstanceID, out sourceRowID, out sourceFieldID, out sourceSectionID);
		}

		/// <summary>
		/// The wrapper does not pair LockSet with LockClear, and it never releases a lock on its
		/// own. Every lock change is one forwarded call.
		/// </summary>
		public virtual void LockSet(Guid sessionID, Guid resourceID, ResourceTypeEnum resType, Guid sectionTypeID, Guid instanceID, bool checkOut)
		{
			storageServer.LockSet(sessionID, resourceID, resType, sectionTypeID, instanceID, checkOut);
		}

		public virtual void LockClear(Guid sessionID, Guid resourceID, bool forceUnlock)
		{
			storageServer.LockClear(sessionID, resourceID, forceUnlock);
		}

		public virtual void LockClearGroup(Guid sessionID, string items, bool forceUnlock, out string failedItems)
		{
			storageServer.LockClearGroup(sessionID, items, forceUnlock, out failedItems);
		}

		/// <summary>
		/// lockStatus and ownerName come from one inner call, so the owner reported belongs to the
		/// status reported with it.
		/// </summary>
		public virtual void LockGetInfo(Guid sessionID, Guid resourceID, out LockStatusEnum lockStatus, out string ownerName)
		{
			storageServer.LockGetInfo(sessionID, resourceID, out lockStatus, out ownerName);
		}

		public virtual void LockGetList(Guid sessionID, bool currentUserOnly, bool allTypes, ResourceTypeEnum resType, out string lockedObjects, out bool usingCompression)
		{
			storageServer.LockGetList(sessionID, currentUserOnly, allTypes, resType, out lockedObjects, out usingCompression);
		}

		/// <summary>
		/// LogWrite takes the operation as a uint, and LogWriteEx takes it as a Guid. An override
		/// of one has no effect on calls made through the other.
		/// </summary>
		public virtual void LogWrite(Guid sessionID, Guid resourceID, Guid typeID, Guid parentID, EventTypeEnum eventType, uint operation, string eventMsg, string eventData)
		{
			storageServer.LogWrite(sessionID, resourceID, typeID, parentID, eventType, operation, eventMsg, eventData);
		}

		public virtual void LogWriteEx(Guid sessionID, Guid resourceID, Guid typeID, Guid parentID, EventTypeEnum eventType, Guid operationId, string eventMsg, string eventData)
		{
			storageServer.LogWriteEx(sessionID, resourceID, typeID, parentID, eventType, operationId, eventMsg, eventData);
		}

		public virtual void LogRead(Guid sessionID, int messageID, out string messageData)
		{
			storageServer.LogRead(sessionID, messageID, out messageData);
		}

		public virtual void LogClear(Guid sessionID, string logRequestXml)
		{
			storageServer.LogClear(sessionID, logRequestXml);
		}

		public virtual void LogFind(Guid sessionID, string logRequestXml, out CursorInfo cursorInfo)
		{
			storageServer.LogFind(sessionID, logRequestXml, out cursorInfo);
		}

		/// <summary>
		/// All five out values come from the single inner call, so they form one consistent read of
		/// the strategy and not several separate reads.
		/// </summary>
		public virtual void LogGetStrategy(Guid sessionID, out LogStrategyEnum logStrategy, out ClearLogStrategyEnum clearLogStrategy, out int clearLogMaxCount, out int clearLogCutCount, out int clearLogCutDays)
		{
			storageServer.LogGetStrategy(sessionID, out logStrategy, out clearLogStrategy, out clearLogMaxCount, out clearLogCutCount, out clearLogCutDays);
		}

		public virtual void LogSetStrategy(Guid sessionID, LogStrategyEnum logStrategy, ClearLogStrategyEnum clearLogStrategy, int clearLogMaxCount, int clearLogCutCount, int clearLogCutDays)
		{
			storageServer.LogSetStrategy(sessionID, logStrategy, clearLogStrategy, clearLogMaxCount, clearLogCutCount, clearLogCutDays);
		}

		/// <summary>
		/// In the numerator methods the order of the zone and user parameters differs from one
		/// method to the next. For example, NumAllocateNumber takes userID before zoneName, while
		/// NumGetFirstFree takes it after. An override has to keep each signature's own order,
		/// because the forwarded call matches its arguments by position.
		/// </summary>
		public virtual void NumGetNumberStatus(Guid sessionID, Guid numeratorID, string zoneName, int number, out NumberStatusEnum numberStatus)
		{
			storageServer.NumGetNumberStatus(sessionID, numeratorID, zoneName, number, out numberStatus);
		}

		public virtual void NumGetNumbersStatus(Guid sessionID, Guid numeratorID, string zoneName, int firstNumber, int lastNumber, out CursorInfo cursorInfo)
		{
			storageServer.NumGetNumbersStatus(sessionID, numeratorID, zoneName, firstNumber, lastNumber, out cursorInfo);
		}

		public virtual void NumGetNumberByID(Guid sessionID, Guid numeratorID, string zoneName, Guid numberID, out int number)
		{
			storageServer.NumGetNumberByID(sessionID, numeratorID, zoneName, numberID, out number);
		}

		/// <summary>
		/// Unlike its neighbours, NumGetNumberID takes the zone as a Guid zoneID, not as a string
		/// zoneName.
		/// </summary>
		public virtual void NumGetNumberID(Guid sessionID, Guid numeratorID, Guid zoneID, int number, out Guid numberID)
		{
			storageServer.NumGetNumberID(sessionID, numeratorID, zoneID, number, out numberID);
		}

		/// <summary>
		/// The new bound and forceChange go through unchanged. No check is made here that a left
		/// bound stays below a right bound.
		/// </summary>
		public virtual void NumChangeLeftBound(Guid sessionID, Guid numeratorID, int newLeftBound, bool forceChange)
		{
			storageServer.NumChangeLeftBound(sessionID, numeratorID, newLeftBound, forceChange);
		}

		public virtual void NumChangeRightBound(Guid sessionID, Guid numeratorID, int newRightBound, bool forceChange)
		{
			storageServer.NumChangeRightBound(sessionID, numeratorID, newRightBound, forceChange);
		}

		public virtual void NumGetFirstFree(Guid sessionID, Guid numeratorID, string zoneName, Guid userID, out int number, out Guid numberID)
		{
			storageServer.NumGetFirstFree(sessionID, numeratorID, zoneName, userID, out number, out numberID);
		}

		public virtual void NumGetLastFree(Guid sessionID, Guid numeratorID, string zoneName, Guid userID, out int number, out Guid numberID)
		{
			storageServer.NumGetLastFree(sessionID, numeratorID, zoneName, userID, out number, out numberID);
		}

		public virtual void NumAllocateNumber(Guid sessionID, Guid numeratorID, Guid userID, string zoneName, int number, out Guid numberID)
		{
			storageServer.NumAllocateNumber(sessionID, numeratorID, userID, zoneName, number, out numberID);
		}

		public virtual void NumAllocateNumbers(Guid sessionID, Guid numeratorID, Guid userID, string zoneName, int firstNumber, int lastNumber)
		{
			storageServer.NumAllocateNumbers(sessionID, numeratorID, userID, zoneName, firstNumber, lastNumber);
		}

		public virtual void NumReleaseNumber(Guid sessionID, Guid numeratorID, string zoneName, int number)
		{
			storageServer.NumReleaseNumber(sessionID, numeratorID, zoneName, number);
		}

		public virtual void NumReleaseNumberByID(Guid sessionID, Guid numeratorID, Guid numberID)
		{
			storageServer.NumReleaseNumberByID(sessionID, numeratorID, numberID);
		}

		public virtual void NumReleaseNumbers(Guid sessionID, Guid numeratorID, string zoneName, int firstNumber, int lastNumbers)
		{
			storageServer.NumReleaseNumbers(sessionID, numeratorID, zoneName, firstNumber, lastNumbers);
		}

		public virtual void ReportGetList(Guid sessionID, out string reportList)
		{
			storageServer.ReportGetList(sessionID, out reportList);
		}

		public virtual void ReportGetInfo(Guid sessionID, Guid reportID, out string reportInfo)
		{
			storageServer.ReportGetInfo(sessionID, reportID, out reportInfo);
		}

		public virtual void ReportGetData(Guid sessionID, Guid reportID, string methodCall, out CursorInfo cursorInfo)
		{
			storageServer.ReportGetData(sessionID, reportID, methodCall, out cursorInfo);
		}

		/// <summary>
		/// Five Guid inputs of one type stand side by side here. An override that swapped two of
		/// them would still compile and would forward the wrong ids without notice. The call below
		/// keeps the declared order.
		/// </summary>
		public virtual void RowCreate(Guid sessionID, Guid sectionTypeID, Guid rowID, Guid instanceID, Guid parentRowID, Guid parentTreeRowID, out Guid newRowID)
		{
			storageServer.RowCreate(sessionID, sectionTypeID, rowID, instanceID, parentRowID, parentTreeRowID, out newRowID);
		}

		public virtual void RowDelete(Guid sessionID, Guid sectionTypeID, Guid rowID)
		{
			storageServer.RowDelete(sessionID, sectionTypeID, rowID);
		}

		public virtual void RowExists(Guid sessionID, Guid sectionTypeID, Guid rowID, out bool exists)
		{
			storageServer.RowExists(sessionID, sectionTypeID, rowID, out exists);
		}

		public virtual void RowMove(Guid sessionID, Guid sectionTypeID, Guid rowID, Guid newParentRowID, Guid newParentTreeRowID)
		{
			storageServer.RowMove(sessionID, sectionTypeID, rowID, newParentRowID, newParentTreeRowID);
		}

		/// <summary>
		/// RowCopy is the same: seven Guid inputs, matched by position in the forwarded call.
		/// </summary>
		public virtual void RowCopy(Guid sessionID, Guid sectionTypeID, Guid rowID, Guid newRowID, Guid newInstanceID, Guid newParentRowID, Guid newParentTreeRowID, out Guid newServerRowID)
		{
			storageServer.RowCopy(sessionID, sectionTypeID, rowID, newRowID, newInstanceID, newParentRowID, newParentTreeRowID, out newServerRowID);
		}

		public virtual void RowGetInfo(Guid sessionID, Guid sectionTypeID, Guid rowID, out Guid instanceID, out Guid parentRowID, out Guid parentTreeRowID)
		{
			storageServer.RowGetInfo(sessionID, sectionTypeID, rowID, out instanceID, out parentRowID, out parentTreeRowID);
		}

		public virtual void RowGetData(Guid sessionID, Guid sectionTypeID, Guid rowID, Guid instanceID, out string rowData, out bool usingCompression)
		{
			storageServer.RowGetData(sessionID, sectionTypeID, rowID, instanceID, out rowData, out usingCompression);
		}

		public virtual void RowGetDataByInstanceID(Guid sessionID, Guid instanceID, Guid sectionTypeID, out string rowData, out bool usingCompression)
		{
			storageServer.RowGetDataByInstanceID(sessionID, instanceID, sectionTypeID, out rowData, out usingCompression);
		}

		public virtual void RowSetData(Guid sessionID, Guid sectionTypeID, Guid rowID, string rowData)
		{
			storageServer.RowSetData(sessionID, sectionTypeID, rowID, rowData);
		}

		public virtual void RowGetHierarchy(Guid sessionID, Guid sectionTypeID, Guid rowID, out string hierarchyData)
		{
			storageServer.RowGetHierarchy(sessionID, sectionTypeID, rowID, out hierarchyData);
		}

		/// <summary>
		/// The filter string goes to the inner server unparsed. Rows come back with their own
		/// compression flag.
		/// </summary>
		public virtual void SearchRows(Guid sessionID, Guid instanceID, Guid sectionTypeID, string filter, out string rows, out bool usingCompression)
		{
			storageServer.SearchRows(sessionID, instanceID, sectionTypeID, filter, out rows, out usingCompression);
		}

		public virtual void SearchCards(Guid sessionID, string filter, out string cards, out bool usingCompression)
		{
			storageServer.SearchCards(sessionID, filter, out cards, out usingCompression);
		}

		public virtual void SearchCardsToFolder(Guid sessionID, string filter, bool loadFilter, Guid folderID)
		{
			storageServer.SearchCardsToFolder(sessionID, filter, loadFilter, folderID);
		}

		/// <summary>
		/// query, flags and parameters are forwarded as given. Any meaning of the flag bits belongs
		/// to the inner server.
		/// </summary>
		public virtual void SearchCardsEx(Guid sessionID, string query, int flags, string parameters, out CursorInfo cursorInfo)
		{
			storageServer.SearchCardsEx(sessionID, query, flags, parameters, out cursorInfo);
		}

		public virtual void SearchCardsToStore(Guid sessionID, string query, int flags, string parameters, Guid storeID)
		{
			storageServer.SearchCardsToStore(sessionID, query, flags, parameters, storeID);
		}

		public virtual void SearchCreate(Guid sessionID, Guid queryID, string query)
		{
			storageServer.SearchCreate(sessionID, queryID, query);
		}

		public virtual void SearchDelete(Guid sessionID, Guid queryID)
		{
			storageServer.SearchDelete(sessionID, queryID);
		}

		public virtual void SecurityGetSchema(Guid sessionID, out string securitySchema)
		{
			storageServer.SecurityGetSchema(sessionID, out securitySchema);
		}

		public virtual void SecurityIsAdmin(Guid sessionID, out bool isAdmin)
		{
			storageServer.SecurityIsAdmin(sessionID, out isAdmin);
		}

		public virtual void SecurityCheckAccess(Guid sessionID, SecureObjectEnum objectType, Guid locationID, Guid objectID, uint accessMask, out bool allowed)
		{
			storageServer.SecurityCheckAccess(sessionID, objectType, locationID, objectID, accessMask, out allowed);
		}

		/// <summary>
		/// accessMask and allowedMask are unsigned masks, passed in and returned as they are. The
		/// wrapper tests no bits, so both allowed and allowedMask come from the inner server.
		/// </summary>
		public virtual void SecurityCheckAccessEx(Guid sessionID, SecureObjectEnum objectType, Guid locationID, Guid objectID, Guid propID, uint accessMask, out bool allowed, out uint allowedMask)
		{
			storageServer.SecurityCheckAccessEx(sessionID, objectType, locationID, objectID, propID, accessMask, out allowed, out allowedMask);
		}

		public virtual void SecurityGetObjectDescriptor(Guid sessionID, SecureObjectEnum objectType, Guid objectID, Guid locationID, out byte[] descBytes)
		{
			storageServer.SecurityGetObjectDescriptor(sessionID, objectType, objectID, locationID, out descBytes);
		}

		public virtual void SecurityGetObjectDescriptorEx(Guid sessionID, SecureObjectEnum objectType, Guid objectID, Guid locationID, int securityInfo, out byte[] descBytes)
		{
			storageServer.SecurityGetObjectDescriptorEx(sessionID, objectType, objectID, locationID, securityInfo, out descBytes);
		}

		/// <summary>
		/// The caller's descBytes array is handed on, and the inner server creates the out
		/// newDescBytes. The two may be different arrays.
		/// </summary>
		public virtual void SecuritySetObjectDescriptor(Guid sessionID, SecureObjectEnum objectType, Guid objectID, Guid locationID, byte[] descBytes, out Guid descriptorID, out byte[] newDescBytes)
		{
			storageServer.SecuritySetObjectDescriptor(sessionID, objectType, objectID, locationID, descBytes, out descriptorID, out newDescBytes);
		}

		public virtual void SecuritySetObjectDescriptorEx(Guid sessionID, SecureObjectEnum objectType, Guid objectID, Guid locationID, byte[] descBytes, int securityInfo, out Guid descriptorID, out byte[] newDescBytes)
		{
			storageServer.SecuritySetObjectDescriptorEx(sessionID, objectType, objectID, locationID, descBytes, securityInfo, out descriptorID, out newDescBytes);
		}

		/// <summary>
		/// SessionLogin and SessionLoginEx are the only methods here that return a session id. Most
		/// of the others take one as their first argument, so overriding this pair decides which id
		/// a caller then passes to the rest.
		/// </summary>
		public virtual void SessionLogin(string baseName, string sessionSettings, out Guid sessionID, out string userSettings)
		{
			storageServer.SessionLogin(baseName, sessionSettings, out sessionID, out userSettings);
		}

		public virtual void SessionLoginEx(string baseName, string sessionSettings, int flags, out Guid sessionID, out CursorInfo sessionLoginResponse)
		{
			storageServer.SessionLoginEx(baseName, sessionSettings, flags, out sessionID, out sessionLoginResponse);
		}

		/// <summary>
		/// Keep-alive is forwarded like any other call. The wrapper runs no timer of its own, so
		/// the session stays alive only as often as a caller invokes this.
		/// </summary>
		public virtual void SessionKeepAlive(Guid sessionID)
		{
			storageServer.SessionKeepAlive(sessionID);
		}

		/// <summary>
		/// By default a logout through the wrapper reaches the inner server with the same id. A
		/// derived class that has to keep its session open overrides this method.
		/// </summary>
		public virtual void SessionLogout(Guid sessionID)
		{
			storageServer.SessionLogout(sessionID);
		}

		public virtual void SessionSetSettings(Guid sessionID, string settings)
		{
			storageServer.SessionSetSettings(sessionID, settings);
		}

		public virtual void SessionGetSettings(Guid sessionID, out string settings)
		{
			storageServer.SessionGetSettings(sessionID, out settings);
		}

		/// <summary>
		/// These two work by database name, not through the caller's own session. SessionTerminate
		/// names the session to end as its second argument, not its first.
		/// </summary>
		public virtual void SessionGetList(string baseName, out string sessions)
		{
			storageServer.SessionGetList(baseName, out sessions);
		}

		public virtual void SessionTerminate(string baseName, Guid sessionID)
		{
			storageServer.SessionTerminate(baseName, sessionID);
		}

		/// <summary>
		/// Here usingCompression is an input that describes data as it is sent. In TransformGetData
		/// it is an out value that describes the data returned.
		/// </summary>
		public virtual void TransformCreate(Guid sessionID, Guid cardTypeID, string alias, string name, int transformType, int contentType, int localeID, bool activeTransform, string data, bool usingCompression, out Guid transformID)
		{
			storageServer.TransformCreate(sessionID, cardTypeID, alias, name, transformType, contentType, localeID, activeTransform, data, usingCompression, out transformID);
		}

		public virtual void TransformDelete(Guid sessionID, Guid transformID)
		{
			storageServer.TransformDelete(sessionID, transformID);
		}

		public virtual void TransformGetList(Guid sessionID, Guid cardTypeID, out string transformList)
		{
			storageServer.TransformGetList(sessionID, cardTypeID, out transformList);
		}

		public virtual void TransformSetInfo(Guid sessionID, Guid transformID, string alias, string name, int transformType, int contentType, int localeID, bool activeTransform)
		{
			storageServer.TransformSetInfo(sessionID, transformID, alias, name, transformType, contentType, localeID, activeTransform);
		}

		public virtual void TransformSetData(Guid sessionID, Guid transformID, string data, bool usingCompression)
		{
			storageServer.TransformSetData(sessionID, transformID, data, usingCompression);
		}

		public virtual void TransformGetData(Guid sessionID, Guid transformID, out string transform, out bool usingCompression)
		{
			storageServer.TransformGetData(sessionID, transformID, out transform, out usingCompression);
		}

		/// <summary>
		/// This takes both a transformID and an alias. The wrapper forwards both and does not
		/// choose between them.
		/// </summary>
		public virtual void TransformGetDataEx(Guid sessionID, Guid transformID, string alias, out string data, out bool usingCompression)
		{
			storageServer.TransformGetDataEx(sessionID, transformID, alias, out data, out usingCompression);
		}

		public virtual void UserProfileGetInfo(Guid sessionID, string userName, out string curUserName, out Guid userID)
		{
			storageServer.UserProfileGetInfo(sessionID, userName, out curUserName, out userID);
		}

		public virtual void UserProfileSetInfo(Guid sessionID, string userName, Guid userID)
		{
			storageServer.UserProfileSetInfo(sessionID, userName, userID);
		}

		public virtual void UserProfileGetAccount(Guid sessionID, Guid userID, out string userAccount)
		{
			storageServer.UserProfileGetAccount(sessionID, userID, out userAccount);
		}

		public virtual void ViewCreate(Guid sessionID, Guid viewID, string viewDef)
		{
			storageServer.ViewCreate(sessionID, viewID, viewDef);
		}

		public virtual void ViewDelete(Guid sessionID, Guid viewID)
		{
			storageServer.ViewDelete(sessionID, viewID);
		}

		public virtual void ViewGetData(Guid sessionID, ViewSourceEnum viewSource, string source, string view, int flags, out CursorInfo cursorInfo)
		{
			storageServer.ViewGetData(sessionID, viewSource, source, view, flags, out cursorInfo);
		}

		public virtual void ViewGetDataEx(Guid sessionID, ViewSourceEnum viewSource, string source, string view, int flags, string parameters, out CursorInfo cursorInfo)
		{
			storageServer.ViewGetDataEx(sessionID, viewSource, source, view, flags, parameters, out cursorInfo);
		}

		/// <summary>
		/// ViewReadData returns a CursorInfoEx, while the other view methods return a CursorInfo.
		/// </summary>
		public virtual void ViewReadData(Guid sessionID, string viewReadRequest, string searchXml, string paramXml, out CursorInfoEx cursorInfo)
		{
			storageServer.ViewReadData(sessionID, viewReadRequest, searchXml, paramXml, out cursorInfo);
		}

		public virtual void WorkflowGetProcessList(Guid sessionID, out string processList)
		{
			storageServer.WorkflowGetProcessList(sessionID, out processList);
		}

		public virtual void WorkflowGetProcessListEx(Guid sessionID, int states, out string processList)
		{
			storageServer.WorkflowGetProcessListEx(sessionID, states, out processList);
		}

		public virtual void WorkflowGetProcessInfo(Guid sessionID, Guid processID, out string processInfo)
		{
			storageServer.WorkflowGetProcessInfo(sessionID, processID, out processInfo);
		}

		public virtual void WorkflowPrepareProcess(Guid sessionID, Guid processID)
		{
			storageServer.WorkflowPrepareProcess(sessionID, processID);
		}

		public virtual void WorkflowStartProcess(Guid sessionID, Guid processID)
		{
			storageServer.WorkflowStartProcess(sessionID, processID);
		}

		public virtual void WorkflowStopProcess(Guid sessionID, Guid processID)
		{
			storageServer.WorkflowStopProcess(sessionID, processID);
		}

		public virtual void WorkflowPauseProcess(Guid sessionID, Guid processID)
		{
			storageServer.WorkflowPauseProcess(sessionID, processID);
		}

		public virtual void WorkflowResumeProcess(Guid sessionID, Guid processID)
		{
			storageServer.WorkflowResumeProcess(sessionID, processID);
		}

		public virtual void WorkflowStepProcess(Guid sessionID, Guid processID)
		{
			storageServer.WorkflowStepProcess(sessionID, processID);
		}

		/// <summary>
		/// changeDateTime is a double, like maxDate, and passes through without conversion.
		/// </summary>
		public virtual void WorkflowGetActiveProcesses(Guid sessionID, string serviceID, int priority, double changeDateTime, out CursorInfo cursorInfo)
		{
			storageServer.WorkflowGetActiveProcesses(sessionID, serviceID, priority, changeDateTime, out cursorInfo);
		}

		public virtual void WorkflowPromoteProcesses(Guid sessionID, string serviceID, int priority, bool promoteProcessesWithLowerPriority)
		{
			storageServer.WorkflowPromoteProcesses(sessionID, serviceID, priority, promoteProcessesWithLowerPriority);
		}

		public virtual void WorkflowPromoteProcess(Guid sessionID, string processID)
		{
			storageServer.WorkflowPromoteProcess(sessionID, processID);
		}

		/// <summary>
		/// Ten arguments are forwarded by position. Several of them are adjacent strings, so a swap
		/// in an override would compile without warning.
		/// </summary>
		public virtual void WorkflowLogMessage(Guid sessionID, Guid processID, int actionType, string action, int priority, string functionName, string changeState, string inputData, string outputData, string details)
		{
			storageServer.WorkflowLogMessage(sessionID, processID, actionType, action, priority, functionName, changeState, inputData, outputData, details);
		}

		public virtual void WorkflowSetProcessPriority(Guid sessionID, Guid processID, int priority)
		{
			storageServer.WorkflowSetProcessPriority(sessionID, processID, priority);
		}

		public virtual void WorkflowSetServiceState(Guid sessionID, string serviceID, WorkflowServiceStateEnum state)
		{
			storageServer.WorkflowSetServiceState(sessionID, serviceID, state);
		}

		/// <summary>
		/// methodCall is handed to the inner server untouched, with compressed passed alongside it.
		/// The wrapper adds no dispatch of its own.
		/// </summary>
		public virtual void ExtensionExecuteMethod(Guid sessionID, string methodCall, bool compressed, out string result)
		{
			storageServer.ExtensionExecuteMethod(sessionID, methodCall, compressed, out result);
		}

		public virtual void ExtensionExecuteCursorMethod(Guid sessionID, string methodCall, bool compressed, out CursorInfo cursorInfo)
		{
			storageServer.ExtensionExecuteCursorMethod(sessionID, methodCall, compressed, out cursorInfo);
		}

		/// <summary>
		/// This is the only method here with neither a session nor a database argument, so it can
		/// be called before any login. curDateTime is a double, like maxDate.
		/// </summary>
		public virtual void GetServerDateTime(out double curDateTime)
		{
			storageServer.GetServerDateTime(out curDateTime);
		}

		/// <summary>
		/// The batch XML is forwarded in one call and is not split or inspected, so it reaches the
		/// inner server in one piece.
		/// </summary>
		public virtual void BatchUpdate(Guid sessionID, string batchXml, bool compressed)
		{
			storageServer.BatchUpdate(sessionID, batchXml, compressed);
		}
	}
}
