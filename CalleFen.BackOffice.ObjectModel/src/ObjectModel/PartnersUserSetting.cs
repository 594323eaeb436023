using System;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Состояние элемента управления выбора из справочника при выборе контрагента.
	/// </summary>
	public class PartnersUserSetting : ObjectBase
	{
		#region Fields

		static PartnersUserSetting()
		{
			// Each entity property is registered once per type in the static constructor; the
			// static fields stay null until then, so the GetValue and SetValue calls below rely on
			// this order.
			ReservedProperty = ObjectProperty.Register("Reserved", typeof(Boolean), typeof(PartnersUserSetting));
			IsSearchModeProperty = ObjectProperty.Register("IsSearchMode", typeof(Boolean), typeof(PartnersUserSetting));
			SearchForProperty = ObjectProperty.Register("SearchFor", typeof(PartnersUserSettingSearchFor), typeof(PartnersUserSetting));
			OpenModeProperty = ObjectProperty.Register("OpenMode", typeof(PartnersUserSettingOpenMode), typeof(PartnersUserSetting));
			UnitKindProperty = ObjectProperty.Register("UnitKind", typeof(KindsCardKind), typeof(PartnersUserSetting));
			// The Specified flags sit beside UnitKind and EmployeeKind so a caller can tell an
			// unset kind from a chosen one instead of relying on a null reference.
			UnitKindSpecifiedProperty = ObjectProperty.Register("UnitKindSpecified", typeof(Boolean), typeof(PartnersUserSetting));
			EmployeeKindProperty = ObjectProperty.Register("EmployeeKind", typeof(KindsCardKind), typeof(PartnersUserSetting));
			EmployeeKindSpecifiedProperty = ObjectProperty.Register("EmployeeKindSpecified", typeof(Boolean), typeof(PartnersUserSetting));
			// Only this property passes an explicit default of true, so a freshly created setting
			// allows editing in selection mode unless a stored value says otherwise.
			AllowEditInSelectionModeProperty = ObjectProperty.Register("AllowEditInSelectionMode", typeof(bool), typeof(PartnersUserSetting), ObjectPropertyOptions.None, true);
		}
		/// <summary>
		/// Выбранный вид карточки для внутреннего сотрудника.
		/// </summary>
		public static ObjectProperty EmployeeKindProperty;
		/// <summary>
		/// Признак использования вида карточки для внутреннего сотрудника.
		/// </summary>
		public static ObjectProperty EmployeeKindSpecifiedProperty;
		/// <summary>
		/// Признак поискового режима.
		/// </summary>
		public static ObjectProperty IsSearchModeProperty;
		/// <summary>
		/// Режим отображения дополнительной кнопки для открытия карточки.
		/// </summary>
		public static ObjectProperty OpenModeProperty;
		/// <summary>
		/// Признак резервного свойства контроля.
		/// </summary>
		public static ObjectProperty ReservedProperty;
		/// <summary>
		/// Область поиска контрагентов.
		/// </summary>
		public static ObjectProperty SearchForProperty;
		/// <summary>
		/// Выбранный вид карточки для подразделения.
		/// </summary>
		public static ObjectProperty UnitKindProperty;
		/// <summary>
		/// Признак использования вида карточки для подразделения.
		/// </summary>
		public static ObjectProperty UnitKindSpecifiedProperty;
		/// <summary>
		/// Признак разрешения редактирования реквизитов в выбранной карточке. 
		/// </summary>
		public static ObjectProperty AllowEditInSelectionModeProperty;
		#endregion
		#region Constructors

		/// <summary>
		/// The public parameterless constructor lets callers create a setting directly, while the
		/// internal one is used when the object manager builds it from stored data.
		/// </summary>
		public PartnersUserSetting()
		{
		}

		internal PartnersUserSetting(ObjectInitializationData data)
			: base(data)
		{
		}

		#endregion


		#region Properties

		/// <summary>
		/// Признак резервного свойства контроля.
		/// </summary>
		public bool Reserved
		{
			// The unboxing cast assumes the store always yields a Boolean for this property; a
			// missing value that comes back as null would throw here.
			get { return (bool) this.GetValue(ReservedProperty); }
			set { this.SetValue(ReservedProperty, value); }
		}

		/// <summary>
		/// Признак поискового режима.
		/// </summary>
		public bool IsSearchMode
		{
			get { return (bool) this.GetValue(IsSearchModeProperty); }
			set { this.SetValue(IsSearchModeProperty, value); }
		}

		/// <summary>
		/// Область поиска контрагентов.
		/// </summary>
		public PartnersUserSettingSearchFor SearchFor
		{
			// The casts to the enum types assume the stored value matches the type it was
			// registered with; a mismatch fails at runtime here, not at compile time.
			get { return (PartnersUserSettingSearchFor) this.GetValue(SearchForProperty); }
			set { this.SetValue(SearchForProperty, value); }
		}

		/// <summary>
		/// Режим отображения дополнительной кнопки для открытия карточки.
		/// </summary>
		public PartnersUserSettingOpenMode OpenMode
		{
			get { return (PartnersUserSettingOpenMode) this.GetValue(OpenModeProperty); }
			set { this.SetValue(OpenModeProperty, value); }
		}

		/// <summary>
		/// Выбранный вид карточки для подразделения.
		/// </summary>
		public KindsCardKind UnitKind
		{
			get { return (KindsCardKind) this.GetValue(UnitKindProperty); }
			set { this.SetValue(UnitKindProperty, value); }
		}

		/// <summary>
		/// Признак использования вида карточки для подразделения.
		/// </summary>
		public bool UnitKindSpecified
		{
			get { return (bool) this.GetValue(UnitKindSpecifiedProperty); }
			set { this.SetValue(UnitKindSpecifiedProperty, value); }
		}

		/// <summary>
		/// Выбранный вид карточки для внутреннего сотрудника.
		/// </summary>
		public KindsCardKind EmployeeKind
		{
			get { return (KindsCardKind) this.GetValue(EmployeeKindProperty); }
			set { this.SetValue(EmployeeKindProperty, value); }
		}

		/// <summary>
		/// Признак использования вида карточки для внутреннего сотрудника.
		/// </summary>
		public bool EmployeeKindSpecified
		{
			get { return (bool) this.GetValue(EmployeeKindSpecifiedProperty); }
			set { this.SetValue(EmployeeKindSpecifiedProperty, value); }
		}

		/// <summary>
		/// Признак разрешения редактирования реквизитов в выбранной карточке. 
		/// </summary>
		public bool AllowEditInSelectionMode
		{
			get { return (bool)this.GetValue( AllowEditInSelectionModeProperty ); }
			set { this.SetValue( AllowEditInSelectionModeProperty, value ); }
		}

		#endregion
	}
}
