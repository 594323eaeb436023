using System;
using System.ComponentModel;

using CalleFen.Platform.ObjectManager.Metadata;

namespace CalleFen.Platform.WinForms.DataSource
{

	#region Основной класс

	/// <summary>
	/// Класс, определяющий метаданные для свойств карточек.
	/// </summary>
	/// <remarks>
	/// Класс <see cref="System.ComponentModel.PropertyDescriptor"/> используется дизайнером Windows Forms, средой выполнения Windows Forms, и
	/// привязкой данных Windows Forms, отображается свойство объекта, и для
	/// определения таких характеристик свойства, как тип, редактор повторной доступности, тип, которые являются
	/// преобразовано и уровень постоянства.
	/// </remarks>
	internal sealed class DataItemPropertyDescriptor : PropertyDescriptor
	{
		/// <summary>
		/// Only the type reported to binding; values are not checked or converted against it.
		/// </summary>
		private Type valueType;
		private bool readOnly;

		/// <summary>
		/// Конструктор, принимающий основные свойства отражения в нудный список данных.
		/// </summary>
		/// <param name="name">Имя свойства объекта <see cref="DataItem"/>, которое он отображает</param>
		/// <param name="displayName">Значение, которое будет отображено в списке данных вместо реального имени свойства</param>
		/// <param name="valueType">Тип значения отображаемого свойства</param>
		/// <param name="readOnly">Флаг, указывающий, можно ли устанавливать значение данного свойства или нет</param>
		public DataItemPropertyDescriptor(string name, string displayName, Type valueType, bool readOnly)
			: base(name, new Attribute[] { new DisplayNameAttribute(displayName) })
		{
			this.valueType = valueType;
			this.readOnly = readOnly;
		}

		/// <summary>
		/// Возвращает true, если это свойство доступно только для чтения.
		/// </summary>
		public override bool IsReadOnly
		{
			// Reported only; SetValue still forwards to the item, whose own SetValue decides.
			get { return readOnly; }
		}

		/// <summary>
		/// Возвращает тип компонента, с которым связано это свойство.
		/// </summary>
		public override Type ComponentType
		{
			// Binding uses these descriptors only for DataItem rows.
			get { return typeof(DataItem); }
		}

		/// <summary>
		/// Возвращает тип свойства.
		/// </summary>
		public override Type PropertyType
		{
			get { return valueType; }
		}

		/// <summary>
		/// Вызывается для получения флага, определяющего возможность сбросить значение свойства.
		/// </summary>
		/// <param name="component">Компонент с сбрасываемым свойством</param>
		/// <returns><b>true</b>, если свойство может быть сброшено; иначе <b>false</b></returns>
		public override bool CanResetValue(object component)
		{
			return false;
		}

		/// <summary>
		/// Вызывается для получения флага, определяющего возможность сохранения значения свойства.
		/// </summary>
		/// <param name="component">Компонент с сохраняемым свойством</param>
		/// <returns><b>true</b>, если свойство может быть сохранено; иначе <b>false</b></returns>
		public override bool ShouldSerializeValue(object component)
		{
			// Never persisted by the designer.
			return false;
		}

		/// <summary>
		/// Возвращает значение, присвоенное заданному компоненту для данного свойства.
		/// </summary>
		/// <param name="component">Компонент с получаемым свойством</param>
		/// <returns>Значение свойства заданного компонента</returns>
		public override object GetValue(object component)
		{
			DataItem item = component as DataItem;
			if (item != null)
				return item.GetValue(this.Name);
			// Null for components that are not DataItem.
			return null;
		}

		/// <summary>
		/// Устанавливает новое значение для заданного компонента на основе текущего значения свойства.
		/// </summary>
		/// <param name="component">Компонент, свойство которого необходимо изменить</param>
		/// <param name="value">Новое значение свойства компонента</param>
		public override void SetValue(object component, object value)
		{
			DataItem item = component as DataItem;
			// Items that are not DataItem are ignored without error.
			if (item != null)
				item.SetValue(this.Name, value);
		}

		/// <summary>
		/// Вызывается для сброса свойства до значения по умолчанию.
		/// </summary>
		/// <param name="component">Компонент с сбрасываемым свойством</param>
		public override void ResetValue(object component)
		{
			// свойство доступно только для чтения - нет смысла сбрасывать
		}
	}

	#endregion
}
