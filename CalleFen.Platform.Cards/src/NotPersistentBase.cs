using System;
using System.Collections;

namespace CalleFen.Platform.Cards
{
	internal class ViewGroupDescription : Xceed.Wpf.DataGrid.DataGridGroupDescription
	{
		private CalleFen.Platform.ObjectManager.SystemCards.ViewColumnSettings columnSettings;
		private CalleFen.Platform.ObjectManager.SystemCards.ViewGrouping viewGrouping;

		public ViewGroupDescription(string propertyName, CalleFen.Platform.ObjectManager.SystemCards.ViewColumnSettings columnSettings, CalleFen.Platform.ObjectManager.SystemCards.ViewGrouping viewGrouping)
			: base(propertyName)
		{
			this.columnSettings = columnSettings;
			this.viewGrouping = viewGrouping;
			this.GroupConfiguration = new ViewGroupConfiguration(columnSettings, viewGrouping);
		}

		/// <summary>
		/// Преобразование значения к строке, отображаемой в заголовке группы.
		/// </summary>
		public override object GroupNameFromItem(object item, int level, System.Globalization.CultureInfo culture)
		{
			// Date values are grouped by their short date string, so items with different times on
			// the same day fall into one group. Null values go to a group with an empty name.
			object propertyValue = this.GetPropertyValue(item);
			if (propertyValue is DateTime)
			{
				// The date comparer is attached lazily on the first date value, so groups are
				// ordered by date rather than by the text of the date. A comparer that is already
				// set is kept.
				if (this.SortComparer == null)
					this.SortComparer = new DateTimeGroupComparer();
				return ((DateTime)propertyValue).ToShortDateString();
			}
			else if (propertyValue == null)
				return string.Empty;
			else
				return base.GroupNameFromItem(item, level, culture);
		}
	}

	/// <summary>
	/// This is a grouping with no column settings or group settings. Its ViewGroupConfiguration
	/// therefore reports no custom grouping and uses the default look.
	/// </summary>
	internal class DefaultGroupDescription : ViewGroupDescription
	{
		public DefaultGroupDescription(string propertyName)
			: base(propertyName, null, null)
		{
		}
	}

	/// <summary>
	/// Value = объект TopicGroupDescription.TopicGroupName(topicName, topicId).
	/// </summary>
	internal class TopicGroupDescription : DefaultGroupDescription
	{
		/// <summary>
		/// Отвечает за хранение значения группировки. Null-Topic интерпретируется как "Без темы".
		/// </summary>
		internal sealed class TopicGroupName
		{
			internal string Topic;
			internal Guid TopicId;

			public TopicGroupName(string Topic, Guid TopicId)
			{
				this.Topic = Topic;
				this.TopicId = TopicId;
			}

			public override string ToString()
			{
				return Topic;
			}

			/// <summary>
			/// Equality and the hash use only TopicId, so two topics with the same name but
			/// different ids form separate groups. The same id with a different name counts as one
			/// group.
			/// </summary>
			public override bool Equals(object obj)
			{
				if (obj == null || GetType() != obj.GetType())
					return false;
				var name = (TopicGroupName)obj;
				return this.TopicId == name.TopicId;
			}

			public override int GetHashCode()
			{
				return this.TopicId.GetHashCode();
			}
		}

		internal sealed class TopicGroupNameComparer : IComparer
		{
			/// <summary>
			/// Orders topic groups by name. Values that are not TopicGroupName instances are
			/// compared by their string form.
			/// </summary>
			public int Compare(object x, object y)
			{
				var nameX = x as TopicGroupName;
				var nameY = y as TopicGroupName;

				return string.Compare(nameX != null ? nameX.Topic : Convert.ToString(x), nameY != null ? nameY.Topic : Convert.ToString(y));
			}
		}

		public TopicGroupDescription()
			: base("_Topic")
		{
			this.SortComparer = new TopicGroupNameComparer();
		}

		/// <summary>
		/// Преобразование значения к строке, отображаемой в заголовке группы.
		/// </summary>
		public override object GroupNameFromItem(object item, int level, System.Globalization.CultureInfo culture)
		{
			// Rows without topics fall back to the value of the "_Topic" property, so those group
			// names are not TopicGroupName instances.
			var viewInfoRow = item as ViewInfoRow;
			if (viewInfoRow != null && viewInfoRow.HasTopics)
			{
				return new TopicGroupName(viewInfoRow.Topic, viewInfoRow.TopicId);
			}
			else
				return base.GroupNameFromItem(item, level, culture);
		}
	}

	internal class DateTimeGroupDescription : DefaultGroupDescription
	{
		public DateTimeGroupDescription(string propertyName)
			: base(propertyName)
		{
			this.SortComparer = new DateTimeGroupComparer();
		}

		/// <summary>
		/// Преобразование значения к строке, отображаемой в заголовке группы.
		/// </summary>
		public override object GroupNameFromItem(object item, int level, System.Globalization.CultureInfo culture)
		{
			return this.GetGroupName(item);
		}

		/// <summary>
		/// Метод вынесен в отдельный public virtual, чтобы быть вызванным в компараторе.
		/// </summary>
		public virtual string GetGroupName(object item)
		{
			// A null value goes to a group with an empty name; any other value must be a DateTime.
			object propertyValue = base.GetPropertyValue(item);
			if (propertyValue == null)
				return string.Empty;
			return ((DateTime)propertyValue).ToShortDateString();
		}
	}

	internal abstract class CardTypeGroupDescriptionBase : DefaultGroupDescription
	{
		protected CalleFen.Platform.ObjectManager.CardManager cardManager;

		public CardTypeGroupDescriptionBase(string propertyName, CalleFen.Platform.ObjectManager.CardManager cardManager)
			: base(propertyName)
		{
			this.cardManager = cardManager;
		}

		/// <summary>
		/// Преобразование значения к строке, отображаемой в заголовке группы.
		/// </summary>
		public override object GroupNameFromItem(object item, int level, System.Globalization.CultureInfo culture)
		{
			// The property must hold a Guid, because a null makes the unboxing cast throw.
			return this.GetCardTypeName((Guid)this.GetPropertyValue(item));
		}

		public abstract string GetCardTypeName(Guid cardTypeId);
	}

	/// <summary>
	/// Возвращает имя типа карточки для данного ID.
	/// </summary>
	internal class CardTypeGroupDescription : CardTypeGroupDescriptionBase
	{
		public CardTypeGroupDescription(CalleFen.Platform.ObjectManager.CardManager cardManager)
			: base("_CardTypeID", cardManager)
		{
		}

		public override string GetCardTypeName(Guid cardTypeId)
		{
			// Checking Contains before indexing keeps a deleted or foreign type id from throwing.
			// Such an id gets a placeholder name instead.
			if (!cardManager.CardTypes.Contains(cardTypeId))
				return Resources.UnknownCardType;
			return cardManager.CardTypes[cardTypeId].Name;
		}
	}

	/// <summary>
	/// Возвращает имя библиотеки карточек для данного ID.
	/// </summary>
	internal class CardLibGroupDescription : CardTypeGroupDescriptionBase
	{
		public CardLibGroupDescription(CalleFen.Platform.ObjectManager.CardManager cardManager)
			: base("_CardLibID", cardManager)
		{
		}

		/// <summary>
		/// The parameter holds a library id, not a card type id. Unknown ids get the same "unknown
		/// type" text that card types use.
		/// </summary>
		public override string GetCardTypeName(Guid cardTypeId)
		{
			if (!cardManager.CardLibraries.Contains(cardTypeId))
				return Resources.UnknownCardType;
			return cardManager.CardLibraries[cardTypeId].Name;
		}
	}
}
