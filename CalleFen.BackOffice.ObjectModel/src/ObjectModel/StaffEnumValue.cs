/*
 * Holds one entry of a system list, pairing a numeric identifier with a string identifier. Both
 * are kept in ObjectBase property slots registered below and read back through casts.
 */
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Значение системного списка
	/// </summary>
	public class StaffEnumValue : ObjectBase
	{
		#region Регистрация свойств
		/// <summary>
    /// Числовой идентификатор значения
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty ValueIDProperty = ObjectProperty.Register ("ValueID", typeof (int), typeof (StaffEnumValue));
		#pragma warning restore CS0618 // Тип или член устарел
		/// <summary>
    /// Строковый идентификатор
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty ValueNameProperty = ObjectProperty.Register ("ValueName", typeof (string), typeof (StaffEnumValue));
		#pragma warning restore CS0618 // Тип или член устарел
		#endregion

		#region Конструкторы
		internal StaffEnumValue()
		{
		}
        
		internal StaffEnumValue(ObjectInitializationData data) : base(data)
		{
		}
		#endregion

		#region Свойства
		/// <summary>
    /// Числовой идентификатор значения
		/// </summary>
		public int ValueID
		{
			// This is an unboxing cast: the slot must hold a boxed int, and a null there throws
			// NullReferenceException instead of giving zero.
			get { return (int) GetValue (ValueIDProperty); }
			set { SetValue (ValueIDProperty, value); }
		}
		/// <summary>
    /// Строковый идентификатор
		/// </summary>
		public string ValueName
		{
			// A string cast accepts null, so ValueName may be null while ValueID holds a number;
			// nothing in this class ties the two together.
			get { return (string) GetValue (ValueNameProperty); }
			set { SetValue (ValueNameProperty, value); }
		}
		#endregion
	}
}
