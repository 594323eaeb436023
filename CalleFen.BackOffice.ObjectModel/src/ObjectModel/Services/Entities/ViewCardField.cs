using System;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	/// <summary>
	/// Представляет параметры поля для вида карточек.
	/// </summary>
	public class ViewCardField
	{
		/// <summary>
		/// The constructor is internal, so fields are created only within this assembly. Parent is
		/// assigned by ViewCardFieldsGroup.AddField.
		/// </summary>
		internal ViewCardField(Guid sectionId, string fieldName, string displayName)
		{
			SectionId = sectionId;
			Name = fieldName;
			DisplayName = displayName;
		}

		/// <summary>
		/// Получает идентификатор секции поля.
		/// </summary>
		public Guid SectionId
		{
			get;
			private set;
		}

		/// <summary>
		/// Получает имя поля.
		/// </summary>
		public string Name
		{
			get;
			private set;
		}

		/// <summary>
		/// Получает отображаемое имя поля.
		/// </summary>
		public string DisplayName
		{
			get;
			private set;
		}

		/// <summary>
		/// Получает группу полей, в которую входит данное поле.
		/// </summary>
		public ViewCardFieldsGroup Parent
		{
			get;
			set;
		}

		/// <summary>
		/// Возвращает строку, представляющую текущий объект ViewCardField.
		/// </summary>
		public override string ToString()
		{
			// The display name serves as the object's text wherever a field is shown in a list.
			return DisplayName;
		}
	}
}
