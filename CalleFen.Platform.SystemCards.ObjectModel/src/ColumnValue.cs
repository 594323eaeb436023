namespace CalleFen.Platform.SystemCards.ObjectModel
{
	/// <summary>
	/// Представляет реальное или отображаемое значение, которое нужно использовать
	/// в качестве значений фильтра.
	/// </summary>
	public class ColumnValue
	{
		internal ColumnValue()
		{ }

		/// <summary>
		/// Отображаемое значение.
		/// </summary>
		public string DisplayValue { get; internal set; }

		/// <summary>
		/// Значение свойства.
		/// </summary>
		public object Value { get; internal set; }

		/// <summary>
		/// The display text is preferred. Null is returned when both values are missing.
		/// </summary>
		public override string ToString()
		{
			if (!string.IsNullOrEmpty(DisplayValue))
				return DisplayValue;
			if (Value != null)
				return Value.ToString();
			return null;
		}
	}
}
