using System.Collections.Generic;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	/// <summary>
	/// Представляет группу параметров полей для вида карточек.
	/// </summary>
	public class ViewCardFieldsGroup
	{
		private readonly List<ViewCardField> fields;
		private readonly List<ViewCardFieldsGroup> groups;

		internal ViewCardFieldsGroup(string displayName, ViewCardFieldsGroup group)
		{
			DisplayName = displayName;
			Parent = group;
			fields = new List<ViewCardField>();
			groups = new List<ViewCardFieldsGroup>();
		}

		/// <summary>
		/// Получает отображаемое имя группы.
		/// </summary>
		public string DisplayName
		{
			get;
			private set;
		}

		/// <summary>
		/// Получает список полей, входящих в группу.
		/// </summary>
		public IList<ViewCardField> Fields
		{
			get
			{
				// This is a read-only view. Fields must go through AddField so that their Parent
				// is set.
				return fields.AsReadOnly();
			}
		}

		/// <summary>
		/// Получает список групп полей, входящих в группу.
		/// </summary>
		public IList<ViewCardFieldsGroup> Groups
		{
			get
			{
				// This returns the live list, so callers add child groups directly. A child's
				// Parent comes only from its constructor argument.
				return groups;
			}
		}

		/// <summary>
		/// Получает группу, содержащую данную группу полей.
		/// </summary>
		public ViewCardFieldsGroup Parent
		{
			get;
			private set;
		}

		/// <summary>
		/// Добавляет поле в список входящих в группу полей.
		/// </summary>
		/// <param name="field">Добавляемое поле.</param>
		public void AddField(ViewCardField field)
		{
			// Parent is set before the field is added, so every field in the list already points
			// back to this group.
			field.Parent = this;
			fields.Add(field);
		}
	}
}
