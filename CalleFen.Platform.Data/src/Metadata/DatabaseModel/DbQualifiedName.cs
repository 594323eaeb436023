using System;
using System.Collections;

namespace CalleFen.Platform.Data.Metadata.DatabaseModel
{
	/// <summary>
	/// Описывает объект идентификатора схемы базы данных.
	/// </summary>
	/// <threadsafety static="true" instance="false"/>
	public sealed class DbQualifiedName : IEquatable<DbQualifiedName>
    {
		private readonly String[] nameParts;

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="DbQualifiedName"/>.
		/// </summary>
		/// <param name="name">Имя в терминах <b>SQL</b> (т.е. в виде последовательности частей
		/// идентификатора, перечисленных через точку).</param>
		/// <exception cref="ArgumentNullException">Объект <paramref name="name"/> имеет значение
		/// <b>null</b> в .NET, либо <b>Nothing</b> в Visual Basic .NET.</exception>
		public DbQualifiedName(string name)
		{
			if (name == null)
				throw Error.ArgumentNull("name");

			// A plain split on dots with no handling of quoted or bracketed names. "dbo.T.C" gives
			// three parts; "" gives one empty part.
			this.nameParts = name.Split('.');
		}

        /// <summary>
        /// Keeps the array without copying it; the factories pass only arrays they have just
        /// created.
        /// </summary>
        private DbQualifiedName(string[] nameParts)
        {
            if (nameParts == null)
                throw Error.ArgumentNull("nameParts");

            this.nameParts = nameParts;
        }

        /// <summary>
        /// Возвращает первую часть имени (имя схемы).
        /// </summary>
        public String SchemaName => this.GetNamePart(0);

		/// <summary>
		/// Возвращает вторую часть имени (имя таблицы и т.д.).
		/// </summary>
		public String TableName => this.GetNamePart(1);

		/// <summary>
		/// Возвращает вторую часть имени (имя функции и т.д.).
		/// </summary>
		public String FunctionName => this.GetNamePart(1);

		/// <summary>
		/// Возвращает вторую часть имени (имя процедуры и т.д.).
		/// </summary>
		public String ProcedureName => this.GetNamePart(1);

		/// <summary>
		/// Возвращает третью часть имени (имя колонки и т.д.).
		/// </summary>
		public String ColumnName => this.GetNamePart(2);

		/// <summary>
		/// Возвращает третью часть имени (имя индекса и т.д.).
		/// </summary>
		public String IndexName => this.GetNamePart(2);

		/// <summary>
		/// Возвращает третью часть имени (имя ограничения ключа и т.д.).
		/// </summary>
		public String ConstraintName => this.GetNamePart(2);

		/// <summary>
		/// Возвращает количество частей имени.
		/// </summary>
		public int PartsCount => this.nameParts.Length;

		/// <summary>
		/// Создает новый объект <see cref="DbQualifiedName"/> по массиву заданных частей имени.
		/// </summary>
		/// <param name="args">Массив частей имени (все части).</param>
		/// <returns>Новый объект класса <see cref="DbQualifiedName"/>.</returns>
		/// <exception cref="ArgumentNullException">Параметр <paramref name="args"/> имеет
		/// значение <b>null</b> в .NET, либо <b>Nothing</b> в Visual Basic .NET.</exception>
		public static DbQualifiedName Create(params string[] args)
		{
			if (args == null)
				throw Error.ArgumentNull("args");

			// Null parts become empty strings, so later comparison and hashing never see null.
			String[] nameParts = new String[args.Length];

			for (Int32 i = 0; i < args.Length; i++)
				nameParts[i] = (args[i] != null) ? args[i] : String.Empty;

			return new DbQualifiedName(nameParts);
		}

		/// <summary>
		/// Создает новый объект <see cref="DbQualifiedName"/> по заданному объекту, к которому
		/// добавляется часть имени.
		/// </summary>
		/// <param name="parentName">Родительский объект.</param>
		/// <param name="name">Добавляемое имя.</param>
		/// <returns>Новый объект класса <see cref="DbQualifiedName"/>.</returns>
		/// <exception cref="ArgumentNullException">Параметр <paramref name="parentName"/> или
		/// параметр <paramref name="name"/> имеет значение <b>null</b> в .NET, либо <b>Nothing</b>
		/// в Visual Basic .NET.</exception>
		public static DbQualifiedName Create(DbQualifiedName parentName, string name)
		{
			if (parentName == null)
				throw Error.ArgumentNull("parentName");

			// The name that is reported differs from this parameter's name.
			if (name == null)
				throw Error.ArgumentNull("objectName");

			String[] nameParts = new String[parentName.nameParts.Length + 1];
			parentName.nameParts.CopyTo(nameParts, 0);
			// The appended part is not split on dots, so "a.b" is kept as one part.
			nameParts[nameParts.Length - 1] = name;

			return new DbQualifiedName(nameParts);
		}

		/// <summary>
		/// Создает новый объект <see cref="DbQualifiedName"/> по заданным объектам, путем их объединения.
		/// </summary>
		/// <param name="parentName">Родительский объект.</param>
		/// <param name="name">Добавляемое имя.</param>
		/// <returns>Новый объект класса <see cref="DbQualifiedName"/>.</returns>
		/// <exception cref="ArgumentNullException">Параметр <paramref name="parentName"/> или
		/// параметр <paramref name="name"/> имеет значение <b>null</b> в .NET, либо <b>Nothing</b>
		/// в Visual Basic .NET.</exception>
		public static DbQualifiedName Create(DbQualifiedName parentName, DbQualifiedName name)
		{
			if (parentName == null)
				throw Error.ArgumentNull("parentName");

			if (name == null)
				throw Error.ArgumentNull("objectName");

			String[] nameParts = new String[parentName.nameParts.Length + name.nameParts.Length];
			parentName.nameParts.CopyTo(nameParts, 0);
			name.nameParts.CopyTo(nameParts, parentName.nameParts.Length);

			return new DbQualifiedName(nameParts);
		}

		/// <summary>
		/// Возвращает часть идентификатора по заданному индексу.
		/// </summary>
		/// <param name="index">Нулевой индекс части идентификатора.</param>
		/// <returns>Часть идентификатора.</returns>
		/// <exception cref="ArgumentOutOfRangeException">Параметр <paramref name="index"/> имеет
		/// отрицательное значение.</exception>
		public string GetNamePart(int index)
		{
			if (index < 0)
				throw MetdataError.InvalidNamePartIndex("index", index);

			// A missing part reads as empty, e.g. ColumnName of "dbo.T" returns "".
			if (index >= this.nameParts.Length)
				return string.Empty;

			return this.nameParts[index];
		}

		#region IEquatable members
		/// <summary>
		/// Определяет, равен ли заданный объект текущему объекту.
		/// </summary>
		/// <param name="other">Объект типа <see cref="DbQualifiedName"/>, сравниваемый с текущим.</param>
		/// <returns><b>True</b>, если указанный объект равен текущему, в противном случае - <b>False</b>.</returns>
		public Boolean Equals(DbQualifiedName other)
		{
			// Names with different part counts are never equal, even if their joined text matches.
			if (other == null || this.nameParts.Length != other.nameParts.Length)
				return false;

			for (int i = 0; i < this.nameParts.Length; i++)
			{
				// Parts are compared ignoring case with the invariant culture, which makes "DBO.t"
				// equal to "dbo.T".
				if (StringComparer.InvariantCultureIgnoreCase.Compare(this.nameParts[i], other.nameParts[i]) != 0)
					return false;
			}

			return true;
		}
		#endregion IEquatable members

		#region Object overrides

		/// <summary>
		/// Определяет, равен ли заданный объект текущему объекту.
		/// </summary>
		/// <param name="obj">Объект, сравниваемый с текущим.</param>
		/// <returns><b>True</b>, если указанный объект равен текущему, в противном случае - <b>False</b>.</returns>
		public override Boolean Equals(object obj)
		{
			var other = obj as DbQualifiedName;
			if (other == null)
				return false;

			return this.Equals(other);
		}

		/// <summary>
		/// Используется как хэш-функция для конкретного типа и применяется при добавлении текущего объекта в
		/// хэш-таблицы, такие как <see cref="System.Collections.Hashtable"/> и <see cref="Dictionary{TKey,TValue}"/>.
		/// </summary>
		/// <returns>Хэш-код текущего объекта <see cref="DbQualifiedName"/>.</returns>
		public override Int32 GetHashCode()
		{
			Int32 hashCode = 0;

			// XOR ignores order, so "a.b" and "b.a" hash alike, and two equal parts cancel to
			// zero. This agrees with Equals, only with more collisions.
			for (Int32 i = 0; i < this.nameParts.Length; i++)
				hashCode ^= StringComparer.InvariantCultureIgnoreCase.GetHashCode(this.nameParts[i]);

			return hashCode;
		}

        /// <summary>
        /// Возвращает строковое представление объекта <see cref="DbQualifiedName"/>.
        /// </summary>
        public override String ToString()
	    {
	        // Rejoining the parts rebuilds the input of the string constructor.
	        return String.Join(".", this.nameParts);
	    }
	    #endregion Object overrides
    }
}
