using System;
using System.ComponentModel;
using System.Collections.Generic;

namespace CalleFen.Platform.WinForms.DataSource
{

	#region Основной класс

	/// <summary>
	/// Класс, реализующий интерфейс <b>IComparer&lt;DataItem&gt;</b>, для последующей типизации и сортировки списков
	/// </summary>
	internal sealed class DataItemSorter : IComparer<DataItem>
	{
		private PropertyDescriptor propDescr;
		private ListSortDirection direction;

		public DataItemSorter(PropertyDescriptor propDesc, ListSortDirection direction)
		{
			this.propDescr = propDesc;
			this.direction = direction;
		}

		/// <summary>
		/// Nulls and DBNull come back as null. Values that are not IComparable are compared by
		/// their ToString text, and equal or null pairs count as equal.
		/// </summary>
		int IComparer<DataItem>.Compare(DataItem x, DataItem y)
		{
			object valx = this.GetPropertyValue(x);
			object valy = this.GetPropertyValue(y);

			IComparable comparable = valx as IComparable;
			IComparable comparable2 = valy as IComparable;

			int result = 0;
			if (comparable != null)
			{
				// CompareTo receives the other value as is; most IComparable types throw for an
				// argument of another type.
				result = comparable.CompareTo(valy);
			}
			else
			{
				if (comparable2 != null)
				{
					// Compared in reverse order and negated, so the result matches x against
					// y.
					result = -Math.Sign(comparable2.CompareTo(valx));
				}
				else
				{
					if (valx != null && valy != null && !valx.Equals(valy))
					{
						result = String.Compare(valx.ToString(), valy.ToString(), StringComparison.Ordinal);
					}
				}
			}

			// Direction is applied last so every branch is reversed the same way.
			if (this.direction == ListSortDirection.Descending)
				return result * -1;
			return result;
		}

		/// <summary>
		/// Позволяет возвратить значение переданного свойства заданного объекта.
		/// </summary>
		/// <param name="dataItem">Объект, свойство которого необходимо получить</param>
		/// <returns>Значение свойства</returns>
		private object GetPropertyValue(DataItem dataItem)
		{
			object val = propDescr.GetValue(dataItem);
			// DBNull becomes null so it takes the null branches in Compare.
			if (val is DBNull)
				return null;
			return val;
		}
	}

	#endregion
}
