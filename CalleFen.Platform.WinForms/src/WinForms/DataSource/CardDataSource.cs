using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;

using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.WinForms.DataSource
{

	#region Основной класс

	/// <summary>
	/// Представляет источник данных объектов с возможностью доступа к <see cref="CardData"/> как к списку.
	/// </summary>
	[ToolboxItem(typeof(Design.CardDataSourceToolboxItem)), Designer(typeof(Design.CardDataSourceDesigner))]
	[Editor(typeof(Design.CardDataSourceEditor), typeof(ComponentEditor))]
	[ResDescription("CardDataDataSource"), ToolboxBitmap(typeof(CardDataSource), "CardDataSource.png")]
	public sealed class CardDataSource : Component, IListSource
	{
		#region Поля

		/// <summary>
		/// Created on the first GetList call and then reused, so later CustomSource assignments
		/// rebind it in place.
		/// </summary>
		private CardDataItemList cardDataList;
		private CardDataCollection customSource;
		private SessionSource sessionSource;

		#endregion

		#region Конструкторы

		/// <summary>
		/// Конструктор по умолчанию.
		/// </summary>
		public CardDataSource()
		{
		}

		/// <summary>
		/// Конструктор, добавляющий создаваемый источник данных в переданный контейнер.
		/// </summary>
		/// <param name="container">Контейнер, куда будет добавлен источник данных</param>
		/// <exception cref="ArgumentException">Задан нулевой контейнер</exception>
		public CardDataSource(IContainer container)
		{
			// A null container throws before the component is added anywhere.
			if (container == null)
				throw Error.ArgumentNull("container");

			container.Add(this);
		}

		#endregion

		#region Свойства

		/// <summary>
		/// Возвращает или задает объект, содержащий сессию для подключения к серверу и создания списка данных.
		/// </summary>
		[ResDescription("CardDataDataSource_SessionSource")]
		[ResCategory("Data")]
		[Editor(typeof(Design.SessionSourceEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public SessionSource SessionSource
		{
			get { return sessionSource; }
			set { sessionSource = value; }
		}

		/// <summary>
		/// Возвращает или задает идентификатор типа карточек, для создания списка данных.
		/// </summary>
		[ResDescription("CardDataDataSource_CardTypeId")]
		[ResCategory("Behavior")]
		public Guid CardTypeId
		{
			get;
			set;
		}

		/// <summary>
		/// Возвращает или задает запрос, для создания списка данных.
		/// </summary>
		[ResDescription("CardDataDataSource_QueryString")]
		[ResCategory("Behavior")]
		public string QueryString
		{
			get;
			set;
		}

		/// <summary>
		/// Возвращает или задает список данных, используя который была создана привязка к компоненту.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public CardDataCollection CustomSource
		{
			get
			{
				// Loaded lazily on first read and cached; later changes to CardTypeId or
				// QueryString do not reload it. Without a session source this returns null.
				if (this.customSource == null && SessionSource != null)
				{
					UserSession session = SessionSource.Session;
					// A non-empty query takes priority over the card type.
					if (String.IsNullOrEmpty(this.QueryString))
						this.customSource = session.CardManager.GetCards(this.CardTypeId);
					else
						this.customSource = session.CardManager.FindCards(this.QueryString);
				}

				return this.customSource;
			}
			set
			{
				// Null is rejected, so an assigned source cannot be reset to trigger a reload.
				if (value == null)
					throw Error.ArgumentNull("value");

				this.customSource = value;
				// Refreshes an already bound list so controls see the new data.
				if (this.cardDataList != null)
					this.cardDataList.Rebind(this.customSource);
			}
		}

		#endregion

		#region Реализация IListSource

		[Browsable(false)]
		public bool ContainsListCollection
		{
			get { return true; }
		}

		#endregion

		#region Методы

		/// <summary>
		/// Возвращает список данных для прямой привязки контрола к свойству <see cref="CustomSource"/>.
		/// </summary>
		/// <returns>Объект, производный от <see cref="IList"/> и готовый для непосредственной связки с контролом</returns>
		public IList GetList()
		{
			if (this.cardDataList == null)
			{
				// In the designer an empty list is made so no server query runs at design time; it
				// is cached, so this empty list is kept afterwards.
				if (this.DesignMode)
					this.cardDataList = new CardDataItemList(this);
				else
					this.cardDataList = this.GetInnerList();
			}

			return this.cardDataList;
		}

		#endregion

		#region Методы: внутренние

		internal CardDataItemList GetInnerList()
		{
			// Reading CustomSource here may query the server.
			return new CardDataItemList(this, CustomSource);
		}

		#endregion
	}

	#endregion
}
