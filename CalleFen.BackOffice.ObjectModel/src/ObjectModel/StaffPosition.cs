using System;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel

{
	/// <summary>
    /// Должность в организации
	/// </summary>
	public class StaffPosition : ObjectBase
	{
		#region Регистрация свойств
		/// <summary>
    /// Название должности
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty NameProperty = ObjectProperty.Register ("Name", typeof (string), typeof (StaffPosition));
		#pragma warning restore CS0618 // Тип или член устарел
		/// <summary>
    /// Иерархическая важность должности
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty ImportanceProperty = ObjectProperty.Register ("Importance", typeof (int), typeof (StaffPosition));
		#pragma warning restore CS0618 // Тип или член устарел
		/// <summary>
    /// Тег синхронизации с внешним источником
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty SyncTagProperty = ObjectProperty.Register ("SyncTag", typeof (string), typeof (StaffPosition));
		#pragma warning restore CS0618 // Тип или член устарел
		/// <summary>
    /// Примечание к должности
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty CommentsProperty = ObjectProperty.Register ("Comments", typeof (string), typeof (StaffPosition));
		#pragma warning restore CS0618 // Тип или член устарел
		/// <summary>
    /// Название должности в родительном падеже
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty GenitiveProperty = ObjectProperty.Register ("Genitive", typeof (string), typeof (StaffPosition));
		#pragma warning restore CS0618 // Тип или член устарел
		/// <summary>
    /// Название должности в дательном падеже
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty DativeProperty = ObjectProperty.Register ("Dative", typeof (string), typeof (StaffPosition));
		#pragma warning restore CS0618 // Тип или член устарел
		/// <summary>
    /// Название должности в винительном падеже
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty AccusativeProperty = ObjectProperty.Register ("Accusative", typeof (string), typeof (StaffPosition));
		#pragma warning restore CS0618 // Тип или член устарел
		/// <summary>
    /// Название должности в творительном падеже
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty InstrumentalProperty = ObjectProperty.Register ("Instrumental", typeof (string), typeof (StaffPosition));
		#pragma warning restore CS0618 // Тип или член устарел
		/// <summary>
    /// Название должности в предложном падеже
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty PrepositionalProperty = ObjectProperty.Register ("Prepositional", typeof (string), typeof (StaffPosition));
		#pragma warning restore CS0618 // Тип или член устарел
		/// <summary>
    /// Краткое имя
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty ShortNameProperty = ObjectProperty.Register ("ShortName", typeof (string), typeof (StaffPosition));
		#pragma warning restore CS0618 // Тип или член устарел
		/// <summary>
    /// Ссылка на раздел для сохранения карточек по умолчанию
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty PersonalFolderTypeProperty = ObjectProperty.Register ("PersonalFolderType", typeof (Guid?), typeof (StaffPosition));
		#pragma warning restore CS0618 // Тип или член устарел
		#endregion

		#region Конструкторы
		/// <summary>
		/// Internal, so positions are created only inside this assembly.
		/// </summary>
		internal StaffPosition()
		{
		}
        
		/// <summary>
		/// Loading constructor; the base restores the name, its case forms and the other stored
		/// fields.
		/// </summary>
		internal StaffPosition(ObjectInitializationData data) : base(data)
		{
		}
		#endregion

		#region Свойства
		/// <summary>
    /// Название должности
		/// </summary>
		public string Name
		{
			// Name holds the base form of the title. The other case forms are stored separately
			// and are not derived from it, so changing Name leaves them as they were.
			get { return (string) GetValue (NameProperty); }
			set { SetValue (NameProperty, value); }
		}
		/// <summary>
    /// Иерархическая важность должности
		/// </summary>
		public int Importance
		{
			// Importance is an int, so a stored null would make this cast throw. How the value
			// ranks a position is decided outside this class.
			get { return (int) GetValue (ImportanceProperty); }
			set { SetValue (ImportanceProperty, value); }
		}
		/// <summary>
    /// Тег синхронизации с внешним источником
		/// </summary>
		public string SyncTag
		{
			get { return (string) GetValue (SyncTagProperty); }
			set { SetValue (SyncTagProperty, value); }
		}
		/// <summary>
    /// Примечание к должности
		/// </summary>
		public string Comments
		{
			get { return (string) GetValue (CommentsProperty); }
			set { SetValue (CommentsProperty, value); }
		}
		/// <summary>
    /// Название должности в родительном падеже
		/// </summary>
		public string Genitive
		{
			// Genitive, Dative, Accusative, Instrumental and Prepositional are each set on their
			// own. Nothing here fills them in or checks them against Name.
			get { return (string) GetValue (GenitiveProperty); }
			set { SetValue (GenitiveProperty, value); }
		}
		/// <summary>
    /// Название должности в дательном падеже
		/// </summary>
		public string Dative
		{
			get { return (string) GetValue (DativeProperty); }
			set { SetValue (DativeProperty, value); }
		}
		/// <summary>
    /// Название должности в винительном падеже
		/// </summary>
		public string Accusative
		{
			get { return (string) GetValue (AccusativeProperty); }
			set { SetValue (AccusativeProperty, value); }
		}
		/// <summary>
    /// Название должности в творительном падеже
		/// </summary>
		public string Instrumental
		{
			get { return (string) GetValue (InstrumentalProperty); }
			set { SetValue (InstrumentalProperty, value); }
		}
		/// <summary>
    /// Название должности в предложном падеже
		/// </summary>
		public string Prepositional
		{
			get { return (string) GetValue (PrepositionalProperty); }
			set { SetValue (PrepositionalProperty, value); }
		}
		/// <summary>
    /// Краткое имя
		/// </summary>
		public string ShortName
		{
			// ShortName is separate from Name, and nothing here works it out from Name.
			get { return (string) GetValue (ShortNameProperty); }
			set { SetValue (ShortNameProperty, value); }
		}
		/// <summary>
    /// Ссылка на раздел для сохранения карточек по умолчанию
		/// </summary>
		public Guid? PersonalFolderType
		{
			// Stored as Guid?, so the value may be null, meaning no folder reference. Casting the
			// stored value to Guid? handles both null and a boxed Guid.
			get { return (Guid?) GetValue (PersonalFolderTypeProperty); }
			set { SetValue (PersonalFolderTypeProperty, value); }
		}
		#endregion
	}
}
