/*
 * Stores first, middle and last name strings tagged with a value of type StaffNameCaseNameCase.
 * Each value is a slot in the ObjectBase property store, keyed by the ObjectProperty fields
 * registered below, and each accessor is a direct cast-and-read or write of its slot.
 */
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
    /// Вариант написания ФИО
	/// </summary>
	public class StaffNameCase : ObjectBase
	{
		#region Регистрация свойств
		/// <summary>
    /// Падеж написания ФИО
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty NameCaseProperty = ObjectProperty.Register ("NameCase", typeof (StaffNameCaseNameCase), typeof (StaffNameCase));
		#pragma warning restore CS0618 // Тип или член устарел
		/// <summary>
    /// Имя
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty FirstNameProperty = ObjectProperty.Register ("FirstName", typeof (string), typeof (StaffNameCase));
		#pragma warning restore CS0618 // Тип или член устарел
		/// <summary>
    /// Отчество
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty MiddleNameProperty = ObjectProperty.Register ("MiddleName", typeof (string), typeof (StaffNameCase));
		#pragma warning restore CS0618 // Тип или член устарел
		/// <summary>
    /// Фамилия
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty LastNameProperty = ObjectProperty.Register ("LastName", typeof (string), typeof (StaffNameCase));
		#pragma warning restore CS0618 // Тип или член устарел
		#endregion

		#region Конструкторы
		/// <summary>
		/// Internal constructors mean only code within this assembly can create a name variant;
		/// neither constructor adds setup beyond ObjectBase.
		/// </summary>
		internal StaffNameCase()
		{
		}
        
		internal StaffNameCase(ObjectInitializationData data) : base(data)
		{
		}
		#endregion

		#region Свойства
		/// <summary>
    /// Падеж написания ФИО
		/// </summary>
		public StaffNameCaseNameCase NameCase
		{
			// Unboxes straight to StaffNameCaseNameCase, so the slot must hold a boxed value of
			// that enum or of its underlying type; a null there throws instead of giving the
			// enum's zero value.
			get { return (StaffNameCaseNameCase) GetValue (NameCaseProperty); }
			// Unlike StaffGroupItem.Role, this setter stores the enum value as it is, without
			// converting it to int.
			set { SetValue (NameCaseProperty, value); }
		}
		/// <summary>
    /// Имя
		/// </summary>
		public string FirstName
		{
			// The name parts are independent strings. Any of them may be null, and nothing here
			// requires all three to be set for a given case.
			get { return (string) GetValue (FirstNameProperty); }
			set { SetValue (FirstNameProperty, value); }
		}
		/// <summary>
    /// Отчество
		/// </summary>
		public string MiddleName
		{
			get { return (string) GetValue (MiddleNameProperty); }
			set { SetValue (MiddleNameProperty, value); }
		}
		/// <summary>
    /// Фамилия
		/// </summary>
		public string LastName
		{
			get { return (string) GetValue (LastNameProperty); }
			set { SetValue (LastNameProperty, value); }
		}
		#endregion
	}
}
