using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Xceed.Wpf.DataGrid;

namespace CalleFen.Platform.Cards
{
	/// <summary>
	/// Comparer для сортировки по имени типа карточки или по ID типа карточки.
	/// </summary>
	internal abstract class CardTypeNameComparerBase : IComparer
	{
		protected CalleFen.Platform.ObjectManager.CardManager cardManager;

		public CardTypeNameComparerBase(CalleFen.Platform.ObjectManager.CardManager cardManager)
		{
			this.cardManager = cardManager;
		}

		/// <summary>
		/// Non-Guid values, such as the empty name of a null group, are compared by their text. A
		/// null argument throws.
		/// </summary>
		public int Compare(object x, object y)
		{
			if (!(x is Guid) || !(y is Guid))
				return string.Compare(x.ToString(), y.ToString());
			// Both sort and group order follow the display names, so unknown ids sort under the
			// placeholder text.
			return string.Compare(this.GetCardTypeName((Guid)x), this.GetCardTypeName((Guid)y));
		}

		public abstract string GetCardTypeName(Guid value);
	}

	/// <summary>
	/// Comparer для сортировки по имени типа карточки.
	/// </summary>
	internal sealed class CardTypeNameComparer : CardTypeNameComparerBase
	{
		public CardTypeNameComparer(CalleFen.Platform.ObjectManager.CardManager cardManager)
			: base(cardManager)
		{
		}

		public override string GetCardTypeName(Guid cardTypeId)
		{
			if (!cardManager.CardTypes.Contains(cardTypeId))
				return Resources.UnknownCardType;
			return cardManager.CardTypes[cardTypeId].Name;
		}
	}

	/// <summary>
	/// Comparer для сортировки по имени библиотеки карточек.
	/// </summary>
	internal sealed class CardLibNameComparer : CardTypeNameComparerBase
	{
		public CardLibNameComparer(CalleFen.Platform.ObjectManager.CardManager cardManager)
			: base(cardManager)
		{
		}

		public override string GetCardTypeName(Guid cardTypeId)
		{
			if (!cardManager.CardLibraries.Contains(cardTypeId))
				return Resources.UnknownCardType;
			return cardManager.CardLibraries[cardTypeId].Name;
		}
	}

	/// <summary>
	/// Comparer для группировки по датам. Устанавливает отношение тотального порядка между датами и их строковыми представлениями.
	/// </summary>
	internal sealed class DateTimeGroupComparer : IComparer, IEqualityComparer
	{
		private DateTime ToDateTime(object obj)
		{
			return ConvertHelper.ToDateTime(obj).GetValueOrDefault();
		}

		/// <summary>
		/// Values that cannot be read as dates become DateTime.MinValue, so they sort first and are
		/// equal to each other.
		/// </summary>
		public int Compare(object x, object y)
		{
			return DateTime.Compare(ToDateTime(x), ToDateTime(y));
		}

		bool IEqualityComparer.Equals(object x, object y)
		{
			return this.Compare(x, y) == 0;
		}

		/// <summary>
		/// The hash uses the same conversion as Compare, so values that compare equal always hash
		/// equally.
		/// </summary>
		int IEqualityComparer.GetHashCode(object obj)
		{
			return this.ToDateTime(obj).GetHashCode();
		}
	}

	/// <summary>
	/// Comparer для Xceed фильтра с настройкой "Список значений". Устанавливает отношение тотального порядка между датами и их строковыми представлениями.
	/// </summary>
	internal sealed class DateTimeFilterComparer: IComparer, IEqualityComparer
	{
		private DateTime ToDateTime(object obj)
		{
			return ConvertHelper.ToDateTime(obj).GetValueOrDefault();
		}
		
		public int Compare(object x, object y)
		{
			return DateTime.Compare(this.ToDateTime(x), this.ToDateTime(y));
		}

		/// <summary>
		/// Equality works at day level through the short date string, while Compare uses the full
		/// time. Two times on the same day are therefore equal here but may still be ordered.
		/// </summary>
		bool IEqualityComparer.Equals(object x, object y)
		{
			var xTime = ToDateTime(x);
			return string.Compare(xTime.ToShortDateString(), ToDateTime(y).ToShortDateString()) == 0;
		}

		int IEqualityComparer.GetHashCode(object obj)
		{
			// The hash uses the same short date string as Equals, which keeps hashing consistent
			// with equality.
			return ToDateTime(obj).ToShortDateString().GetHashCode();
		}
	}

	/// <summary>
	/// Вспомогательный класс.
	/// </summary>
	internal class PreviewDetailDescription : DataGridDetailDescription
	{
		public PreviewDetailDescription(string relationName)
		{
			RelationName = relationName;
		}

		/// <summary>
		/// Each parent row acts as its own single detail item, so the detail shows the same row
		/// again.
		/// </summary>
		protected override IEnumerable GetDetailsForParentItem(DataGridCollectionViewBase parentCollectionView, object parentItem)
		{
			return new object[] { parentItem };
		}

	}
}
