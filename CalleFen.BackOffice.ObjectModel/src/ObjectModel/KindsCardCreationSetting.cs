using System;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.SystemCards.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// A row of kind settings that says how a reply document is created: mode, creator kind, link
	/// type, folder, template and the state operation applied afterwards.
	/// </summary>
	public sealed class KindsCardCreationSetting : BaseCardSectionRow
	{
		#region Свойства

		/// <summary>
		/// Режим создания ответов.
		/// </summary>
		public static readonly ObjectProperty ModeProperty = ObjectProperty.Register("Mode", typeof(Guid), typeof(KindsCardCreationSetting));

		/// <summary>
		/// Название сценария создания ответного действия.
		/// </summary>
		public static readonly ObjectProperty ModeNameProperty = ObjectProperty.Register("ModeName", typeof(string), typeof(KindsCardCreationSetting));

		/// <summary>
		/// Вид создателя.
		/// </summary>
		public static readonly ObjectProperty CreatorKindProperty = ObjectProperty.Register("CreatorKind", typeof(KindsCardKind), typeof(KindsCardCreationSetting));

		/// <summary>
		/// признак необходимости указывать вид создателя ответа.
		/// </summary>
		public static readonly ObjectProperty UseCreatorKindProperty = ObjectProperty.Register("UseCreatorKind", typeof(bool), typeof(KindsCardCreationSetting));

		/// <summary>
		/// Признак создания ответного действия в ветке.
		/// </summary>
		public static readonly ObjectProperty WithAllChildrenProperty = ObjectProperty.Register("WithAllChildren", typeof(bool), typeof(KindsCardCreationSetting));

		/// <summary>
		/// Тип связи карточек.
		/// </summary>
		public static readonly ObjectProperty LinkProperty = ObjectProperty.Register("Link", typeof(LinksLinkType), typeof(KindsCardCreationSetting));

		/// <summary>
		/// Способ создания источника для нового объекта делопроизводства с помощью команд встроенного меню.
		/// </summary>
		public static readonly ObjectProperty LocationProperty = ObjectProperty.Register("Location", typeof(KindsCardCreationSettingLocation), typeof(KindsCardCreationSetting));

		/// <summary>
		/// Папка создаваемого объекта делопроизводства.
		/// </summary>
		public static readonly ObjectProperty FolderProperty = ObjectProperty.Register("Folder", typeof(FoldersFolder), typeof(KindsCardCreationSetting));

		/// <summary>
		/// Признак открытия карточки для заполнения значения полей.
		/// </summary>
		public static readonly ObjectProperty ShowDialogProperty = ObjectProperty.Register("ShowDialog", typeof(bool), typeof(KindsCardCreationSetting));

		/// <summary>
		/// Шаблон создаваемого  ответного действия.
		/// </summary>
		public static readonly ObjectProperty TemplateProperty = ObjectProperty.Register("TemplateId", typeof(Guid), typeof(KindsCardCreationSetting));

		/// <summary>
		/// Признак отображения команды создания ответного действия.
		/// </summary>
		public static readonly ObjectProperty ShowCommandProperty = ObjectProperty.Register("ShowCommand", typeof(bool), typeof(KindsCardCreationSetting));

		/// <summary>
		/// Операция над состояниям связанных документов после создания ответного действия.
		/// </summary>
		public static readonly ObjectProperty OperationProperty = ObjectProperty.Register("Operation", typeof(StatesOperation), typeof(KindsCardCreationSetting));

		#endregion

		#region Конструкторы

		/// <summary>
		/// The parameterless constructor is internal, so rows are created only inside this
		/// assembly.
		/// </summary>
		internal KindsCardCreationSetting() { }

		/// <summary>
		/// Rows loaded from storage pass their data straight to the base row.
		/// </summary>
		internal KindsCardCreationSetting(ObjectInitializationData data)
			: base(data) { }

		#endregion

		#region Методы и свойства IObject

		/// <summary>
		/// Режим создания ответа.
		/// </summary>
		public Guid Mode
		{
			// The unboxing cast throws if the stored value is null, so a row read before Mode is
			// set fails here.
			get { return (Guid)GetValue(ModeProperty); }
			set { SetValue(ModeProperty, value); }
		}

		/// <summary>
		/// Название сценария создания ответного действия.
		/// </summary>
		public string ModeName
		{
			get { return (string)GetValue(ModeNameProperty); }
			set { SetValue(ModeNameProperty, value); }
		}

		/// <summary>
		/// Вид создателя.
		/// </summary>
		public KindsCardKind CreatorKind
		{
			// A plain cast passes a null creator kind through as null.
			get { return (KindsCardKind)GetValue(CreatorKindProperty); }
			set { SetValue(CreatorKindProperty, value); }
		}

		/// <summary>
		/// признак необходимости указывать вид создателя ответа.
		/// </summary>
		public bool UseCreatorKind
		{
			// The unboxing cast throws on a null flag, so the storage must hold a value.
			get { return (bool)GetValue(UseCreatorKindProperty); }
			set { SetValue(UseCreatorKindProperty, value); }
		}

		/// <summary>
		/// Признак создания ответного действия в ветке.
		/// </summary>
		public bool WithAllChildren
		{
			get { return (bool)GetValue(WithAllChildrenProperty); }
			set { SetValue(WithAllChildrenProperty, value); }
		}

		/// <summary>
		/// Тип связи карточек.
		/// </summary>
		public LinksLinkType Link
		{
			get { return (LinksLinkType)GetValue(LinkProperty); }
			set { SetValue(LinkProperty, value); }
		}

		/// <summary>
		/// Способ создания источника для нового объекта делопроизводства с помощью команд встроенного меню.
		/// </summary>
		public KindsCardCreationSettingLocation Location
		{
			// Unboxing an enum throws on null, so Location has to be stored for every row.
			get { return (KindsCardCreationSettingLocation)GetValue(LocationProperty); }
			set { SetValue(LocationProperty, value); }
		}

		/// <summary>
		/// Папка, в которую необходимо создать источник для нового объекта делопроизводства.
		/// </summary>
		public FoldersFolder Folder
		{
			get { return (FoldersFolder)GetValue(FolderProperty); }
			set { SetValue(FolderProperty, value); }
		}

		/// <summary>
		/// Идентификатор папки, в которую необходимо создать источник для нового объекта делопроизводства.
		/// </summary>
		public Guid? FolderId { get { return GetReferenceValue(FolderProperty); } }

		/// <summary>
		/// Признак открытия карточки для заполнения значения полей.
		/// </summary>
		public bool ShowDialog
		{
			get { return (bool)GetValue(ShowDialogProperty); }
			set { SetValue(ShowDialogProperty, value); }
		}

		/// <summary>
		/// Шаблон создаваемого  ответного действия.
		/// </summary>
		public Guid Template
		{
			// Registered under the name TemplateId, not Template, so lookups by property name must
			// use TemplateId.
			get { return (Guid)GetValue(TemplateProperty); }
			set { SetValue(TemplateProperty, value); }
		}

		/// <summary>
		/// Признак отображения команды создания ответного действия.
		/// </summary>
		public bool ShowCommand
		{
			get { return (bool)GetValue(ShowCommandProperty); }
			set { SetValue(ShowCommandProperty, value); }
		}

		/// <summary>
		/// Операция над состояниям связанных документов после создания ответного действия.
		/// </summary>
		public StatesOperation Operation
		{
			// Unlike the other getters this one uses as, so a value of another type yields null
			// instead of throwing.
			get { return GetValue(OperationProperty) as StatesOperation; }
			set { SetValue(OperationProperty, value); }
		}

		#endregion
	}
}
