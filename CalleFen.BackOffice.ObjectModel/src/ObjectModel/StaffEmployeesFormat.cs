/*
 * Describes how one employee field is shown: which field by name, its place in the sequence,
 * whether only its first letters appear, and text placed before and after it. Every value lives in
 * a slot of the ObjectBase property store, keyed by the static ObjectProperty registered for this
 * type. Each accessor just reads or writes that slot, casting to the type given at registration.
 */
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Формат вывода полей сотрудника
	/// </summary>
	public class StaffEmployeesFormat : ObjectBase
	{
		#region Регистрация свойств
		/// <summary>
    /// Порядковый номер записи формата поля
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty OrderProperty = ObjectProperty.Register ("Order", typeof (int), typeof (StaffEmployeesFormat));
		#pragma warning restore CS0618 // Тип или член устарел
		/// <summary>
    /// Наименование поля
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty FieldNameProperty = ObjectProperty.Register ("FieldName", typeof (string), typeof (StaffEmployeesFormat));
		#pragma warning restore CS0618 // Тип или член устарел
		/// <summary>
    /// Отображать только первые буквы
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty FirstLetterOnlyProperty = ObjectProperty.Register ("FirstLetterOnly", typeof (bool), typeof (StaffEmployeesFormat));
		#pragma warning restore CS0618 // Тип или член устарел
		/// <summary>
    /// Префикс
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty PrefixProperty = ObjectProperty.Register ("Prefix", typeof (string), typeof (StaffEmployeesFormat));
		#pragma warning restore CS0618 // Тип или член устарел
		/// <summary>
    /// Суффикс
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty SuffixProperty = ObjectProperty.Register ("Suffix", typeof (string), typeof (StaffEmployeesFormat));
		#pragma warning restore CS0618 // Тип или член устарел
		#endregion

		#region Конструкторы
		/// <summary>
		/// Internal, so code outside this assembly cannot create a format record directly; neither
		/// constructor does any setup of its own.
		/// </summary>
		internal StaffEmployeesFormat()
		{
		}
        
		/// <summary>
		/// Hands the initialization data to ObjectBase unchanged.
		/// </summary>
		internal StaffEmployeesFormat(ObjectInitializationData data) : base(data)
		{
		}
		#endregion

		#region Свойства
		/// <summary>
    /// Порядковый номер записи формата поля
		/// </summary>
		public int Order
		{
			// The cast unboxes, so the slot must hold a boxed int that matches the typeof(int)
			// given at registration; a null slot throws here rather than reading as zero.
			get { return (int) GetValue (OrderProperty); }
			set { SetValue (OrderProperty, value); }
		}
		/// <summary>
    /// Наименование поля
		/// </summary>
		public string FieldName
		{
			get { return (string) GetValue (FieldNameProperty); }
			set { SetValue (FieldNameProperty, value); }
		}
		/// <summary>
    /// Отображать только первые буквы
		/// </summary>
		public bool FirstLetterOnly
		{
			// The same unboxing rule applies to bool: a null slot throws instead of reading as
			// false.
			get { return (bool) GetValue (FirstLetterOnlyProperty); }
			set { SetValue (FirstLetterOnlyProperty, value); }
		}
		/// <summary>
    /// Префикс
		/// </summary>
		public string Prefix
		{
			// Prefix and Suffix are plain string casts, so a null slot comes back as null, not as
			// an empty string; code that joins them around a field value must allow for that.
			get { return (string) GetValue (PrefixProperty); }
			set { SetValue (PrefixProperty, value); }
		}
		/// <summary>
    /// Суффикс
		/// </summary>
		public string Suffix
		{
			get { return (string) GetValue (SuffixProperty); }
			set { SetValue (SuffixProperty, value); }
		}
		#endregion
	}
}
