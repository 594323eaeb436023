namespace CalleFen.Platform.StorageServer
{
	/// <summary>
	/// Numeric codes group errors into ranges of 32 (1280 general, 1312 session, 1344 data, 1376
	/// security, 1408 search, 1536 locks, 1600 files); a new code belongs in the range of its kind.
	/// </summary>
	internal enum ErrorCodeEnum
	{
		Success					= 0,			// Операция выполнена

		Failure					= 1280,		//Ошибка приложения
		SQLFailure				= 1281,		//Ошибка SQL сервера
		InternalFailure			= 1282,		//Внутренняя ошибка
		/// <summary>
		/// The member name's spelling is part of the enum, so renaming it changes every caller that
		/// refers to it.
		/// </summary>
		CannotAcccessSQL		= 1283,		//Невозможно подключиться к SQL серверу
		NoAuthenticationInfo	= 1284,

		Deadlock				= 1285,
		StorageServerDeadlock	= Deadlock,
		FiberModeNotSupported = 1286,

		TransactionOpen			= 1287,		// Activation failure - transaction already open

		Timeout					= 1288,

		InvalidDatabase			= 1289,		//Базы данных на этом сервере нет
		InvalidLogin			= 1290,		//Пользователь не существует
		TransactionLogIsFull	= 1291,     //нехватка места в журнале транзакций

		WorkflowUnavailable     = 1292,

        OutOfMemory         = 1293,


		ServiceNotRegisteredInCluster = 1294,   // требуемый сервис задачи массового обновления не зарегистрирован в кластере

		/// <summary>
		/// The session range starts at 1312, which leaves the values from 1295 to 1311 unused by
		/// the general range.
		/// </summary>
		InvalidBase = 1312, //База данных отсутствует или удалена
		InvalidSession = 1313, //Сессия не найдена
		InvalidSessionOwner = 1314,	//Attemptted session activation for other than session owner
		InvalidUser				= 1315,		//Пользователя не существует
		VersionMismatch			= 1316,		//Несоответствие версии DLL серверу
		GlobalInfoMissing		= 1317,		//Отсутствует глобальный индекс
		SessionDenied			= 1318,
		EmployeeLocked			= 1319,
		
		/// <summary>
		/// The data range starts at 1344; values from 1356 to 1359 are left unused in this range.
		/// </summary>
		InvalidCard				= 1344,		//Нельзя открыть указанный документ
		CardNotExists			= InvalidCard,
		CardNotFound			= InvalidCard,
		InvalidObject			= 1345,		//Неверный объект
		InvalidCursor			= 1346,		//Регистратор не обслуживает запрос
		InvalidRow				= 1347,		//Ветка не существует
		InvalidSection			= 1348,		//Структура не существует
		DataReadError			= 1349,		//Ошибка чтения документа/системного объекта
		DataWriteError			= 1350,		//Ошибка записи документа/системного объекта
		DataUpdateError			= 1351,		//Ошибка изменения документа/системного объекта
		ParentCannotBeChild		= 1352,		//Общий предок ветки и структуры является дочерним для ветки
		InvalidRowFormat		= 1353,
		UnsupportedReadType		= 1354,

		InvalidFieldName			= 1355,		//неверное имя поля

		/// <summary>
		/// Import and uniqueness errors continue the data range from 1360 up to 1373.
		/// </summary>
		InvalidImportFormat		= 1360,		//Неверный формат импортируемых данных
		NullLinkReference		= 1361,		//В связанной структуре отсутствует ссылка на родительскую ветку
		TreeUniquenessViolated	= 1362,		//Ограничение уникальности для списка равнозначных веток/структур
		SectionUniquenessViolated = 1363,	//Нарушено ограничение уникальности в структуре (для списка полей)
		CardUniquenessViolated	= 1364,		//Нарушено ограничение уникальности карточки (для списка полей)
		GlobalUniquenessViolated = 1365,	//В базе данных найдены карточки, дублирующие конфликтные
		AddingSecondRowToStruct	= 1366,		//Попытка добавить вторую ветку в структуру с ограничением на количество ветвей
		InvalidSqlObject		= 1367,
		InvalidEnumValue		= 1368,		//недопустимое значение для типа перечисление
		InvalidParentRow		= 1369,		//недопустимое родительская структура/ветка для указанного элемента
        NoParentObject          = 1370,     //у указанного объекта нет родителя
		RowDataTooLarge			= 1371,		//Размер данных превышает допустимое значение
		BadCardForReferenceField= 1372,		//Неверный тип карточки для ссылочного поля
		RowIsNotDeletable		= 1373,		//Ветка не может быть удалена

		/// <summary>
		/// The security range starts at 1376; IsNotArchiveOperator sits apart at 1392.
		/// </summary>
		AccessDenied			= 1376,		//Ошибка прав доступа к указанному объекту	
		CardsReadDenied			= AccessDenied,

		IsNotAdmin				= 1377,		//У сессии нет прав администратора
		SecuritySchemaReadError	= 1378,
		InvalidSecurityDescriptor= 1379,	//неверный дескриптор безопасности

		SecurityManagerLibIsMissing = 1380,
		ObjectCannotBeSecured	= 1381,		//невозможно установить дескриптор безопасности для указанного объекта
		DictionaryReadDenied	= 1382,		//нет прав на чтение указанного справочника
        IsNotControllerOfProcess= 1383,     //пользователь не является контроллером рабочего процесса
        DatabaseIsReadOnly      = 1384,     //база данных предназначена только для чтения, необходимые операции невозможно выполнить
		SecurityObjectTypeIsDeprecated = 1385,	//тип состояния, указанный для установки, уже не может быть установлен, используйте другой тип из справочника состояний объетов
		AccessObjectNotFound	= 1386,		//объект, для которого проверяется доступ, не найден
		UnsecuredRowOrSectionNotFound = 1387,	//не найдена ближайшая защищенная ветка или структура объекта
		IsNotArchiveOperator = 1392,		//у сессии нет прав архивариуса

		/// <summary>
		/// The search range starts at 1408.
		/// </summary>
		InvalidSearchQuery		= 1408,		//Неверно сконструирован поисковый индекс
		SearchFailed			= 1409,		//Ошибка при поиске
		EmptyCondition			= 1410,		//Пустые условия поиска
		FullTextSearchFailed	= 1411,		//Ошибка полнотекстового поиска
		InvalidFullTextQuery	= 1412,		//Неверно сконструированный запрос по полнотекстовому индексу
		ErrorPublishingSearch	= 1413,		//Ошибка опубликования публичного поиска

		/// <summary>
		/// Crypto object errors start at 1440.
		/// </summary>
		CryptoObjectDoesNotExist= 1440,
		InvalidCryptoObject		= 1441,
		CryptObjectAlreadyExists = 1442,

		/// <summary>
		/// Lock errors start at 1536, with ObjectLocked as the general case.
		/// </summary>
		ObjectLocked			= 1536,
		FileLocked				= 1537,		//Файл заблокирован
		CardLocked				= 1538,		//Карточка для ветки заблокирована
		CardIsLocked			= CardLocked,
		RowLocked				= 1539,		//Ветка заблокирована
		ObjectOwnerLocked		= 1540,		//Владелец целевой карточки неактивен

		/// <summary>
		/// This code stands alone at 1568.
		/// </summary>
		InvalidLogMessageCode	= 1568,		//неверный код события журнала регистрации

		/// <summary>
		/// Support file errors start at 1600 and come in pairs for each state: offline and not
		/// offline, archived and not archived.
		/// </summary>
		InvalidFile				= 1600,		//Cannot open support file
		FileIsInUse				= 1601,		//Support file is in use
		FileIsReadOnly			= 1602,		//Support file is read-only
		FileIsWriteOnly			= 1603,		//Support file is write-only
		FileReadError			= 1604,
		FileWriteError			= 1605,
		FileIsOffline			= 1606,		//Support file is offline
		FileNotOffline			= 1607,		//Support file is not offline
		FileIsArchived			= 1608,		//Support file is archived
		FileNotArchived			= 1609,		//Support file is not archived

		/// <summary>
		/// View and conversion errors start at 1632.
		/// </summary>
		InvalidView				= 1632,		//Cannot open view or invalid view name or ID
		InvalidViewColumn		= 1633,		//Некорректное описание колонки вывода представления
		InvalidViewRequest		= 1634,		//Условия запроса пользователя противоречат параметрам прототипа представления
		TypesNotDefinedForView	= 1635,		//Not defined any types included in request to view
		InvalidCardView			= 1636,		//Metadata access/usage error
		ErrorPublishingView		= 1637,		//Publishing error
		InvalidGuidConversion	= 1638,		//Constant cannot be converted and/or is out of range for uniqueidentifier type
		InvalidConversion		= 1639,     //Constant cannot be converted and/or is out of range for data type
        UnsupportedAggregate    = 1640,     //Unsupported aggregation mode

		/// <summary>
		/// Numerator errors start at 1665, one above the start of the block.
		/// </summary>
		InvalidNumberOrNumberInUse= 1665,	//Неверно задан номер / Номер занят
		InvalidRange			= 1666,		//Неверно задан диапазон
		InvalidNumerator		= 1667,		//Неверно задан нумератор
		NumberIsInUse			= 1668,		//Номер занят
		NumeratorIsInUse		= 1669,		//Нумератор занят
		NumberReserved			= 1670,		//Номер зарезервирован
		NoFreeNumbers			= 1671,		//Нет свободных номеров
		ExcludedRangeHasNumbers	= 1672,		//В исключенном диапазоне есть занятые номера
		NumeratorIsNotAvailable	= 1673,		//Unable to acquire number for specified numerator

		/// <summary>
		/// Link, dictionary and card type errors start at 1793.
		/// </summary>
		LinkWillCauseCycles		= 1793,		//Установка ссылки приведет к зацикливанию
		CannotDeleteHardLinkedCard = 1794,	//Карточка недоступна для удаления (жесткая связь)
		DeletedCard				= 1795,		//Работа с удаленной карточкой невозможна
		InvalidCardLinkValue	= 1796,		//Неверное значение ссылки на карточку
		DictionaryExists		= 1797,		//Справочник не может быть создан: с указанным именем справочник уже существует
		DictionaryCannotBeDeleted = 1798,	//Справочник не может быть удален
		DictionaryRecordNotFound = 1806,	//Запись справочника не найдена
		DictionaryIdNotValid	= 1807,		//Неверный идентификатор справочника
		InvalidCardType			= 1799,		//Тип карточки не может использоваться для создания карточек
		CardTypeNotCopyable		= 1800,		//Тип документа не может быть скопирован
		CardTypeCannotBeTemplate= 1801,		//Тип документа может быть только копией
		CardIsArchived			= 1802,		//Карточка является архивной
		CardNotArchived			= 1803,		//Карточка не является архивной
		CardCannotBeArchived	= 1804,		//Карточка не является листом и не может быть архивной
		CardIsNotDeletable		= 1805,		//Карточка не может быть удалена в переданном состоянии – необходимо сменить состояние документа

		/// <summary>
		/// These codes come right after the card range and are placed apart from it.
		/// </summary>
		InvalidParameterType	= 1872,		//неверный тип данных параметра - недопустимое значение

		ExtensionInternalError = 1873,		//внутренняя ошибка расширения Storage Server

		/// <summary>
		/// License errors start at 2048.
		/// </summary>
		InvalidLicense = 2048,				//Неверная лицензия
		LicenseExpired = 2049,				//Срок действия лицензии истек
		ConnectionLimit = 2050,				//Превышено максимальное количество соединений
		UpdateLimit = 2051,					//Истек срок получения обновлений
		ServerLimit = 2052,					//На установку CalleFen не куплено достаточного количества лицензий для Storage Server

		/// <summary>
		/// Replication errors start at 4096.
		/// </summary>
		ReplCannotMarkNonrefType	= 4096,	//Невозможно указать тип для репликации, потому что он зависимый
		ReplCannotUnmarkInheritedFolder	= 4097	//Невозможно снять признак репликации папки, потому что она наследована от родительского типа.

	}
}
