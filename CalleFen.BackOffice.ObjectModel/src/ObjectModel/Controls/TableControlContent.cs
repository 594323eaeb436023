/*
 * A serializable tree of table content: the content holds rows, each row holds values keyed by
 * field alias with an optional enum section id. Each Add method creates an entry, appends it and
 * returns it so the caller can fill it.
 */
using System;
using System.Collections.Generic;

namespace CalleFen.BackOffice.ObjectModel.Controls
{
	/// <summary>
	/// Содержимое интерфейсного элемента
	/// </summary>
	[Serializable]
	public class TableControlContent
	{
		/// <summary>
		/// The lists are created with the object and have no setter, so they are never null and can
		/// only be filled, not replaced.
		/// </summary>
		public List<TableControlRow> Rows { get; } = new List<TableControlRow>();

		public TableControlRow AddRow(Guid rowId)
		{
			TableControlRow row = new TableControlRow() {Id = rowId};
			Rows.Add(row);
			return row;
		}
	}

	/// <summary>
	/// Строка таблицы интерфейсного элемента
	/// </summary>
	[Serializable]
	public class TableControlRow
	{
		public Guid Id { get; set; }

		public List<TableControlValue> Values { get; } = new List<TableControlValue>();

		public TableControlValue AddValue(string fieldAlias, object value, Guid? enumSectionId )
		{
			TableControlValue val = new TableControlValue() {FieldAlias = fieldAlias, Value = value, EnumSectionId = enumSectionId};
			Values.Add(val);
			return val;
		}
	}

	/// <summary>
	/// Значение строки таблицы интерфейсного элемента
	/// </summary>
	[Serializable]
	public class TableControlValue
	{
		public string FieldAlias { get; set; }
		public object Value { get; set; }
		public Guid? EnumSectionId { get; set; }
	}
}
