using System;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Поле применяющееся при отображении множества сотрудников
	/// </summary>
	public class StaffEmplViewField : ObjectBase, IGridViewField
	{
		#region Регистрация свойств
		/// <summary>
    /// Порядковый номер поля
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty OrderProperty = ObjectProperty.Register ("Order", typeof (int), typeof (StaffEmplViewField));
		#pragma warning restore CS0618 // Тип или член устарел
		/// <summary>
    /// Наименование поля
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty FieldNameProperty = ObjectProperty.Register ("FieldName", typeof (string), typeof (StaffEmplViewField));
		#pragma warning restore CS0618 // Тип или член устарел
		/// <summary>
    /// Отображать только первые буквы
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty FirstLetterOnlyProperty = ObjectProperty.Register ("FirstLetterOnly", typeof (bool), typeof (StaffEmplViewField));
		#pragma warning restore CS0618 // Тип или член устарел
		/// <summary>
    /// Уникальный идентификатор секции отображения
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty SectionIdProperty = ObjectProperty.Register ("SectionId", typeof (Guid), typeof (StaffEmplViewField));
		#pragma warning restore CS0618 // Тип или член устарел
		#endregion

		#region Конструкторы
		/// <summary>
		/// Kept internal so instances come only from code in this assembly.
		/// </summary>
		internal StaffEmplViewField()
		{
		}
        
		/// <summary>
		/// Loading constructor; the base reads the stored values out of the initialization data.
		/// </summary>
		internal StaffEmplViewField(ObjectInitializationData data) : base(data)
		{
		}
		#endregion

		#region Свойства
		/// <summary>
    /// Порядковый номер поля
		/// </summary>
		public int Order
		{
			// Order is an int, so the stored value has to be present; a null would make this cast
			// throw.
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
			get { return (bool) GetValue (FirstLetterOnlyProperty); }
			set { SetValue (FirstLetterOnlyProperty, value); }
		}
		/// <summary>
    /// Уникальный идентификатор секции отображения
		/// </summary>
		public Guid SectionId
		{
			// Unboxes the stored value as a Guid, so an empty value would throw here rather than
			// give Guid.Empty.
			get { return (Guid) GetValue (SectionIdProperty); }
			set { SetValue (SectionIdProperty, value); }
		}
		#endregion

		#region Методы
		/// <summary>
		/// The owner is the StaffUnit parent found by GetParent, not a stored property, so it
		/// follows whatever holds this field.
		/// </summary>
		public ObjectBase Owner
		{
			get { return this.GetParent<StaffUnit>(); }
		}
		#endregion
	}
}
