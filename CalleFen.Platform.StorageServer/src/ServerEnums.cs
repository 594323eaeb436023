using System;

namespace CalleFen.Platform.StorageServer
{
	/// <summary>
	/// Состояние экземпляра карточки (параметр State процедуры dvsys_card_get_state).
	/// </summary>
	public enum CardStateEnum
	{
		Normal = 0,
		Deleted = 1,
		NotExist = 2,
	}

	/// <summary>
	/// Состояние архивации карточки или файла (столбец ArchiveState).
	/// </summary>
	public enum ArchiveStateEnum
	{
		NotArchived = 0,
		/// <summary>Normal is the same state as NotArchived.</summary>
		Normal = NotArchived,
		ArchivePending = 1,
		Archived = 2,
		DearchivePending = 3,
		Dearchived = 4,
	}

	/// <summary>
	/// Параметры архивации карточки.
	/// </summary>
	[Flags]
	public enum ArchiveOptionEnum
	{
		None = 0,
		Final = 0x01,
		Recursive = 0x02,
		IncludeFiles = 0x04,
	}

	/// <summary>
	/// Вид информации о библиотеке или типе карточки (параметр InfoType).
	/// </summary>
	public enum CardTypeInfoEnum
	{
		Definition = 0,
		Icon = 1,
		ControlInfo = 2,
		XSDSchema = 3,
		XMLSchema = 4,
	}

	/// <summary>
	/// Флаги обновления ярлыков при смене дескриптора карточки.
	/// </summary>
	[Flags]
	public enum CardSecurityFlagEnum
	{
		None = 0,
		UpdateWeakShortcuts = 0x01,
		UpdateHardShortcuts = 0x02,
	}

	/// <summary>
	/// Стратегия ведения журнала.
	/// </summary>
	public enum LogStrategyEnum
	{
		LogDisabled = 0,
		LogWhereTypeEnable = 1,
		LogAll = 2,
	}

	/// <summary>
	/// Действие над записями журнала сверх заданного числа.
	/// </summary>
	public enum ClearLogStrategyEnum
	{
		DeleteExceeded = 0,
		ArchiveExceeded = 1,
	}

	/// <summary>
	/// Тип криптографических данных.
	/// </summary>
	public enum CryptoDataTypeEnum
	{
		Certificate = 0,
		Key = 1,
	}

	/// <summary>
	/// Флаги курсора (столбец Flags таблицы курсоров).
	/// </summary>
	[Flags]
	public enum CursorFlagEnum
	{
		None = 0,
		FileReadMode = 0x01,
		FileWriteMode = 0x02,
		UseCompression = 0x04,
		DbPageStorage = 0x08,
		/// <summary>The pages bypass the file cache, so they are kept in the database.</summary>
		ByPass = DbPageStorage,
		KeySetCursor = 0x10,
		FileStreamStorage = 0x20,
	}

	/// <summary>
	/// Вид курсора (столбец Type таблицы курсоров).
	/// </summary>
	public enum CursorKindEnum
	{
		STATIC = 0,
		DYNAMIC = 1,
	}

	/// <summary>
	/// Тип курсора, возвращаемого клиенту.
	/// </summary>
	public enum CursorTypeEnum
	{
		Default = 0,
		Keyset = 1,
		DbStaticCursor = 2,
	}

	/// <summary>
	/// Состояние сотрудника.
	/// </summary>
	public enum EmployeeStatus
	{
		Active = 0,
		Locked = 1,
	}

	/// <summary>
	/// Тип события журнала.
	/// </summary>
	public enum EventTypeEnum
	{
		Information = 0,
		Warning = 1,
		Error = 2,
		Startup = 3,
		Internal = 4,
		FileEvent = 5,
		NumeratorChange = 6,
	}

	/// <summary>
	/// Состояние блокировки ресурса (параметр LockStatus).
	/// </summary>
	public enum LockStatusEnum
	{
		NotLocked = 0,
		LockedByYou = 1,
		LockedByOtherUser = 2,
	}

	/// <summary>
	/// Состояние номера нумератора (параметр Status).
	/// </summary>
	public enum NumberStatusEnum
	{
		Free = 0,
		Allocated = 1,
		Released = 2,
		OutOfRange = 3,
	}

	/// <summary>
	/// Способ чтения строк раздела (параметр ReadType).
	/// </summary>
	public enum ReadTypeEnum
	{
		ReadAll = 0,
		Child = 1,
		Ancestor = 2,
	}

	/// <summary>
	/// Тип блокируемого ресурса.
	/// </summary>
	public enum ResourceTypeEnum
	{
		Card = 0,
		Row = 1,
		File = 2,
	}

	/// <summary>
	/// Тип защищаемого объекта (параметр Type процедур безопасности). Object, the zero value, is any
	/// other object, whose location ID is its security class.
	/// </summary>
	public enum SecureObjectEnum
	{
		Object = 0,
		Card = 1,
		CardTemplate = 2,
		Row = 3,
		File = 4,
		Report = 5,
		OriginalCard = 6,
		CardType = CardTemplate,
		Instance = Card,
		InstanceCard = Card,
		CardObject = Card,
		DataCardSection = Card,
		DataCardRow = Row,
		DataRow = Row,
		Room = Row,
	}

	/// <summary>
	/// Флаги представления.
	/// </summary>
	[Flags]
	public enum ViewFlagEnum
	{
		None = 0,
		IncludeArchived = 0x01,
		SelectArchivedCards = 0x02,
		FullCheckArchiveCard = 0x04,
		DisableFullTextSearch = 0x08,
		DeclareOnly = 0x10,
		NullCheckOnly = 0x20,
		WithAutofilters = 0x40,
		Distinct = 0x80,
	}

	/// <summary>
	/// Источник данных представления.
	/// </summary>
	public enum ViewSourceEnum
	{
		Folder = 0,
		CardType = 1,
		/// <summary>Search results: CardsStore and Search name the same source in two versions of the code.</summary>
		CardsStore = 2,
		Search = 2,
		DeletedCards = 3,
		SearchFolder = 4,
		Card = 8,
	}

	/// <summary>
	/// Состояние службы бизнес-процессов.
	/// </summary>
	public enum WorkflowServiceStateEnum
	{
		Stopped = 0,
		Running = 1,
		Paused = 2,
	}
}
