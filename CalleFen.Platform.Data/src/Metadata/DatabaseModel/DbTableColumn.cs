using System;

namespace CalleFen.Platform.Data.Metadata.DatabaseModel
{
	/// <summary>
	/// Описание столбца таблицы.
	/// </summary>
	public sealed class DbTableColumn : DbNamedObject, IDbTypedData, ICloneable
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="name">Имя столбца.</param>
		public DbTableColumn(string name)
			: base(name)
		{ }

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="name">Имя столбца.</param>
		/// <param name="dataType">Тип данных столбца.</param>
		public DbTableColumn(string name, DbDataType dataType)
			: this(name)
		{
			this.DataType = dataType;
		}

		/// <summary>
		/// Builds a column from its stored schema form; properties whose Specified marker is false
		/// keep the defaults from the name-only constructor, such as zero size and a non-nullable
		/// column.
		/// </summary>
		internal DbTableColumn(CalleFen.Platform.Xml.Schemas.DbTableColumn columnInfo)
			: this(columnInfo.Name)
		{
			this.Modifiers = SchemaHelper.GetTableColumnModifiers(columnInfo.Modifiers);

			if (columnInfo.DataTypeSpecified)
				this.DataType = SchemaHelper.GetDataType(columnInfo.DataType);

			if (columnInfo.SizeSpecified)
				this.Size = columnInfo.Size;

			// The schema value is narrowed to byte by an unchecked cast, so anything above 255
			// wraps; for example 300 becomes 44.
			if (columnInfo.ScaleSpecified)
				this.Scale = (byte)columnInfo.Scale;

			if (columnInfo.PrecisionSpecified)
				this.Precision = (byte)columnInfo.Precision;

			if (columnInfo.NullableSpecified)
				this.Nullable = columnInfo.Nullable;
		}

		/// <summary>
		/// Модификаторы столбца.
		/// </summary>
		public DbTableColumnModifiers Modifiers { get; set; }

		/// <summary>
		/// Тип данных.
		/// </summary>
		public DbDataType DataType { get; set; }

		/// <summary>
		/// Точность.
		/// </summary>
		public byte Precision { get; set; }

		/// <summary>
		/// Масштаб.
		/// </summary>
		public byte Scale { get; set; }

		/// <summary>
		/// Размер в байтах.
		/// </summary>
		public int Size { get; set; }

		/// <summary>
		/// Признак, допустимы ли значения NULL.
		/// </summary>
		public bool Nullable { get; set; }

		/// <summary>
		/// Задает объект посетителю.
		/// </summary>
		/// <param name="visitor"> Посетитель. Должен быть указан.</param>
		/// <exception cref="ArgumentNullException">Передан посетитель <c>null</c>. </exception>
		public override void Accept(DbObjectVisitor visitor)
		{
			if (visitor == null)
				throw Error.ArgumentNull("visitor");

			// Visit is called only when PreVisit returns true; a column has no children to visit.
			if (visitor.PreVisit(this))
				visitor.Visit(this);
		}

		#region ICloneable Members

		object ICloneable.Clone()
		{
			return this.Clone();
		}

		/// <summary>
		/// Создает копию текущего экземпляра.
		/// </summary>
		/// <returns> Новый объект, который является копией текущего  экземпляра. </returns>
		public DbTableColumn Clone()
		{
			// A new column with the same name and property values; Modifiers and DataType are
			// assigned as they are, not copied deeply.
			return new DbTableColumn(this.Name)
			{
				DataType = this.DataType,
				Nullable = this.Nullable,
				Precision = this.Precision,
				Scale = this.Scale,
				Size = this.Size,
				Modifiers = this.Modifiers
			};
		}

		#endregion
	}
}
