namespace CalleFen.Platform.Data.Metadata.DatabaseModel
{
	/// <summary>
	/// Описание схемы базы данных.
	/// </summary>
	public sealed class DbSchema : DbNamedObject
	{
		readonly DbNamedObjectCollection<DbTable> tables;
		readonly DbNamedObjectCollection<DbView> views;
		readonly DbNamedObjectCollection<DbProcedure> procedures;
		readonly DbNamedObjectCollection<DbFunction> functions;

		/// <summary>
		/// Создает экземпляр класса.
		/// </summary>
		/// <param name="name">Имя схемы.</param>
		public DbSchema(string name) : base(name)
		{
			tables = new DbNamedObjectCollection<DbTable>(this);
			views = new DbNamedObjectCollection<DbView>(this);
			procedures = new DbNamedObjectCollection<DbProcedure>(this);
			functions = new DbNamedObjectCollection<DbFunction>(this);
		}

		#region Xml

		internal DbSchema(Xml.Schemas.DbSchema schemaInfo) : this(schemaInfo.Name)
		{
			if (schemaInfo.Tables != null)
			{
				foreach (Xml.Schemas.DbTable tableInfo in schemaInfo.Tables)
					tables.Add(new DbTable(tableInfo));
			}

			if (schemaInfo.Views != null)
			{
				foreach (Xml.Schemas.DbView viewInfo in schemaInfo.Views)
					views.Add(new DbView(viewInfo));
			}

			if (schemaInfo.Procedures != null)
			{
				foreach (Xml.Schemas.DbProcedure procedureInfo in schemaInfo.Procedures)
					procedures.Add(new DbProcedure(procedureInfo));
			}

			if (schemaInfo.Functions != null)
			{
				foreach (Xml.Schemas.DbFunction functionInfo in schemaInfo.Functions)
					functions.Add(new DbFunction(functionInfo));
			}
		}

		#endregion Xml

		/// <summary>
		/// Коллекция описаний таблиц в схеме.
		/// </summary>
		public DbNamedObjectCollection<DbTable> Tables { get { return tables; } }

		/// <summary>
		/// Коллекция описаний представлений в схеме.
		/// </summary>
		public DbNamedObjectCollection<DbView> Views { get { return views; } }

		/// <summary>
		/// Коллекция описаний хранимых процедур в схеме.
		/// </summary>
		public DbNamedObjectCollection<DbProcedure> Procedures { get { return procedures; } }

		/// <summary>
		/// Коллекция описаний функций в схеме.
		/// </summary>
		public DbNamedObjectCollection<DbFunction> Functions { get { return functions; } }

		#region Visitors

		public override void Accept(DbObjectVisitor visitor)
		{
			if (visitor == null)
				throw Error.ArgumentNull("visitor");

			// Children go in the order tables, views, functions, procedures, and the schema itself
			// comes last. Name generation relies on each table's columns being visited right after
			// that table.
			if (visitor.PreVisit(this))
			{
				tables.Accept(visitor);
				views.Accept(visitor);
				functions.Accept(visitor);
				procedures.Accept(visitor);

				visitor.Visit(this);
			}
		}

		#endregion Visitors

		#region Merge

		/// <summary>
		/// Подготовка для производства скриптов изменения в первоисточнике.
		/// А именно: добдавляет все описания объектов из другой схемы, которых нет в данной.
		/// </summary>
		/// <param name="other">Схема, из которой берутся описания объектов.</param>
		public void Merge(DbSchema other)
		{
			if (other == null)
				throw Error.ArgumentNull("other");

			// Each collection is merged on its own; what counts as already present is decided by
			// the collection's Merge.
			Tables.Merge(other.Tables);
			Views.Merge(other.Views);
			Procedures.Merge(other.Procedures);
			Functions.Merge(other.Functions);
		}

		#endregion Merge
	}
}
