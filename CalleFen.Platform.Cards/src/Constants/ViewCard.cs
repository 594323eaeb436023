namespace CalleFen.Platform.Cards.Constants
{
	#region CalleFen using statements

	using System;

	using ObjectManager;
	using ObjectManager.SystemCards;

	#endregion

	/// <summary>
	/// Содержит неизменные значения, специфичные для встроенного представления.
	/// </summary>
	public static class ViewCard
	{
		#region Public consts
		
		/// <summary>
		/// Идентификатор параметра, который определяет тип текущей папки.
		/// </summary>
		public const string CurrentFolderType = "CurrentFolderType";

		/// <summary>
		/// Идентификатор параметра который определяет идентификатор текущей папки.
		/// </summary>
		public const string CurrentFolderId = "CurrentFolderID";

		/// <summary>
		/// Идентификатор параметра который определяет идентификатор текущего представления.
		/// </summary>
		public const string CurrentViewId = "CurrentViewID";

		/// <summary>
		/// Идентификатор параметра который содержит описание текущего представления.
		/// </summary>
		public const string CurrentViewXml = "CurrentViewQueryText";

		/// <summary>
		/// Идентификатор параметра который определяет признак отображения удаленных карточек папки.
		/// </summary>
		public const string ShowDeleted = "ShowDeleted";

		/// <summary>
		/// Идентификатор параметра который определяет признак отображения архивных карточек.
		/// </summary>
		public const string ShowArchived = "ShowArchived";

		/// <summary>
		/// Идентификатор параметра который определяет признак отображения скрытых подчиненных карточек.
		/// </summary>
		public const string ShowHidden = "ShowHidden";

		/// <summary>
		/// Идентификатор параметра который определяет признак принудительного обновления представления.
		/// </summary>
		public const string ForceRefresh = "ForceRefresh";

		/// <summary>
		/// Идентификатор параметра который определяет тип обновления представления.
		/// </summary>
		public const string ViewRefreshType = "ViewRefreshType";

		/// <summary>
		/// Идентификатор параметра который определяет отображаемую тему оформления.
		/// </summary>
		public const string ViewTheme = "ViewTheme";

		/// <summary>
		/// Идентификатор для свойства карточки папки "Уровень вложения подпапок".
		/// </summary>
		public const string FolderLevel = "FolderLevel";

		/// <summary>
		/// Идентификатор для свойства карточки папки "Уровень вложения подкарточек".
		/// </summary>
		public const string LinkLevel = "LinkLevel";

		/// <summary>
		/// Возвращает текущий тип карточки, при условии, что мы отображаем карточки одного типа.
		/// </summary>
		public const string CardTypeId = "CardTypeID";

		/// <summary>
		/// Идентификатор колонки (псевдополе), которая содержит идентификатор экземпляра.
		/// </summary>
		public const string InfoRowInstanceId = "_InstanceID";

		/// <summary>
		/// Идентификатор колонки (псевдополе), которая содержит идентификатор ярлыка.
		/// </summary>
		public const string InfoRowShortcutId = "_ShortcutID";

		/// <summary>
		/// Идентификатор колонки (псевдополе), которая содержит идентификатор типа карточки.
		/// </summary>
		public const string InfoRowCardTypeId = "_CardTypeID";

		/// <summary>
		/// Идентификатор колонки (псевдополе), которая содержит идентификатор библиотеки карточки.
		/// </summary>
		public const string InfoRowCardLibId = "_CardLibID";

		/// <summary>
		/// Идентификатор колонки (псевдополе), которая содержит описание экземпляра карточки.
		/// </summary>
		public const string InfoRowDescription = "_Description";

		/// <summary>
		/// Идентификатор колонки (псевдополе), которая содержит дату / время создания экземпляра карточки.
		/// </summary>
		public const string InfoRowCreationDateTime = "_CreationDateTime";

		/// <summary>
		/// Идентификатор колонки (псевдополе), которая содержит дату / время последнего изменения
		/// физической карточки экземпляра.
		/// </summary>
		public const string InfoRowChangeDateTime = "_ChangeDateTime";

		/// <summary>
		/// Идентификатор колонки (псевдополе), которая содержит код состояния архивации физической карточки экземпляра.
		/// 0 - нет архивации.
		/// </summary>
		public const string InfoRowArchiveState = "_ArchiveState";

		/// <summary>
		/// Идентификатор колонки (псевдополе), которая содержит признак, что карточка является шаблоном.
		/// </summary>
		public const string InfoRowTemplateCard = "_TemplateCard";

		/// <summary>
		/// Идентификатор колонки (псевдополе), которая содержит признак жесткой ссылки на карточку.
		/// </summary>
		public const string InfoRowHardLink = "_HardLink";

		/// <summary>
		/// Идентификатор колонки (псевдополе), которая содержит признак прочтения карточки текущим пользователем.
		/// </summary>
		public const string InfoRowWasRead = "_WasRead";

		/// <summary>
		/// Идентификатор колонки (псевдополе), которая содержит признак удаления физической карточки.
		/// </summary>
		public const string InfoRowDeletedCard = "_DeletedCard";

		/// <summary>
		/// Идентификатор колонки (псевдополе), которая содержит признак удаления ярлыка карточки.
		/// </summary>
		public const string InfoRowDeletedShortcut = "_DeletedShortcut";

		/// <summary>
		/// Идентификатор колонки (псевдополе), которая содержит идентификатор дескриптора безопасности карточки.
		/// </summary>
		public const string InfoRowSdid = "_SDID";

		/// <summary>
		/// Идентификатор колонки (псевдополе), которая содержит цвет текста в строке.
		/// </summary>
		public const string InfoRowForeColor = "_ForeColor";

		/// <summary>
		/// Идентификатор колонки (псевдополе), которая содержит фоновый цвет строки.
		/// </summary>
		public const string InfoRowBackColor = "_BackColor";
		
		/// <summary>
		/// Идентификатор колонки (псевдополе), которая содержит идентификатор темы.
		/// </summary>
		public const string InfoRowTopicId = "_TopicID";
		
		/// <summary>
		/// Идентификатор колонки (псевдополе), которая содержит описание темы.
		/// </summary>
		public const string InfoRowTopic = "_Topic";
		
		/// <summary>
		/// Идентификатор колонки (псевдополе), которая содержит индекс темы.
		/// </summary>
		public const string InfoRowTopicIndex = "_TopicIndex";
		
		/// <summary>
		/// Идентификатор колонки (псевдополе), которая содержит идентификатор родительской темы.
		/// </summary>
		public const string InfoRowTopicParentId = "_TopicParentID";
		
		/// <summary>
		/// Идентификатор колонки (псевдополе), которая содержит индекс сортировки в теме.
		/// </summary>
		public const string InfoRowTopicOrder = "_TopicOrder";
		
		/// <summary>
		/// Идентификатор колонки (псевдополе), которая содержит описание темы экземпляра карточки, включая родительские.
		/// Разделитель темы «/». Последней темой в цепочке выступает тема, к которой принадлежит данный экземпляр карточки.
		/// Например: Исходящие документы/Договоры/Договоры поставки
		/// </summary>
		public const string InfoRowTopicChain = "_TopicChain";
		
		/// <summary>
		/// Идентификатор колонки (псевдополе), которая содержит уровень отступа темы в дереве. Уровень вложенности элемента.
		/// </summary>
		public const string InfoRowTopicIndent = "_TopicIndent";
		
		/// <summary>
		/// Идентификатор колонки (псевдополе), которая содержит позицию строки.
		/// </summary>
		public const string InfoRowOrder = "_Order";
		
		/// <summary>
		/// Идентификатор колонки (псевдополе), которая содержит признак выделения.
		/// </summary>
		public const string InfoRowSelected = "_Selected";
		
		/// <summary>
		/// Навигатор, GUID карточки.
		/// </summary>
		public static readonly Guid NavigatorCardId = new Guid("A7F9784B-96A4-4B3E-B820-2E714A2A1463");
		
		/// <summary>
		/// Карточка типа «Папка», GUID карточки.
		/// </summary>
		public static readonly Guid FolderCardId = new Guid("DA86FABF-4DD7-4A86-B6FF-C58C24D12DE2");
		
		/// <summary>
		/// Карточка типа «Представление», GUID карточки.
		/// </summary>
		public static readonly Guid ViewCardId = new Guid("17F8F0B3-7E93-45E9-B250-EED4E93F3FA3");
		
		/// <summary>
		/// Карточка типа «Поиск», GUID карточки.
		/// </summary>
		public static readonly Guid SearchCardId = new Guid("05E4BE46-6304-42A7-A780-FD07F7541AF0");
		
		/// <summary>
		/// Размер страницы при постраничном режиме представления.
		/// </summary>
		public static readonly int DefaultViewPageSize = 500;	
		
		/// <summary>
		/// Максимальный размер представления, при котором нет необходимости в страницах.
		/// </summary>
		public static readonly int MaxNonPagedViewSize = 5000;
		
		#endregion
	}
}
