namespace CalleFen.Platform.Data.Metadata.DatabaseModel
{
	/// <summary>
	/// Base visitor in which every overload forwards to the overload for the node's base type,
	/// ending at DbObject; a subclass overrides only the levels it needs.
	/// </summary>
	public abstract class DbObjectVisitor
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DbObjectVisitor"/> class.
		/// </summary>
		protected DbObjectVisitor()
		{
		}

		/// <summary>
		/// Determines whether visit of some node is required before its processing.
		/// </summary>
		/// <param name="node">A <see cref="DbFunction"/> node to process.</param>
		/// <returns><c>true</c> if the visit is required to proceede with;<c>false</c> if the the node and all of its child nodes should be skipped.</returns>
		public virtual bool PreVisit(DbFunction node)
		{
			// The cast selects the base overload; without it this call would recurse into itself.
			return PreVisit(node as DbNamedObject);
		}

		/// <summary>
		/// Visits a <see cref="DbFunction"/> node.
		/// </summary>
		/// <param name="node">A <see cref="DbFunction"/> node to process.</param>
		public virtual void Visit(DbFunction node)
		{
			Visit(node as DbNamedObject);
		}

		/// <summary>
		/// Determines whether visit of some node is required before its processing.
		/// </summary>
		/// <param name="node">A <see cref="DbFunctionResult"/> node to process.</param>
		/// <returns><c>true</c> if the visit is required to proceede with;<c>false</c> if the the node and all of its child nodes should be skipped.</returns>
		public virtual bool PreVisit(DbFunctionResult node)
		{
			return PreVisit(node as DbObject);
		}

		/// <summary>
		/// Visits a <see cref="DbFunctionResult"/> node.
		/// </summary>
		/// <param name="node">A <see cref="DbFunctionResult"/> node to process.</param>
		public virtual void Visit(DbFunctionResult node)
		{
			Visit(node as DbObject);
		}

		/// <summary>
		/// Determines whether visit of some node is required before its processing.
		/// </summary>
		/// <param name="node">A <see cref="DbFunctionScalarResult"/> node to process.</param>
		/// <returns><c>true</c> if the visit is required to proceede with;<c>false</c> if the the node and all of its child nodes should be skipped.</returns>
		public virtual bool PreVisit(DbFunctionScalarResult node)
		{
			return PreVisit(node as DbFunctionResult);
		}

		/// <summary>
		/// Visits a <see cref="DbFunctionScalarResult"/> node.
		/// </summary>
		/// <param name="node">A <see cref="DbFunctionScalarResult"/> node to process.</param>
		public virtual void Visit(DbFunctionScalarResult node)
		{
			Visit(node as DbFunctionResult);
		}

		/// <summary>
		/// Determines whether visit of some node is required before its processing.
		/// </summary>
		/// <param name="node">A <see cref="DbFunctionTableResult"/> node to process.</param>
		/// <returns><c>true</c> if the visit is required to proceede with;<c>false</c> if the the node and all of its child nodes should be skipped.</returns>
		public virtual bool PreVisit(DbFunctionTableResult node)
		{
			return PreVisit(node as DbFunctionResult);
		}

		/// <summary>
		/// Visits a <see cref="DbFunctionTableResult"/> node.
		/// </summary>
		/// <param name="node">A <see cref="DbFunctionTableResult"/> node to process.</param>
		public virtual void Visit(DbFunctionTableResult node)
		{
			Visit(node as DbFunctionResult);
		}

		/// <summary>
		/// Determines whether visit of some node is required before its processing.
		/// </summary>
		/// <param name="node">A <see cref="DbModel"/> node to process.</param>
		/// <returns><c>true</c> if the visit is required to proceede with;<c>false</c> if the the node and all of its child nodes should be skipped.</returns>
		public virtual bool PreVisit(DbModel node)
		{
			return PreVisit(node as DbObject);
		}

		/// <summary>
		/// Visits a <see cref="DbModel"/> node.
		/// </summary>
		/// <param name="node">A <see cref="DbModel"/> node to process.</param>
		public virtual void Visit(DbModel node)
		{
			Visit(node as DbObject);
		}

		/// <summary>
		/// Determines whether visit of some node is required before its processing.
		/// </summary>
		/// <param name="node">A <see cref="DbNamedObject"/> node to process.</param>
		/// <returns><c>true</c> if the visit is required to proceede with;<c>false</c> if the the node and all of its child nodes should be skipped.</returns>
		public virtual bool PreVisit(DbNamedObject node)
		{
			return PreVisit(node as DbObject);
		}

		/// <summary>
		/// Visits a <see cref="DbNamedObject"/> node.
		/// </summary>
		/// <param name="node">A <see cref="DbNamedObject"/> node to process.</param>
		public virtual void Visit(DbNamedObject node)
		{
			Visit(node as DbObject);
		}

		/// <summary>
		/// Determines whether visit of some node is required before its processing.
		/// </summary>
		/// <param name="node">A <see cref="DbObject"/> node to process.</param>
		/// <returns><c>true</c> if the visit is required to proceede with;<c>false</c> if the the node and all of its child nodes should be skipped.</returns>
		public virtual bool PreVisit(DbObject node)
		{
			// By default every node is visited.
			return true;
		}

		/// <summary>
		/// Visits a <see cref="DbObject"/> node.
		/// </summary>
		/// <param name="node">A <see cref="DbObject"/> node to process.</param>
		public virtual void Visit(DbObject node)
		{
		}

		/// <summary>
		/// Determines whether visit of some node is required before its processing.
		/// </summary>
		/// <param name="node">A <see cref="DbParameter"/> node to process.</param>
		/// <returns><c>true</c> if the visit is required to proceede with;<c>false</c> if the the node and all of its child nodes should be skipped.</returns>
		public virtual bool PreVisit(DbParameter node)
		{
			return PreVisit(node as DbNamedObject);
		}

		/// <summary>
		/// Visits a <see cref="DbParameter"/> node.
		/// </summary>
		/// <param name="node">A <see cref="DbParameter"/> node to process.</param>
		public virtual void Visit(DbParameter node)
		{
			Visit(node as DbNamedObject);
		}

		/// <summary>
		/// Determines whether visit of some node is required before its processing.
		/// </summary>
		/// <param name="node">A <see cref="DbProcedure"/> node to process.</param>
		/// <returns><c>true</c> if the visit is required to proceede with;<c>false</c> if the the node and all of its child nodes should be skipped.</returns>
		public virtual bool PreVisit(DbProcedure node)
		{
			return PreVisit(node as DbNamedObject);
		}

		/// <summary>
		/// Visits a <see cref="DbProcedure"/> node.
		/// </summary>
		/// <param name="node">A <see cref="DbProcedure"/> node to process.</param>
		public virtual void Visit(DbProcedure node)
		{
			Visit(node as DbNamedObject);
		}

		/// <summary>
		/// Determines whether visit of some node is required before its processing.
		/// </summary>
		/// <param name="node">A <see cref="DbSchema"/> node to process.</param>
		/// <returns><c>true</c> if the visit is required to proceede with;<c>false</c> if the the node and all of its child nodes should be skipped.</returns>
		public virtual bool PreVisit(DbSchema node)
		{
			return PreVisit(node as DbNamedObject);
		}

		/// <summary>
		/// Visits a <see cref="DbSchema"/> node.
		/// </summary>
		/// <param name="node">A <see cref="DbSchema"/> node to process.</param>
		public virtual void Visit(DbSchema node)
		{
			Visit(node as DbNamedObject);
		}

		/// <summary>
		/// Determines whether visit of some node is required before its processing.
		/// </summary>
		/// <param name="node">A <see cref="DbTable"/> node to process.</param>
		/// <returns><c>true</c> if the visit is required to proceede with;<c>false</c> if the the node and all of its child nodes should be skipped.</returns>
		public virtual bool PreVisit(DbTable node)
		{
			return PreVisit(node as DbNamedObject);
		}

		/// <summary>
		/// Visits a <see cref="DbTable"/> node.
		/// </summary>
		/// <param name="node">A <see cref="DbTable"/> node to process.</param>
		public virtual void Visit(DbTable node)
		{
			Visit(node as DbNamedObject);
		}

		/// <summary>
		/// Determines whether visit of some node is required before its processing.
		/// </summary>
		/// <param name="node">A <see cref="DbTableCheckConstraint"/> node to process.</param>
		/// <returns><c>true</c> if the visit is required to proceede with;<c>false</c> if the the node and all of its child nodes should be skipped.</returns>
		public virtual bool PreVisit(DbTableCheckConstraint node)
		{
			// Constraint kinds forward to DbTableConstraint, so one override there covers check,
			// default, foreign key and unique constraints.
			return PreVisit(node as DbTableConstraint);
		}

		/// <summary>
		/// Visits a <see cref="DbTableCheckConstraint"/> node.
		/// </summary>
		/// <param name="node">A <see cref="DbTableCheckConstraint"/> node to process.</param>
		public virtual void Visit(DbTableCheckConstraint node)
		{
			Visit(node as DbTableConstraint);
		}

		/// <summary>
		/// Determines whether visit of some node is required before its processing.
		/// </summary>
		/// <param name="node">A <see cref="DbTableColumn"/> node to process.</param>
		/// <returns><c>true</c> if the visit is required to proceede with;<c>false</c> if the the node and all of its child nodes should be skipped.</returns>
		public virtual bool PreVisit(DbTableColumn node)
		{
			return PreVisit(node as DbNamedObject);
		}

		/// <summary>
		/// Visits a <see cref="DbTableColumn"/> node.
		/// </summary>
		/// <param name="node">A <see cref="DbTableColumn"/> node to process.</param>
		public virtual void Visit(DbTableColumn node)
		{
			Visit(node as DbNamedObject);
		}

		/// <summary>
		/// Determines whether visit of some node is required before its processing.
		/// </summary>
		/// <param name="node">A <see cref="DbTableConstraint"/> node to process.</param>
		/// <returns><c>true</c> if the visit is required to proceede with;<c>false</c> if the the node and all of its child nodes should be skipped.</returns>
		public virtual bool PreVisit(DbTableConstraint node)
		{
			return PreVisit(node as DbNamedObject);
		}

		/// <summary>
		/// Visits a <see cref="DbTableConstraint"/> node.
		/// </summary>
		/// <param name="node">A <see cref="DbTableConstraint"/> node to process.</param>
		public virtual void Visit(DbTableConstraint node)
		{
			Visit(node as DbNamedObject);
		}

		/// <summary>
		/// Determines whether visit of some node is required before its processing.
		/// </summary>
		/// <param name="node">A <see cref="DbTableDefaultConstraint"/> node to process.</param>
		/// <returns><c>true</c> if the visit is required to proceede with;<c>false</c> if the the node and all of its child nodes should be skipped.</returns>
		public virtual bool PreVisit(DbTableDefaultConstraint node)
		{
			return PreVisit(node as DbTableConstraint);
		}

		/// <summary>
		/// Visits a <see cref="DbTableDefaultConstraint"/> node.
		/// </summary>
		/// <param name="node">A <see cref="DbTableDefaultConstraint"/> node to process.</param>
		public virtual void Visit(DbTableDefaultConstraint node)
		{
			Visit(node as DbTableConstraint);
		}

		/// <summary>
		/// Determines whether visit of some node is required before its processing.
		/// </summary>
		/// <param name="node">A <see cref="DbTableForeignKeyConstraint"/> node to process.</param>
		/// <returns><c>true</c> if the visit is required to proceede with;<c>false</c> if the the node and all of its child nodes should be skipped.</returns>
		public virtual bool PreVisit(DbTableForeignKeyConstraint node)
		{
			return PreVisit(node as DbTableConstraint);
		}

		/// <summary>
		/// Visits a <see cref="DbTableForeignKeyConstraint"/> node.
		/// </summary>
		/// <param name="node">A <see cref="DbTableForeignKeyConstraint"/> node to process.</param>
		public virtual void Visit(DbTableForeignKeyConstraint node)
		{
			Visit(node as DbTableConstraint);
		}

		/// <summary>
		/// Determines whether visit of some node is required before its processing.
		/// </summary>
		/// <param name="node">A <see cref="DbTableIndex"/> node to process.</param>
		/// <returns><c>true</c> if the visit is required to proceede with;<c>false</c> if the the node and all of its child nodes should be skipped.</returns>
		public virtual bool PreVisit(DbTableIndex node)
		{
			return PreVisit(node as DbNamedObject);
		}

		/// <summary>
		/// Visits a <see cref="DbTableIndex"/> node.
		/// </summary>
		/// <param name="node">A <see cref="DbTableIndex"/> node to process.</param>
		public virtual void Visit(DbTableIndex node)
		{
			Visit(node as DbNamedObject);
		}

		/// <summary>
		/// Determines whether visit of some node is required before its processing.
		/// </summary>
		/// <param name="node">A <see cref="DbTableIndexColumn"/> node to process.</param>
		/// <returns><c>true</c> if the visit is required to proceede with;<c>false</c> if the the node and all of its child nodes should be skipped.</returns>
		public virtual bool PreVisit(DbTableIndexColumn node)
		{
			// Index columns forward straight to DbNamedObject, not to DbTableIndex.
			return PreVisit(node as DbNamedObject);
		}

		/// <summary>
		/// Visits a <see cref="DbTableIndexColumn"/> node.
		/// </summary>
		/// <param name="node">A <see cref="DbTableIndexColumn"/> node to process.</param>
		public virtual void Visit(DbTableIndexColumn node)
		{
			Visit(node as DbNamedObject);
		}

		/// <summary>
		/// Determines whether visit of some node is required before its processing.
		/// </summary>
		/// <param name="node">A <see cref="DbTableUniqueConstraint"/> node to process.</param>
		/// <returns><c>true</c> if the visit is required to proceede with;<c>false</c> if the the node and all of its child nodes should be skipped.</returns>
		public virtual bool PreVisit(DbTableUniqueConstraint node)
		{
			return PreVisit(node as DbTableConstraint);
		}

		/// <summary>
		/// Visits a <see cref="DbTableUniqueConstraint"/> node.
		/// </summary>
		/// <param name="node">A <see cref="DbTableUniqueConstraint"/> node to process.</param>
		public virtual void Visit(DbTableUniqueConstraint node)
		{
			Visit(node as DbTableConstraint);
		}

		/// <summary>
		/// Determines whether visit of some node is required before its processing.
		/// </summary>
		/// <param name="node">A <see cref="DbView"/> node to process.</param>
		/// <returns><c>true</c> if the visit is required to proceede with;<c>false</c> if the the node and all of its child nodes should be skipped.</returns>
		public virtual bool PreVisit(DbView node)
		{
			return PreVisit(node as DbNamedObject);
		}

		/// <summary>
		/// Visits a <see cref="DbView"/> node.
		/// </summary>
		/// <param name="node">A <see cref="DbView"/> node to process.</param>
		public virtual void Visit(DbView node)
		{
			Visit(node as DbNamedObject);
		}
	}
}
