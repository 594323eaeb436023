using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.Data.Scripting.View
{
	/// <summary>
	/// Описание временной таблицы для агрегации данных.
	/// </summary>
	internal sealed class AggregateInfo
	{
		/// <summary>
		/// Имя временной таблицы.
		/// </summary>
		public string TableName;

		/// <summary>
		/// Псевдоним временной таблицы.
		/// </summary>
		public string TableAlias;

		/// <summary>
		/// Имя таблицы-источника.
		/// </summary>
		public string SourceTableName;

		/// <summary>
		/// Псевдоним таблицы-источника.
		/// </summary>
		public string SourceTableAlias;

		/// <summary>
		/// Целевая колонка.
		/// </summary>
		public string TargetColumn;

		/// <summary>
		/// Имя колонки первичного ключа.
		/// </summary>
		public string PrimaryKey;

		/// <summary>
		/// Тип ключа.
		/// </summary>
		public DataType KeyType;

		/// <summary>
		/// Тип колонки данных.
		/// </summary>
		public DataType DataColumnType;

		/// <summary>
		/// Признак использования COLLATE для колонки данных.
		/// </summary>
		public bool Collate;

		/// <summary>
		/// Индекс элемента представления.
		/// </summary>
		public int ViewElementIndex;
	}
}
