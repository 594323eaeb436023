using System;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Поле, применяющееся при отображении множества групп
	/// </summary>
	public class StaffGrpViewField : ObjectBase, IGridViewField
	{
		#region Регистрация свойств
		/// <summary>
    /// Порядковый номер поля
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty OrderProperty = ObjectProperty.Register ("Order", typeof (int), typeof (StaffGrpViewField));
		#pragma warning restore CS0618 // Тип или член устарел
		/// <summary>
    /// Наименование поля
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty FieldNameProperty = ObjectProperty.Register ("FieldName", typeof (string), typeof (StaffGrpViewField));
		#pragma warning restore CS0618 // Тип или член устарел
		/// <summary>
    /// Отображать только первые буквы
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty FirstLetterOnlyProperty = ObjectProperty.Register ("FirstLetterOnly", typeof (bool), typeof (StaffGrpViewField));
		#pragma warning restore CS0618 // Тип или член устарел
		/// <summary>
    /// Уникальный идентификатор секции отображения
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty SectionIdProperty = ObjectProperty.Register ("SectionId", typeof (Guid), typeof (StaffGrpViewField));
		#pragma warning restore CS0618 // Тип или член устарел
		#endregion

		#region Конструкторы
		/// <summary>
		/// Internal, so group list fields are created only inside this assembly.
		/// </summary>
		internal StaffGrpViewField()
		{
		}
        
		/// <summary>
		/// Loading constructor; the base reads the stored field values.
		/// </summary>
		internal StaffGrpViewField(ObjectInitializationData data) : base(data)
		{
		}
		#endregion

		#region Свойства
		/// <summary>
    /// Порядковый номер поля
		/// </summary>
		public int Order
		{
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
		#endregion

		#region Методы
		/// <summary>
		/// The owner is the StaffGroup parent, unlike the employee field, whose owner is a
		/// StaffUnit.
		/// </summary>
		public ObjectBase Owner
		{
			get { return this.GetParent<StaffGroup>(); }
		}
		#endregion

		#region IGridViewField Members
		/// <summary>
    /// Уникальный идентификатор секции отображения
		/// </summary>
		public System.Guid SectionId
		{
			// Unboxing cast, so the stored value must be a Guid and never null.
			get { return (Guid) GetValue (SectionIdProperty); }
			set { SetValue (SectionIdProperty, value); }
		}

		/// <summary>
    /// Отображать только первые буквы
		/// </summary>
		public bool FirstLetterOnly
		{
			// Unboxing cast, so the stored value must be a bool and never null.
			get { return (bool) GetValue (FirstLetterOnlyProperty); }
			set { SetValue (FirstLetterOnlyProperty, value); }
		}
		#endregion
	}

}
