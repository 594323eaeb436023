using System;
using System.Collections.Generic;

namespace CalleFen.Platform.SystemCards.ObjectModel
{
	/// <summary>
	/// Представляет колонку данных, по которой возможно сформировать условие
	/// фильтра.
	/// </summary>
	public class FilterColumn
	{
		/// <summary>
		/// Created only inside this assembly. Consumers read the column data without building it.
		/// </summary>
		internal FilterColumn()
		{ }

		/// <summary>
		/// Внутренний псевдоним свойства или колонки.
		/// </summary>
		public string Alias { get; internal set; }

		/// <summary>
		/// Символическое имя, соответствующее внутреннему псевдониму свойства или
		/// колонки.
		/// </summary>
		public string DisplayName { get; internal set; }

		/// <summary>
		/// Тип данных фильтра.
		/// </summary>
		public FilterColumnType Type { get; internal set; }

		/// <summary>
		/// Значения колонки, среди которых нет повторяющихся.
		/// </summary>
		public IEnumerable<ColumnValue> DistinctValues { get; internal set; }
	}
}
