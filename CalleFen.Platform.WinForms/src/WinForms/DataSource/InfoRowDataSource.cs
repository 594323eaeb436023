using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;

using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.SystemCards;

namespace CalleFen.Platform.WinForms.DataSource
{

	#region Основной класс

	/// <summary>
	/// Представляет источник данных <see cref="InfoRow"/> с возможностью доступа к этим данным как к списку.
	/// </summary>
	[ToolboxItem(typeof(Design.InfoRowDataSourceToolboxItem)), Designer(typeof(Design.InfoRowDataSourceDesigner))]
	[Editor(typeof(Design.InfoRowDataSourceEditor), typeof(ComponentEditor))]
	[ResDescription("InfoRowDataSource"), ToolboxBitmap(typeof(InfoRowDataSource), "InfoRowDataSource.png")]
	public sealed class InfoRowDataSource : Component, IListSource
	{
		#region Поля

		/// <summary>
		/// Cached after the first run-time GetList call; the design-time list is never cached.
		/// </summary>
		private InfoRowItemList infoRowList;
		private InfoRowCollection customSource;
		private SessionSource sessionSource;

		#endregion

		#region Конструкторы

		/// <summary>
		/// Конструктор по умолчанию.
		/// </summary>
		public InfoRowDataSource()
		{
		}

		/// <summary>
		/// Конструктор, добавляющий создаваемый источник данных в переданный контейнер.
		/// </summary>
		/// <param name="container">Контейнер, куда будет добавлен источник данных.</param>
		/// <exception cref="ArgumentException">Задан нулевой контейнер</exception>
		public InfoRowDataSource(IContainer container)
		{
			if (container == null)
				throw Error.ArgumentNull("container");

			container.Add(this);
		}

		#endregion

		#region Свойства

		/// <summary>
		/// Возвращает или задает объект, содержащий сессию для подключения к серверу и создания списка данных.
		/// </summary>
		[ResDescription("InfoRowDataSource_SessionSource")]
		[ResCategory("Data")]
		[Editor(typeof(Design.SessionSourceEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public SessionSource SessionSource
		{
			get { return sessionSource; }
			set { sessionSource = value; }
		}

		/// <summary>
		/// Возвращает или задает значение, указывающее необходимость включения в список архивных карточек.
		/// </summary>
		[ResDescription("InfoRowDataSource_ShowArchived")]
		[ResCategory("Behavior")]
		public bool ShowArchived
		{
			get;
			set;
		}

		/// <summary>
		/// Возвращает или задает значение, указывающее необходимость включения в список карточек, помещенных в корзину.
		/// </summary>
		[ResDescription("InfoRowDataSource_ShowArchived")]
		[ResCategory("Behavior")]
		public bool ShowDeleted
		{
			get;
			set;
		}

		/// <summary>
		/// Возвращает или задает значение, указывающее необходимость включения в список скрытых карточек.
		/// </summary>
		[ResDescription("InfoRowDataSource_ShowHidden")]
		[ResCategory("Behavior")]
		public bool ShowHidden
		{
			get;
			set;
		}

		/// <summary>
		/// Возвращает или задает запрос, для формирования списка.
		/// </summary>
		[ResDescription("InfoRowDataSource_SearchQuery")]
		[ResCategory("Behavior")]
		public string SearchQuery
		{
			get;
			set;
		}

		/// <summary>
		/// Возвращает или задает запрос, для формирования списка, из карточки
		/// сохраненных поисковых запросов.
		/// </summary>
		[ResDescription("InfoRowDataSource_SearchQueryId")]
		[ResCategory("Behavior")]
		public Guid SearchQueryId
		{
			get;
			set;
		}

		/// <summary>
		/// Возвращает или задает тип источника данных для формирования списка заголовков карточек.
		/// </summary>
		[ResDescription("InfoRowDataSource_ViewSourceType")]
		[ResCategory("Behavior")]
		[TypeConverter(typeof(Design.ViewSourceTypeConverter))]
		public ViewSourceType ViewSourceType
		{
			get;
			set;
		}

		/// <summary>
		/// Возвращает или задает идентификатор для <see cref="ViewSourceType"/>.
		/// </summary>
		/// <remarks>
		/// Идентификатор является обязательным, если <see cref="ViewSourceType"/> имеет значение <b>ViewSourceType.CardType</b> или <b>ViewSourceType.Folder</b>.
		/// В остальных случаях -- не используется.
		/// </remarks>
		[ResDescription("InfoRowDataSource_ItemId")]
		[ResCategory("Data")]
		public Guid ItemId
		{
			get;
			set;
		}

		/// <summary>
		/// Возвращает или задает идентификатор вида отображения.
		/// </summary>
		/// <remarks>
		/// Параметр является обязательным, если используется <see cref="ViewSourceType"/> равный <b>ViewSourceType.Folder</b>.
		/// В противном случае не используется.
		/// </remarks>
		[ResDescription("InfoRowDataSource_ViewId")]
		[ResCategory("Behavior")]
		public Guid ViewId
		{
			get;
			set;
		}

		/// <summary>
		/// Возвращает или задает XML-представление запроса к отображению, для формирования списка.
		/// </summary>
		/// <remarks>
		/// Свойство используется совместно с <see cref="ViewId"/>. Если ни одно из них не указано -- будет выдано исключение.
		/// Пример значения:
		/// 
		///		&lt;view name="" version="1.1.0.0">
		///			&lt;query>
		///				&lt;cond comp="Eq"> ... &lt;/cond>
		///				&lt;cond comp="IsNotNull">
		///					&lt;columnRef>Movement_DateTime&lt;/columnRef>
		///				&lt;/cond>
		///				&lt;cond comp="IsNull">
		///					&lt;columnRef>Movement_DateTime&lt;/columnRef>
		///				&lt;/cond>
		///			&lt;/query>
		///			&lt;columns>
		///				&lt;column>
		///					&lt;id>cc168b92-fded-4a38-9927-8ddfbca8acdd&lt;/id>
		///					&lt;name>DisplayState&lt;/name>
		///					&lt;caption lang="ru">Состояние&lt;/caption>
		///					&lt;caption lang="en-US">Display state&lt;/caption>
		///				&lt;/column> ...
		///			&lt;/columns>
		///			&lt;sorting>
		///				&lt;columnAsc>StateOrder&lt;/columnAsc>
		///				&lt;columnDesc>Id&lt;/columnDesc>
		///			&lt;/sorting>
		///		&lt;/view>
		/// </remarks>
		[ResDescription("InfoRowDataSource_ViewQuery")]
		[ResCategory("Behavior")]
		public string ViewQuery
		{
			get;
			set;
		}

		/// <summary>
		/// Возвращает или задает список данных, используя который была создана привязка к компоненту.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public InfoRowCollection CustomSource
		{
			get
			{
				// Loaded lazily on first read and cached; later property changes do not reload it.
				// Without a session source this returns null.
				if (this.customSource == null && SessionSource != null)
				{
					ViewSource viewSource = null;
					// Any other ViewSourceType leaves viewSource null, and the next lines throw
					// NullReferenceException.
					switch (ViewSourceType)
					{
						case ViewSourceType.CardType:
							viewSource = ViewSource.FromCardType(this.ItemId);
							break;
						case ViewSourceType.Folder:
							viewSource = ViewSource.FromFolder(this.ItemId);
							break;
						case ViewSourceType.RecycleBin:
							viewSource = ViewSource.FromRecycleBin();
							break;
						case ViewSourceType.Search:
							// A saved search id takes priority over the query text.
							if (SearchQueryId != Guid.Empty)
								viewSource = ViewSource.FromSearch(SearchQueryId);
							else
								viewSource = ViewSource.FromSearch(SearchQuery);
							break;
					}
					viewSource.ShowArchived = this.ShowArchived;
					viewSource.ShowDeleted = this.ShowDeleted;
					viewSource.ShowHidden = this.ShowHidden;
					UserSession session = SessionSource.Session;
					// A view id takes priority over ViewQuery.
					if (ViewId != Guid.Empty)
					{
						this.customSource = session.CardManager.GetViewData(viewSource, ViewId);
					}
					else
					{
						if (String.IsNullOrEmpty(this.ViewQuery))
						{
							// With neither ViewId nor ViewQuery the server gives the source's simple view
							// (the digest columns).
							this.customSource = session.CardManager.GetViewData(viewSource, (string)null);
						}
						else
						{
							this.customSource = session.CardManager.GetViewData(viewSource, this.ViewQuery);
						}
					}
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
				if (this.infoRowList != null)
					this.infoRowList.Rebind(this.customSource);
			}
		}

		#endregion

		#region Методы

		/// <summary>
		/// Возвращает список данных для прямой привязки контрола к свойству <see cref="CustomSource"/>.
		/// </summary>
		/// <returns>Объект, производный от <see cref="IList"/> и готовый для непосредственной связки с контролом.</returns>
		public IList GetList()
		{
			if (this.infoRowList == null)
			{
				// In the designer a fresh empty list is returned on every call and nothing is
				// cached, so no server query runs at design time.
				if (this.DesignMode)
					return new InfoRowItemList(this);
				this.infoRowList = this.GetInnerList();
			}

			return this.infoRowList;
		}

		#endregion


		#region Реализация IListSource

		[Browsable(false)]
		public bool ContainsListCollection
		{
			get { return true; }
		}

		#endregion

		#region Методы: внутренние

		internal InfoRowItemList GetInnerList()
		{
			// Reading CustomSource here may query the server.
			return new InfoRowItemList(this, this.CustomSource);
		}

		#endregion

		#region Константы

		/// <summary>
		/// The card that holds the saved views, read for a ViewId.
		/// </summary>
		internal static readonly Guid savedViewsCardId = new Guid("17F8F0B3-7E93-45E9-B250-EED4E93F3FA3");

		#endregion
	}

	#endregion
}
