using System;

using CalleFen.Platform.Xml;

namespace CalleFen.Platform.Data.Metadata.DatabaseModel
{
	/// <summary>
	/// Представляет объект уникального ограничения для таблицы схемы базы данных.
	/// </summary>
	/// <threadsafety static="true" instance="false"/>
	public sealed class DbTableUniqueConstraint : DbTableConstraint, ICloneable
	{
		private readonly DbNamedObjectCollection<DbTableIndexColumn> columns;

		/// <summary>
		/// Инициализирует объект <see cref="DbTableUniqueConstraint"/> заданным именем. 
		/// </summary>
		/// <param name="name">Имя ограничения.</param>
		/// <exception cref="ArgumentNullException">Объект <paramref name="name"/> равен
		/// <b>null</b> в .NET, либо <b>Nothing</b> в Visual Basic .NET.</exception>
		public DbTableUniqueConstraint(String name) : base(name)
		{
			// The column collection is owned by this constraint.
			this.columns = new DbNamedObjectCollection<DbTableIndexColumn>(this);
		}

		internal DbTableUniqueConstraint(String name, Xml.Schemas.DbTableUniqueConstraint constraintInfo) :
			this(name)
		{
			// Flags that are not specified keep their default of false.
			if (constraintInfo.PrimaryKeySpecified)
				this.PrimaryKey = constraintInfo.PrimaryKey;

			if (constraintInfo.ClusteredSpecified)
				this.Clustered = constraintInfo.Clustered;

			if (constraintInfo.Columns != null)
			{
				foreach (Xml.Schemas.DbTableIndexColumn columnInfo in constraintInfo.Columns)
				{
					this.columns.Add(new DbTableIndexColumn(columnInfo));
				}
			}
		}

		/// <summary>
		/// Возвращает или задает список колонок таблицы, включенных в ограничение.
		/// </summary>
		public DbNamedObjectCollection<DbTableIndexColumn> Columns => this.columns;

		/// <summary>
		/// Получает или задает признак того, что данное ограничение является
		/// первичным ключом в таблице.
		/// </summary>
		public Boolean PrimaryKey
		{
			get; set;
		}

		/// <summary>
		/// Получает или задает признак того, что данное ограничение является
		/// кластеризованным.
		/// </summary>
		public Boolean Clustered
		{
			get; set;
		}

		#region ICloneable implementation
		object ICloneable.Clone()
		{
			return this.Clone();
		}
		#endregion

		/// <summary>
		/// Передает интерфейсу <see cref="DbObjectVisitor"/> объект, предоставляющий
		/// доступ к составу данного объекта базы данных.
		/// </summary>
		/// <param name="visitor">Объект <see cref="DbObjectVisitor"/>, через который
		/// осуществляется доступ к объекту БД.</param>
		/// <exception cref="ArgumentNullException">Объект <paramref name="visitor"/> равен
		/// <b>null</b> в .NET, либо <b>Nothing</b> в Visual Basic .NET.</exception>
		public override void Accept(DbObjectVisitor visitor)
		{
			if (visitor == null)
				throw Error.ArgumentNull("visitor");

			if (visitor.PreVisit(this))
			{
				this.columns.Accept(visitor);
				visitor.Visit(this);
			}
		}

		/// <summary>
		/// Создает копию объекта <see cref="DbTableUniqueConstraint"/>.
		/// </summary>
		/// <returns>Копия объекта <see cref="DbTableUniqueConstraint" />, свойства которой
		/// идентичны копируемому объекту.</returns>
		public DbTableUniqueConstraint Clone()
		{
			// Builds a new object instead of MemberwiseClone, so the clone gets its own column
			// collection and no parent.
			DbTableUniqueConstraint clone = new DbTableUniqueConstraint(this.Name);
			clone.Clustered = this.Clustered;
			clone.PrimaryKey = this.PrimaryKey;

			foreach (DbTableIndexColumn column in this.Columns)
				clone.Columns.Add(column.Clone());

			return clone;
		}
	}
}
