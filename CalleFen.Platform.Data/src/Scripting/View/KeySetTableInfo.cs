using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;

using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.Data.Scripting.View
{
	/// <summary>
	/// Sql-columns info for one keyset table.
	/// </summary>
	internal sealed class KeySetTableInfo
	{
		private readonly List<KeySetColumnInfo> columnInfos;

		/// <summary>
		/// Create new instance of <see cref="KeySetTableInfo"/> class.
		/// </summary>
		public KeySetTableInfo()
		{
			// Each instance owns its column list; callers see it only through the read-only
			// Columns view.
			columnInfos = new List<KeySetColumnInfo>();
		}

		/// <summary>
		/// Create new instance of <see cref="KeySetTableInfo"/> class.
		/// </summary>
		/// <param name="tableAlias">Table alias.</param>
		/// <param name="tableName">Table name.</param>
		/// <param name="viewElementIndex">View element index.</param>
		public KeySetTableInfo(string tableAlias, string tableName, int viewElementIndex) : this()
		{
			TableAlias = tableAlias;
			TableName = tableName;
			ViewElementIndex = viewElementIndex;
		}

		/// <summary>
		/// Table alias.
		/// </summary>
		public string TableAlias { get; set; }

		/// <summary>
		/// The name of the table in the database.
		/// </summary>
		public string TableName { get; set; }

		public bool MainTable { get; set; }

		/// <summary>
		/// Дополнительная информация для таблиц, выбираемых
		/// не из основного представления.
		/// </summary>
		public int ViewElementIndex { get; set; }

		/// <summary>
		/// Columns info collection.
		/// </summary>
		public ReadOnlyCollection<KeySetColumnInfo> Columns
		{
			// A new read-only wrapper is made on each call; it reflects later Add calls because it
			// wraps the live list.
			get { return columnInfos.AsReadOnly(); }
		}

		/// <summary>
		/// Add new column info.
		/// </summary>
		public void Add(string columnName, DataType columnType)
		{
			// Each column copies the table alias, name and view element index as they are at this
			// moment, so set those before adding columns.
			columnInfos.Add(new KeySetColumnInfo
			                	{
			                		Name = columnName,
			                		Nullable = true,
			                		SqlType = columnType,
			                		TableAlias = TableAlias, 
									TableName = TableName,
									ViewElementIndex = ViewElementIndex
			                	});
		}
	}
}
