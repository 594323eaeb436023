/*
 * Presents a card collection as a read-only, sortable binding list of DataItem wrappers, with a
 * fixed column set exposed through ITypedList. Rebind fills the list from a CardDataCollection and
 * drops any sort state. Sorting reorders the inner list with DataItemSorter, and RemoveSort puts
 * back the order saved when sorting first began. The CardDataSource passed in supplies the card
 * type whose name is returned as the list name.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Metadata;

namespace CalleFen.Platform.WinForms.DataSource
{
	#region Основной класс

	/// <summary>
	/// Представляет список данных по карточке, для использования внутри DataSource.
	/// </summary>
	internal sealed class CardDataItemList : BindingList<DataItem>, ITypedList
	{
		#region Поля

		/// <summary>
		/// Owning source, kept only to look up the card type name in GetListName.
		/// </summary>
		private CardDataSource dataSource;
		private bool sorted = false;
		private ListSortDirection sortDirection = ListSortDirection.Ascending;
		private PropertyDescriptor sortPropDescr = null;
		/// <summary>
		/// Unsorted order, captured on the first sort and emptied when the sort is removed or the
		/// list is rebound; it is empty whenever the list is not sorted.
		/// </summary>
		private List<DataItem> originalList = new List<DataItem>();

		#endregion

		#region Конструкторы

		/// <summary>
		/// Конструктор по умолчанию.
		/// </summary>
		/// <param name="dataSource">Источник данных</param>
		public CardDataItemList(CardDataSource dataSource)
		{
			if (dataSource == null)
				throw Error.ArgumentNull("dataSource");

			this.dataSource = dataSource;
			// Binding may read and sort rows, but it may not create, edit or delete them.
			this.AllowEdit = this.AllowRemove = this.AllowNew = false;
		}

		/// <summary>
		/// Конcтруктор, инициализирующий список данных переданной коллекцией.
		/// </summary>
		/// <param name="dataSource">Источник данных</param>
		/// <param name="items">Коллекция</param>
		public CardDataItemList(CardDataSource dataSource, CardDataCollection items)
			: this(dataSource)
		{
			this.Rebind(items);
		}

		#endregion

		#region Свойства

		protected override bool SupportsSearchingCore
		{
			get { return true; }
		}

		protected override bool SupportsSortingCore
		{
			get { return true; }
		}

		protected override bool IsSortedCore
		{
			get { return sorted; }
		}

		protected override ListSortDirection SortDirectionCore
		{
			get { return sortDirection; }
		}

		protected override PropertyDescriptor SortPropertyCore
		{
			get { return sortPropDescr; }
		}

		#endregion

		#region Методы

		protected override object AddNewCore()
		{
			return null;
		}

		/// <summary>
		/// Left empty so that removal through the binding API has no effect; the list changes only
		/// through Rebind.
		/// </summary>
		protected override void RemoveItem(int index)
		{
			// ничего не делаем
		}

		/// <summary>
		/// Also left empty; Rebind clears the inner Items list directly, which does not go through
		/// this override.
		/// </summary>
		protected override void ClearItems()
		{
			// ничего не делаем
		}

		protected override int FindCore(PropertyDescriptor prop, object key)
		{
			// Linear search returning the first match. A null property value matches only a null key.
			for (int i = 0; i < this.Count; i++)
			{
				if (object.Equals(prop.GetValue(this[i]), key))
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Each call re-sorts the current rows in place and then raises one Reset event, so bound
		/// controls reread every row.
		/// </summary>
		protected override void ApplySortCore(PropertyDescriptor property, ListSortDirection direction)
		{
			sortDirection = direction;
			sortPropDescr = property;
			DataItemSorter sorter = new DataItemSorter(property, direction);

			// The snapshot is taken only once. Sorting by column A and then by column B still
			// restores the order from before A, not the order A produced.
			if (originalList.Count == 0)
				originalList.AddRange(this);

			((List<DataItem>)this.Items).Sort(sorter);
			sorted = true;

			OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
		}

		/// <summary>
		/// Does nothing when no sort is active. Otherwise it rebuilds Items from the snapshot in
		/// its saved order, then clears the sort state.
		/// </summary>
		protected override void RemoveSortCore()
		{
			if (!sorted)
				return;

			this.Items.Clear();

			foreach (DataItem row in originalList)
				this.Items.Add(row);

			originalList.Clear();
			sortPropDescr = null;
			sorted = false;
			OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
		}

		#endregion

		#region Реализация ITypedList

		string ITypedList.GetListName(PropertyDescriptor[] listAccessors)
		{
			// Only the top-level list has a name. It reads the card type through the source's
			// session, so SessionSource and CardTypeId must already be set.
			if (listAccessors == null || listAccessors.Length == 0)
				return dataSource.SessionSource.Session.CardManager.CardTypes[dataSource.CardTypeId].Name;
			return String.Empty;
		}

		PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
		{
			// Nested lists get an empty property set, so binding finds no child lists.
			if (listAccessors == null || listAccessors.Length == 0)
				return CardDataItemList.GetCardDataProperties();
			return new PropertyDescriptorCollection(null);
		}

		/// <summary>
		/// Перезаполняет текущий список данных.
		/// </summary>
		/// <param name="items">Коллекция, которой будет заполнен список</param>
		public void Rebind(CardDataCollection items)
		{
			if (items == null)
				throw Error.ArgumentNull("items");

			// Old rows, the snapshot and the sort state are all discarded together, because a
			// saved order from the old data must not be restored over new rows.
			Items.Clear();
			originalList.Clear();
			sortPropDescr = null;
			sorted = false;
			foreach (CardData cardData in items)
			{
				Items.Add(DataItem.FromCardData(cardData));
			}
			// Sends a single Reset notification after the list is refilled, not one notification
			// per row added.
			ResetBindings();
		}

		#endregion

		#region Методы: статические

		/// <summary>
		/// Создает коллекцию свойств <see cref="DataItemPropertyDescriptor"/> для текущей реализации ADO представления объекта.
		/// </summary>
		/// <returns>Коллекция с описаниями свойств</returns>
		static private PropertyDescriptorCollection GetCardDataProperties()
		{
			// Every column is read-only, and each one is named after a DataItem.GetValue key that
			// the descriptor forwards.
			PropertyDescriptor[] props = 
			{ 
				new DataItemPropertyDescriptor("ArchiveState", "ArchiveState", typeof(int), true),
				new DataItemPropertyDescriptor("ChangeDate", "ChangeDate", typeof(DateTime), true),
				new DataItemPropertyDescriptor("CreateDate", "CreateDate", typeof(DateTime), true),
				new DataItemPropertyDescriptor("Description", "Description", typeof(string), true),
				new DataItemPropertyDescriptor("FetchMode", "FetchMode", typeof(int), true),
				new DataItemPropertyDescriptor("Id", "Id", typeof(Guid), true),
				new DataItemPropertyDescriptor("InUpdate", "InUpdate", typeof(bool), true),
				new DataItemPropertyDescriptor("IsTemplate", "IsTemplate", typeof(bool), true),
				new DataItemPropertyDescriptor("LockOwner", "LockOwner", typeof(string), true),
				new DataItemPropertyDescriptor("LockStatus", "LockStatus", typeof(int), true),
				new DataItemPropertyDescriptor("Sections", "Sections", typeof(SectionDataCollection), true),
				new DataItemPropertyDescriptor("Session", "Session", typeof(UserSession), true),
				new DataItemPropertyDescriptor("Topic", "Topic", typeof(string), true),
				new DataItemPropertyDescriptor("TopicIndex", "TopicIndex", typeof(int), true),
				new DataItemPropertyDescriptor("Type", "Type", typeof(CardType), true),
				new DataItemPropertyDescriptor("WasRead", "WasRead", typeof(bool), true)
			};

			return new PropertyDescriptorCollection(props);
		}

		#endregion
	}

	#endregion
}
