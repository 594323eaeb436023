using System;

namespace CalleFen.Platform.StorageServer
{
	/// <summary>
	/// Сервер хранилища: the public surface of <see cref="StorageServer"/>, through which clients and
	/// wrappers (<see cref="Interface.StorageServerWrapper"/>) call it.
	/// </summary>
	public interface IStorageServer
	{
		/// <summary>Возвращает список библиотек карточек.</summary>
		void CardLibGetList(Guid sessionID, out string cardLibInfo, out bool usingCompression);

		/// <summary>Возвращает список типов карточек.</summary>
		void CardLibGetInfo(Guid sessionID, Guid cardLibID, CardTypeInfoEnum infoType, out string cardLibInfo, out bool usingCompression);

		/// <summary>Возвращает список типов карточек.</summary>
		void CardLibGetInfoInstall(Guid sessionID, Guid cardLibID, out string cardLibInfo, out bool usingCompression);

		/// <summary>Возвращает список карточек указанного типа.</summary>
		void CardGetList(Guid sessionID, Guid cardTypeID, out string cardInfo);

		/// <summary>Создаёт новый экземпляр карточки указанного типа.</summary>
		void CardCreate(Guid sessionID, Guid cardTypeID, ref Guid newInstanceID);

		/// <summary>Создаёт новый экземпляр карточки указанного типа.</summary>
		void CardCreateEx(Guid sessionID, Guid cardTypeID, ref Guid newInstanceID, out string cardInfo);

		/// <summary>Удаляет указанную карточку.</summary>
		void CardDelete(Guid sessionID, Guid instanceID, bool permanent);

		/// <summary>Удаяет указанные карточки.</summary>
		void CardDeleteGroup(Guid sessionID, string items, bool permanent, out string failedItems);

		/// <summary>Восстанавливает указанную карточку.</summary>
		void CardRestore(Guid sessionID, Guid instanceID);

		/// <summary>Восстанавливает указанные карточки.</summary>
		void CardRestoreGroup(Guid sessionID, string items, out string failedItems);

		/// <summary>Окончательно удаляет карточки указанного типа, которые были удалены раньше указанной даты..</summary>
		void CardPurge(Guid sessionID, Guid cardTypeID, double maxDate);

		/// <summary>Возвращает информацию о карточке.</summary>
		void CardGetInfo(Guid sessionID, Guid instanceID, out string cardInfo);

		/// <summary>Устанавливает информацию о карточке.</summary>
		void CardSetInfo(Guid sessionID, Guid instanceID, string description, bool template, string topic);

		/// <summary>Устанавливает признак прочитанности.</summary>
		void CardSetReadStatus(Guid sessionID, Guid instanceID, bool wasRead);

		/// <summary>Возвращает расширенную информацию о карточке (Начиная с версии 2.10).</summary>
		void CardGetInfoEx(Guid sessionID, Guid instanceID, string timestampRequest, out string cardInfo);

		/// <summary>Возвращает расширенную информацию о карточке.</summary>
		void CardGetState(Guid sessionID, Guid instanceID, out CardStateEnum state);

		/// <summary>Копирует указанную карточку (начиная с версии 2.10).</summary>
		void CardCopy(Guid sessionID, Guid instanceID, out Guid newInstanceID);

		/// <summary>Копирует списка карточек.</summary>
		void CardCopyGroup(Guid sessionID, string items, out string newItems, out string failedItems);

		/// <summary>Помещает указанную карточку в список тематических ссылок.</summary>
		void CardAddToTopicChain(Guid sessionID, Guid instanceID, Guid addToCardID);

		/// <summary>Размещает карточку в архив.</summary>
		void CardArchive(Guid sessionID, Guid instanceID, int options);

		/// <summary>Размещает список карточек в архив.</summary>
		void CardArchiveGroup(Guid sessionID, string items, int options, out string failedItems);

		/// <summary>Восстанавливает карточку из архива.</summary>
		void CardDearchive(Guid sessionID, Guid instanceID, int options);

		/// <summary>Востанавливает списка карточек из архива.</summary>
		void CardDearchiveGroup(Guid sessionID, string items, int options, out string failedItems);

		/// <summary>Возвращает список типов карточек.</summary>
		void CardTypeGetList(Guid sessionID, out string cardTypeInfo, out bool usingCompression);

		/// <summary>Возвращает информацию о типе карточки.</summary>
		void CardTypeGetInfo(Guid sessionID, Guid cardTypeID, CardTypeInfoEnum infoType, out string cardTypeInfo, out bool usingCompression);

		/// <summary>Устанавливает опции для типа карточек.</summary>
		void CardTypeSetOptions(Guid sessionID, Guid cardTypeID, ref int options);

		/// <summary>Добавляет закодированный объект.</summary>
		void CryptoAddObject(Guid sessionID, Guid objectID, string accountName, Guid representUserID, CryptoDataTypeEnum dataType, string certThumbprint, byte[] data, string description, out Guid cryptoID);

		/// <summary>Получает закодированный объект.</summary>
		void CryptoGetObject(Guid sessionID, Guid objectID, string accountName, CryptoDataTypeEnum dataType, out byte[] data);

		/// <summary>Получает закодированный объект по Идентификатору.</summary>
		void CryptoGetObjectByID(Guid sessionID, Guid cryptoID, out byte[] data);

		/// <summary>Удаляет закодированный объект.</summary>
		void CryptoDeleteObject(Guid sessionID, Guid objectID, string accountName, bool deleteAll, CryptoDataTypeEnum dataType);

		/// <summary>Удаляет закодированный объект по заданному Идентификатору.</summary>
		void CryptoDeleteObjectByID(Guid sessionID, Guid cryptoID);

		/// <summary>Получает список закодированных объектов.</summary>
		void CryptoListObjects(Guid sessionID, Guid objectID, CryptoDataTypeEnum dataType, string representUserID, string certThumbprint, out string objectList);

		/// <summary>Получает информацию о закодированном объекте по указанному идентификатору.</summary>
		void CryptoGetObjectInfo(Guid sessionID, Guid cryptoID, out string objectInfo);

		/// <summary>Открывает курсор данных карточки.</summary>
		void CursorOpenCardData(Guid sessionID, Guid instanceID, ref long timestamp, out CursorInfo cursorInfo);

		/// <summary>Открывает курсор данных раздела.</summary>
		void CursorOpenSectionData(Guid sessionID, ObjectInfo objectInfo, ReadTypeEnum readType, ref long timestamp, out CursorInfo cursorInfo);

		/// <summary>Читает страницу курсора.</summary>
		void CursorReadPage(Guid sessionID, Guid cursorID, uint pageNum, out string data, out bool usingCompression);

		/// <summary>Возвращает количество страниц постраничного курсора.</summary>
		void CursorGetPageCount(Guid sessionID, Guid cursorID, out uint count);

		/// <summary>Закрывает курсор. Не имеет значения, какой это был курсор.</summary>
		void CursorClose(Guid sessionID, Guid cursorID);

		/// <summary>Проверяет, существует ли указанный файл.</summary>
		void FileExists(Guid sessionID, Guid fileID, out bool exists);

		/// <summary>Возвращает информацию о файле.</summary>
		void FileGetInfo(Guid sessionID, Guid fileID, out string fileInfo);

		/// <summary>Устанавливает информацию о файле.</summary>
		void FileSetInfo(Guid sessionID, Guid fileID, string fileInfoXml);

		/// <summary>Открывает указанный файл.</summary>
		void FileOpen(Guid sessionID, Guid fileID, bool modify, out Guid fileHandleID);

		/// <summary>Открывает указанный файл (расширенная операция).</summary>
		void FileOpenEx(Guid sessionID, Guid fileID, bool modify, string optionsXml, out Guid fileHandleID);

		/// <summary>Закрывает файл, открытый в режиме модификации.</summary>
		void FileClose(Guid sessionID, Guid fileHandleID, bool commitWrite);

		/// <summary>Создаёт новый файл указанного типа.</summary>
		void FileCreate(Guid sessionID, string name, out Guid fileID);

		/// <summary>Создаёт копию указанного файла.</summary>
		void FileCopy(Guid sessionID, Guid fileID, out Guid newFileID);

		/// <summary>Удаляет файл.</summary>
		void FileDelete(Guid sessionID, Guid fileID);

		/// <summary>Читает данные из потока.</summary>
		void FileRead(Guid sessionID, Guid fileHandleID, out bool compressed, out byte[] fileData);

		/// <summary>Записывает данные в поток.</summary>
		void FileWrite(Guid sessionID, Guid fileHandleID, bool compressed, byte[] fileData);

		/// <summary>Находит файлы, соответствующие указанным параметрам.</summary>
		void FileFind(Guid sessionID, string fileSearchXml, out string foundFiles);

		/// <summary>Заменяет указанный файл другим.</summary>
		void FileReplace(Guid sessionID, Guid fileID, Guid newFileID);

		/// <summary>Показывает превью.</summary>
		void FileGetPreview(Guid sessionID, Guid fileID, out string previewData);

		/// <summary>Архивирует указанный файл.</summary>
		void FileArchive(Guid sessionID, Guid fileID, bool delay);

		/// <summary>Архивирует список файлов.</summary>
		void FileArchiveGroup(Guid sessionID, string items, bool delay, out string failedItems);

		/// <summary>Восстанавливает указанный файл из архива.</summary>
		void FileDearchive(Guid sessionID, Guid fileID, bool delay);

		/// <summary>Восстанавливает список файлов из архива.</summary>
		void FileDearchiveGroup(Guid sessionID, string items, bool delay, out string failedItems);

		/// <summary>Переводит файл в офлайн-состояние.</summary>
		void FileTakeOffLine(Guid sessionID, Guid fileID, bool autoRestore);

		/// <summary>Переводит файлы из списка в офлайн-состояние.</summary>
		void FileTakeOffLineGroup(Guid sessionID, string items, bool autoRestore, out string failedItems);

		/// <summary>Снимает файл из офлайн-состояния.</summary>
		void FileBringOnLine(Guid sessionID, Guid fileID);

		/// <summary>Снимает список файлов из офлайн-состояния.</summary>
		void FileBringOnLineGroup(Guid sessionID, string items, out string failedItems);

		/// <summary>Возвращает количество непрочитанных карточек с учётом вложенных папок.</summary>
		void FolderGetUnreadCount(Guid sessionID, Guid folderID, out int unread);

		/// <summary>Возвращает количество непрочитанных карточек с учётом вложенных папок (расширенная операция).</summary>
		void FolderGetUnreadCountEx(Guid sessionID, Guid folderID, bool includeArchived, out int unread);

		/// <summary>Получает списка папок с указанными параметрами.</summary>
		void FolderGetInfoGroup(Guid sessionID, string folderIDs, string folderInfoOptions, out CursorInfo cursorInfo);

		/// <summary>Находит и создаёт атрибут папки указанной карточки (папку на папку).</summary>
		void FolderMakeHardLink(Guid sessionID, Guid cardID, Guid shortcutID);

		/// <summary>Ищет атрибут папки указанной папки (папка на папку).</summary>
		void FolderFindHardLink(Guid sessionID, Guid folderCardID, Guid cardID, out Guid shortcutID);

		/// <summary>Удаляет карточку из указанной папки.</summary>
		void FolderDeleteCard(Guid sessionID, Guid folderCardID, Guid cardID, bool permanent);

		/// <summary>Удаляет указанную папку вместе со списком её сборных карточек.</summary>
		void FolderDelete(Guid sessionID, Guid folderID, bool permanent);

		/// <summary>Устанавливает все карточки в указанной папке в состояние прочитано/непрочитано.</summary>
		void FolderMarkAll(Guid sessionID, Guid folderID, bool read);

		/// <summary>Окончательно удаляет карточки, которые в указанной папке были удалены раньше указанной даты.</summary>
		void FolderPurge(Guid sessionID, Guid folderID, bool recursive, double maxDate);

		/// <summary>Копирует папку, включая все вложенные в неё папки и карточки.</summary>
		void FolderCopy(Guid sessionID, Guid folderID, Guid newParentFolderID, out Guid newFolderID);

		/// <summary>Копирует папку, включая все вложенные в неё папки и карточки.</summary>
		void FolderCopyEx(Guid sessionID, Guid folderID, Guid newParentFolderID, string newFolderName, out Guid newFolderID);

		/// <summary>Копирует папку.</summary>
		void FolderCopyData(Guid sessionID, Guid folderID, Guid newParentFolderID, string folderOptions, out Guid newFolderID);

		/// <summary>Возвращает список атрибутов папок, которые указывают на указанную карточку.</summary>
		void FolderGetShortcuts(Guid sessionID, Guid folderCardID, Guid cardID, out string shortcuts, out bool usingCompression);

		/// <summary>Устанавливает дексриптор доступа карточке.</summary>
		void FolderSetCardDescriptor(Guid sessionID, Guid cardID, byte[] descBytes, int securityInfo, int flags);

		/// <summary>Возвращает списка карточек, на которые указывают связи указанной карточки.</summary>
		void LinkGetCardInfo(Guid sessionID, Guid instanceID, bool toCard, int linkTypes, int maxDistance, out string linksData, out bool usingCompression);

		/// <summary>Удаляет ссылку.</summary>
		void LinkClear(Guid sessionID, Guid sectionTypeID, Guid rowID, string fieldName);

		/// <summary>Возвращает карточку, на которую указывает связь указанной карточки.</summary>
		void LinkGetParent(Guid sessionID, Guid instanceID, out Guid sourceInstanceID, out Guid sourceRowID, out Guid sourceFieldID, out Guid sourceSectionID);

		/// <summary>Устанавливает блокировку.</summary>
		void LockSet(Guid sessionID, Guid resourceID, ResourceTypeEnum resType, Guid sectionTypeID, Guid instanceID, bool checkOut);

		/// <summary>Снимает блокировку.</summary>
		void LockClear(Guid sessionID, Guid resourceID, bool forceUnlock);

		/// <summary>Снимает блокировки с группы карточек.</summary>
		void LockClearGroup(Guid sessionID, string items, bool forceUnlock, out string failedItems);

		/// <summary>Возвращает статус блокировки.</summary>
		void LockGetInfo(Guid sessionID, Guid resourceID, out LockStatusEnum lockStatus, out string ownerName);

		/// <summary>Получает список заблокированих ресурсов указанного типа.</summary>
		void LockGetList(Guid sessionID, bool currentUserOnly, bool allTypes, ResourceTypeEnum resType, out string lockedObjects, out bool usingCompression);

		/// <summary>Записывает событие в журнал.</summary>
		void LogWrite(Guid sessionID, Guid resourceID, Guid typeID, Guid parentID, EventTypeEnum eventType, uint operation, string eventMsg, string eventData);

		/// <summary>Записывает событие в журнал (расширенная операция).</summary>
		void LogWriteEx(Guid sessionID, Guid resourceID, Guid typeID, Guid parentID, EventTypeEnum eventType, Guid operationId, string eventMsg, string eventData);

		/// <summary>Возвращает указанное событие из журнала.</summary>
		void LogRead(Guid sessionID, int messageID, out string messageData);

		/// <summary>Очищает журнал по шаблону.</summary>
		void LogClear(Guid sessionID, string logRequestXml);

		/// <summary>Возвращает указанные сообщения из журнала соответствующие переданному шаблону.</summary>
		void LogFind(Guid sessionID, string logRequestXml, out CursorInfo cursorInfo);

		/// <summary>Возвращает стратегию управления журналом.</summary>
		void LogGetStrategy(Guid sessionID, out LogStrategyEnum logStrategy, out ClearLogStrategyEnum clearLogStrategy, out int clearLogMaxCount, out int clearLogCutCount, out int clearLogCutDays);

		/// <summary>Устанавливает стратегию управления журналом. Анализатор событий: если стратегия управления журналом SLS_LogOldRecords,</summary>
		void LogSetStrategy(Guid sessionID, LogStrategyEnum logStrategy, ClearLogStrategyEnum clearLogStrategy, int clearLogMaxCount, int clearLogCutCount, int clearLogCutDays);

		/// <summary>Возвращает статус номера.</summary>
		void NumGetNumberStatus(Guid sessionID, Guid numeratorID, string zoneName, int number, out NumberStatusEnum numberStatus);

		/// <summary>Возвращает статусы набора номеров в текущей зоне.</summary>
		void NumGetNumbersStatus(Guid sessionID, Guid numeratorID, string zoneName, int firstNumber, int lastNumber, out CursorInfo cursorInfo);

		/// <summary>Возвращает номер по ID на указанном нумераторе в текущей зоне.</summary>
		void NumGetNumberByID(Guid sessionID, Guid numeratorID, string zoneName, Guid numberID, out int number);

		/// <summary>Возвращает ID соответствующего номера.</summary>
		void NumGetNumberID(Guid sessionID, Guid numeratorID, Guid zoneID, int number, out Guid numberID);

		/// <summary>Изменяет левую границу диапазона нумератора.</summary>
		void NumChangeLeftBound(Guid sessionID, Guid numeratorID, int newLeftBound, bool forceChange);

		/// <summary>Изменяет правую границу диапазона нумератора.</summary>
		void NumChangeRightBound(Guid sessionID, Guid numeratorID, int newRightBound, bool forceChange);

		/// <summary>Находит первый свободный номер из диапазона (в случае номерных групп (нумераторы с ответственными группами)  сначала ищутся номера,</summary>
		void NumGetFirstFree(Guid sessionID, Guid numeratorID, string zoneName, Guid userID, out int number, out Guid numberID);

		/// <summary>Находит последний свободный номер из диапазона (в случае номерных групп (нумераторы с ответственными группами)  сначала ищутся номера,</summary>
		void NumGetLastFree(Guid sessionID, Guid numeratorID, string zoneName, Guid userID, out int number, out Guid numberID);

		/// <summary>Выделяет номер в текущей зоне или проверяет, может ли назначением нумератор номер конкретному пользователю</summary>
		void NumAllocateNumber(Guid sessionID, Guid numeratorID, Guid userID, string zoneName, int number, out Guid numberID);

		/// <summary>Выделяет набор номеров в текущей зоне.</summary>
		void NumAllocateNumbers(Guid sessionID, Guid numeratorID, Guid userID, string zoneName, int firstNumber, int lastNumber);

		/// <summary>Освобождает номер с заданным номером в текущей зоне.</summary>
		void NumReleaseNumber(Guid sessionID, Guid numeratorID, string zoneName, int number);

		/// <summary>Освобождает номер с указанным ID на указанном нумераторе в текущей зоне.</summary>
		void NumReleaseNumberByID(Guid sessionID, Guid numeratorID, Guid numberID);

		/// <summary>Освобождает набор номеров в текущей зоне.</summary>
		void NumReleaseNumbers(Guid sessionID, Guid numeratorID, string zoneName, int firstNumber, int lastNumbers);

		/// <summary>Возвращает список отчётов.</summary>
		void ReportGetList(Guid sessionID, out string reportList);

		/// <summary>Возвращает данные отчета.</summary>
		void ReportGetInfo(Guid sessionID, Guid reportID, out string reportInfo);

		/// <summary>Возвращает данные для построения отчёта.</summary>
		void ReportGetData(Guid sessionID, Guid reportID, string methodCall, out CursorInfo cursorInfo);

		/// <summary>Создаёт новую строку раздела и при необходимости добавялет её в древовидный реестр.</summary>
		void RowCreate(Guid sessionID, Guid sectionTypeID, Guid rowID, Guid instanceID, Guid parentRowID, Guid parentTreeRowID, out Guid newRowID);

		/// <summary>Удаляет строку.</summary>
		void RowDelete(Guid sessionID, Guid sectionTypeID, Guid rowID);

		/// <summary>Проверяет существование строки в таблице.</summary>
		void RowExists(Guid sessionID, Guid sectionTypeID, Guid rowID, out bool exists);

		/// <summary>Перемещает строку в новую, указанную папку.</summary>
		void RowMove(Guid sessionID, Guid sectionTypeID, Guid rowID, Guid newParentRowID, Guid newParentTreeRowID);

		/// <summary>Копирует строку.</summary>
		void RowCopy(Guid sessionID, Guid sectionTypeID, Guid rowID, Guid newRowID, Guid newInstanceID, Guid newParentRowID, Guid newParentTreeRowID, out Guid newServerRowID);

		/// <summary>Возвращает информацию о строке таблицы.</summary>
		void RowGetInfo(Guid sessionID, Guid sectionTypeID, Guid rowID, out Guid instanceID, out Guid parentRowID, out Guid parentTreeRowID);

		/// <summary>Возвращает данные указанной строки.</summary>
		void RowGetData(Guid sessionID, Guid sectionTypeID, Guid rowID, Guid instanceID, out string rowData, out bool usingCompression);

		/// <summary>Возвращает данные указанной строки.</summary>
		void RowGetDataByInstanceID(Guid sessionID, Guid instanceID, Guid sectionTypeID, out string rowData, out bool usingCompression);

		/// <summary>Устанавливает данные строки.</summary>
		void RowSetData(Guid sessionID, Guid sectionTypeID, Guid rowID, string rowData);

		/// <summary>Возвращает цепочку родительских строк указанной строки.</summary>
		void RowGetHierarchy(Guid sessionID, Guid sectionTypeID, Guid rowID, out string hierarchyData);

		/// <summary>Сохраняет пользовательский запрос.</summary>
		void SearchRows(Guid sessionID, Guid instanceID, Guid sectionTypeID, string filter, out string rows, out bool usingCompression);

		/// <summary>Получает список карточек по пользовательскому запросу.</summary>
		void SearchCards(Guid sessionID, string filter, out string cards, out bool usingCompression);

		/// <summary>Ищет публикацию по пользовательскому запросу.</summary>
		void SearchCardsToFolder(Guid sessionID, string filter, bool loadFilter, Guid folderID);

		/// <summary>Ищет публикации в соответствии с настроенными параметрами контрола.</summary>
		void SearchCardsEx(Guid sessionID, string query, int flags, string parameters, out CursorInfo cursorInfo);

		/// <summary>Ищет публикации.</summary>
		void SearchCardsToStore(Guid sessionID, string query, int flags, string parameters, Guid storeID);

		/// <summary>Создаёт запрос на поиск публикаций.</summary>
		void SearchCreate(Guid sessionID, Guid queryID, string query);

		/// <summary>Удаляет запрос на поиск публикаций.</summary>
		void SearchDelete(Guid sessionID, Guid queryID);

		/// <summary>Возвращает схему безопасности, установленную на базу данных.</summary>
		void SecurityGetSchema(Guid sessionID, out string securitySchema);

		/// <summary>Проверяет, является ли текущий пользователь системным администратором.</summary>
		void SecurityIsAdmin(Guid sessionID, out bool isAdmin);

		/// <summary>Проверяет права доступа.</summary>
		void SecurityCheckAccess(Guid sessionID, SecureObjectEnum objectType, Guid locationID, Guid objectID, uint accessMask, out bool allowed);

		/// <summary>Проверяет права доступа (расширенная операция).</summary>
		void SecurityCheckAccessEx(Guid sessionID, SecureObjectEnum objectType, Guid locationID, Guid objectID, Guid propID, uint accessMask, out bool allowed, out uint allowedMask);

		/// <summary>Возвращает дескриптор доступа объекта.</summary>
		void SecurityGetObjectDescriptor(Guid sessionID, SecureObjectEnum objectType, Guid objectID, Guid locationID, out byte[] descBytes);

		/// <summary>Возвращает дескриптор доступа объекта (расширенная операция).</summary>
		void SecurityGetObjectDescriptorEx(Guid sessionID, SecureObjectEnum objectType, Guid objectID, Guid locationID, int securityInfo, out byte[] descBytes);

		/// <summary>Устанавливает дескриптор доступа объекта.</summary>
		void SecuritySetObjectDescriptor(Guid sessionID, SecureObjectEnum objectType, Guid objectID, Guid locationID, byte[] descBytes, out Guid descriptorID, out byte[] newDescBytes);

		/// <summary>Устанавливает дескриптор доступа объекта (расширенная операция).</summary>
		void SecuritySetObjectDescriptorEx(Guid sessionID, SecureObjectEnum objectType, Guid objectID, Guid locationID, byte[] descBytes, int securityInfo, out Guid descriptorID, out byte[] newDescBytes);

		/// <summary>Соединяет сессию.</summary>
		void SessionLogin(string baseName, string sessionSettings, out Guid sessionID, out string userSettings);

		/// <summary>Соединяет сессию (расширенная операция).</summary>
		void SessionLoginEx(string baseName, string sessionSettings, int flags, out Guid sessionID, out CursorInfo sessionLoginResponse);

		/// <summary>Проверяет, жива ли сессия.</summary>
		void SessionKeepAlive(Guid sessionID);

		/// <summary>Отключает сессию.</summary>
		void SessionLogout(Guid sessionID);

		/// <summary>Устанавливает настройки сессии.</summary>
		void SessionSetSettings(Guid sessionID, string settings);

		/// <summary>Возвращает настройки сессии.</summary>
		void SessionGetSettings(Guid sessionID, out string settings);

		/// <summary>Возвращает список активных сессий.</summary>
		void SessionGetList(string baseName, out string sessions);

		/// <summary>Удаляет сессию.</summary>
		void SessionTerminate(string baseName, Guid sessionID);

		/// <summary>Создаёт трансформацию.</summary>
		void TransformCreate(Guid sessionID, Guid cardTypeID, string alias, string name, int transformType, int contentType, int localeID, bool activeTransform, string data, bool usingCompression, out Guid transformID);

		/// <summary>Удаляет трансформацию.</summary>
		void TransformDelete(Guid sessionID, Guid transformID);

		/// <summary>Возвращает список трансформаций для типа карточек.</summary>
		void TransformGetList(Guid sessionID, Guid cardTypeID, out string transformList);

		/// <summary>Устанвливает информацию трансформации.</summary>
		void TransformSetInfo(Guid sessionID, Guid transformID, string alias, string name, int transformType, int contentType, int localeID, bool activeTransform);

		/// <summary>Устанавливает данные трансформации.</summary>
		void TransformSetData(Guid sessionID, Guid transformID, string data, bool usingCompression);

		/// <summary>Возвращает данные трансформации.</summary>
		void TransformGetData(Guid sessionID, Guid transformID, out string transform, out bool usingCompression);

		/// <summary>Возвращает данные трансформации (расширенная операция).</summary>
		void TransformGetDataEx(Guid sessionID, Guid transformID, string alias, out string data, out bool usingCompression);

		/// <summary>Получает информацию о пользователе.</summary>
		void UserProfileGetInfo(Guid sessionID, string userName, out string curUserName, out Guid userID);

		/// <summary>Устанавливает информацию о пользователе.</summary>
		void UserProfileSetInfo(Guid sessionID, string userName, Guid userID);

		/// <summary>Получает имя пользователя системы безопасности по сотруднику.</summary>
		void UserProfileGetAccount(Guid sessionID, Guid userID, out string userAccount);

		/// <summary>Создаёт представление.</summary>
		void ViewCreate(Guid sessionID, Guid viewID, string viewDef);

		/// <summary>Удаляет представление.</summary>
		void ViewDelete(Guid sessionID, Guid viewID);

		/// <summary>Возвращает курсор для получения данных.</summary>
		void ViewGetData(Guid sessionID, ViewSourceEnum viewSource, string source, string view, int flags, out CursorInfo cursorInfo);

		/// <summary>Возвращает курсор для получения данных (расширенная операция).</summary>
		void ViewGetDataEx(Guid sessionID, ViewSourceEnum viewSource, string source, string view, int flags, string parameters, out CursorInfo cursorInfo);

		/// <summary>Чтение представления.</summary>
		void ViewReadData(Guid sessionID, string viewReadRequest, string searchXml, string paramXml, out CursorInfoEx cursorInfo);

		/// <summary>Возвращает список запущенных процессов.</summary>
		void WorkflowGetProcessList(Guid sessionID, out string processList);

		/// <summary>Возвращает список запущенных процессов (расширенная операция).</summary>
		void WorkflowGetProcessListEx(Guid sessionID, int states, out string processList);

		/// <summary>Возвращает информацию о процессе.</summary>
		void WorkflowGetProcessInfo(Guid sessionID, Guid processID, out string processInfo);

		/// <summary>Подготавливает процесс(ы).</summary>
		void WorkflowPrepareProcess(Guid sessionID, Guid processID);

		/// <summary>Запускает процесс на выполнение.</summary>
		void WorkflowStartProcess(Guid sessionID, Guid processID);

		/// <summary>Останавливает процесс.</summary>
		void WorkflowStopProcess(Guid sessionID, Guid processID);

		/// <summary>Приостанавливает процесс.</summary>
		void WorkflowPauseProcess(Guid sessionID, Guid processID);

		/// <summary>Продолжает выполнение процесса.</summary>
		void WorkflowResumeProcess(Guid sessionID, Guid processID);

		/// <summary>Выполняет шаг процесса.</summary>
		void WorkflowStepProcess(Guid sessionID, Guid processID);

		/// <summary>Возвращает курсор на активные процессы в MsmqFileCache.</summary>
		void WorkflowGetActiveProcesses(Guid sessionID, string serviceID, int priority, double changeDateTime, out CursorInfo cursorInfo);

		/// <summary>Получает процессы из кеша с индексом 0 и помещает их в кеш с указаным индексом.</summary>
		void WorkflowPromoteProcesses(Guid sessionID, string serviceID, int priority, bool promoteProcessesWithLowerPriority);

		/// <summary>Получает процесс из кеша и помещает его в кеш с указанным индексом.</summary>
		void WorkflowPromoteProcess(Guid sessionID, string processID);

		/// <summary>Записывает сообщение в журнал процессов.</summary>
		void WorkflowLogMessage(Guid sessionID, Guid processID, int actionType, string action, int priority, string functionName, string changeState, string inputData, string outputData, string details);

		/// <summary>Задаёт приоритет процесса.</summary>
		void WorkflowSetProcessPriority(Guid sessionID, Guid processID, int priority);

		/// <summary>Задаёт состояние сервиса.</summary>
		void WorkflowSetServiceState(Guid sessionID, string serviceID, WorkflowServiceStateEnum state);

		/// <summary>Выполняет метод расширения HostServer.</summary>
		void ExtensionExecuteMethod(Guid sessionID, string methodCall, bool compressed, out string result);

		/// <summary>Выполняет метод расширения HostServer, возвращающий результат – курсор.</summary>
		void ExtensionExecuteCursorMethod(Guid sessionID, string methodCall, bool compressed, out CursorInfo cursorInfo);

		/// <summary>Возвращает текущую дату и время сервера.</summary>
		void GetServerDateTime(out double curDateTime);

		/// <summary>Выполняет пакетное обновление.</summary>
		void BatchUpdate(Guid sessionID, string batchXml, bool compressed);
	}
}
