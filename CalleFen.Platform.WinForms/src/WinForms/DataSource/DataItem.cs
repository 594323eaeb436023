using System;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.WinForms.DataSource
{

	#region Основной класс

	/// <summary>
	/// Представляет источник данных для привязки компонента к одному из типов объектов: <see cref="CardData"/>, <see cref="InfoRow"/> или <see cref="RowData"/>.
	/// </summary>
	public abstract class DataItem
	{
		#region Свойства

		/// <summary>
		/// Возвращает исходный (внутренний) объект, из которого был создан текущий.
		/// </summary>
		abstract public object InnerObj { get; }

		#endregion

		#region Методы

		/// <summary>
		/// Returns the value of the named field or property; what an unknown name gives depends on
		/// the subclass.
		/// </summary>
		abstract public object GetValue(string name);

		/// <summary>
		/// Some subclasses ignore writes.
		/// </summary>
		abstract public void SetValue(string name, object value);

		#endregion

		#region Конструкторы

		/// <summary>
		/// Защищенный конструктор, предотвращающий создание экземпляров класса.
		/// </summary>
		protected DataItem()
		{
		}

		#endregion

		#region Фабричные методы

		/// <summary>
		/// Возвращает <see cref="DataItem"/> построенный на основе переданного объекта <see cref="RowData"/>.
		/// </summary>
		/// <param name="rowData">Исходный объект, для создания <see cref="DataItem"/></param>
		/// <returns><see cref="DataItem"/> созданный из переданного объекта</returns>
		/// <exception cref="ArgumentNullException">Передан нулевой объект</exception>
		static public DataItem FromRowData(RowData rowData)
		{
			// The constructor throws on null, as documented.
			return new RowDataItem(rowData);
		}

		/// <summary>
		/// Возвращает <see cref="DataItem"/> построенный на основе переданного объекта <see cref="InfoRow"/>.
		/// </summary>
		/// <param name="infoRow">Исходный объект, для создания <see cref="DataItem"/></param>
		/// <returns><see cref="DataItem"/> созданный из переданного объекта</returns>
		/// <exception cref="ArgumentNullException">Передан нулевой объект</exception>
		static public DataItem FromInfoRow(InfoRow infoRow)
		{
			return new InfoRowItem(infoRow);
		}

		/// <summary>
		/// Возвращает <see cref="DataItem"/> построенный на основе переданного объекта <see cref="CardData"/>.
		/// </summary>
		/// <param name="cardData">Исходный объект, для создания <see cref="DataItem"/></param>
		/// <returns><see cref="DataItem"/> созданный из переданного объекта</returns>
		/// <exception cref="ArgumentNullException">Передан нулевой объект</exception>
		static public DataItem FromCardData(CardData cardData)
		{
			return new CardDataItem(cardData);
		}

		#endregion

		#region Внутренние классы

		#region Конкретная реализация для RowData

		private sealed class RowDataItem : DataItem
		{
			#region Поля

			private RowData rowData;

			#endregion

			#region Конструкторы

			public RowDataItem(RowData rowData)
			{
				if (rowData == null)
					throw Error.ArgumentNull("rowData");

				this.rowData = rowData;
			}

			#endregion

			#region Реализация

			/// <summary>Реализация абстрактного свойства.</summary>
			public override object InnerObj
			{
				get { return this.rowData; }
			}

			/// <summary>Реализация абстрактного метода.</summary>
			public override object GetValue(string name)
			{
				// Unknown-name behaviour is that of the RowData indexer.
				return this.rowData[name];
			}

			/// <summary>Реализация абстрактного метода.</summary>
			public override void SetValue(string name, object value)
			{
				this.rowData[name] = value;
			}

			#endregion
		}

		#endregion

		#region Конкретная реализация для InfoRow

		/// <summary>
		/// Read-only wrapper: reads go through the row indexer, writes are dropped.
		/// </summary>
		private sealed class InfoRowItem : DataItem
		{
			#region Поля

			private InfoRow infoRow;

			#endregion

			#region Конструкторы

			public InfoRowItem(InfoRow infoRow)
			{
				if (infoRow == null)
					throw Error.ArgumentNull("infoRow");

				this.infoRow = infoRow;
			}

			#endregion

			#region Реализация

			/// <summary>Реализация абстрактного свойства.</summary>
			public override object InnerObj
			{
				get { return this.infoRow; }
			}

			/// <summary>Реализация абстрактного метода.</summary>
			public override object GetValue(string name)
			{
				return this.infoRow[name];
			}

			/// <summary>Реализация абстрактного метода.</summary>
			/// <remarks>Это свойство только для чтения.</remarks>
			public override void SetValue(string name, object value)
			{
				// нет, это свойство только для чтения
			}

			#endregion
		}

		#endregion

		#region Конкретная реализация для CardData

		private sealed class CardDataItem : DataItem
		{
			#region Поля

			private CardData cardData;

			#endregion

			#region Конструкторы

			public CardDataItem(CardData cardData)
			{
				if (cardData == null)
					throw Error.ArgumentNull("cardData");

				this.cardData = cardData;
			}

			#endregion

			#region Реализация

			/// <summary>Реализация абстрактного свойства.</summary>
			public override object InnerObj
			{
				get { return this.cardData; }
			}

			/// <summary>Реализация абстрактного метода.</summary>
			public override object GetValue(string name)
			{
				// Names must match the descriptors built in CardDataItemList; "TopicId" is handled
				// here but has no descriptor.
				switch (name)
				{
					case "ArchiveState":
						return this.cardData.ArchiveState;
					case "ChangeDate":
						return this.cardData.ChangeDate;
					case "CreateDate":
						return this.cardData.CreateDate;
					case "Description":
						return this.cardData.Description;
					case "FetchMode":
						return this.cardData.FetchMode;
					case "Id":
						return this.cardData.Id;
					case "InUpdate":
						return this.cardData.InUpdate;
					case "IsTemplate":
						return this.cardData.IsTemplate;
					case "LockOwner":
						return this.cardData.LockOwner;
					case "LockStatus":
						return this.cardData.LockStatus;
					case "Sections":
						return this.cardData.Sections;
					case "Session":
						return this.cardData.Session;
					case "Topic":
						return this.cardData.Topic;
					case "TopicId":
						return this.cardData.TopicId;
					case "TopicIndex":
						return this.cardData.TopicIndex;
					case "Type":
						return this.cardData.Type;
					case "WasRead":
						return this.cardData.WasRead;
					default:
						// Unknown names give null instead of throwing.
						return null;
				}

			}

			/// <summary>Реализация абстрактного метода.</summary>
			/// <remarks>Это свойство только для чтения.</remarks>
			public override void SetValue(string name, object value)
			{
				// нет, это свойство только для чтения
			}

			#endregion
		}

		#endregion

		#endregion
	}

	#endregion
}
