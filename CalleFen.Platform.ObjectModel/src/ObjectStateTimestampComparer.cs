using System.Collections.Generic;

namespace CalleFen.Platform.ObjectModel
{
	/// <summary>
	/// Осуществляет сравнение двух экземпляров класса <see cref="ObjectState"/> по временному штампу.
	/// </summary>
	internal sealed class ObjectStateTimestampComparer : IComparer<ObjectState>
	{
		/// <summary>
		/// Экземпляр класса <see cref="ObjectStateTimestampComparer"/> по умолчанию.
		/// </summary>
		public static readonly ObjectStateTimestampComparer Instance = new ObjectStateTimestampComparer();

		/// <summary>
		/// Осуществляет сравнение двух экземпляров класса <see cref="ObjectState"/> по временному штампу.
		/// </summary>
		/// <returns>
		/// Знаковое целое число, показывающее отношение между <paramref name="x"/> и <paramref name="y"/>, как описано в следующей таблице.
		/// Значение меньше нуля: <paramref name="x"/> меньше, чем <paramref name="y"/>.
		/// Нуль: <paramref name="x"/> равно <paramref name="y"/>.
		/// Значение больше нуля: <paramref name="x"/> больше, чем <paramref name="y"/>.
		/// </returns>
		public int Compare(ObjectState x, ObjectState y)
		{
			// Orders states by timestamp, oldest first when used for sorting; equal timestamps
			// compare as zero. Neither argument may be null.
			if (x.Timestamp < y.Timestamp)
				return -1;
			if (x.Timestamp > y.Timestamp)
				return 1;
			return 0;
		}
	}
}
