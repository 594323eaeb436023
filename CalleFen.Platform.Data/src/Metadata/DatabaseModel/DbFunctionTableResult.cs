using System;

namespace CalleFen.Platform.Data.Metadata.DatabaseModel
{
	/// <summary>
	/// A function result that returns a table; it owns the table and becomes its parent.
	/// </summary>
	public sealed class DbFunctionTableResult : DbFunctionResult, ICloneable
	{
		private DbTable table;

		/// <summary>
		/// Initializes a new instance of the <see cref="DbFunctionTableResult"/> class.
		/// </summary>
		public DbFunctionTableResult()
		{
		}

		/// <summary>
		/// Gets or sets the table.
		/// </summary>
		/// <value>The table.</value>
		public DbTable Table
		{
			get { return table; }
			set
			{
				// The old table is detached first so it does not keep pointing at this result.
				if (table != null)
				{
					table.Parent = null;
				}

				table = value;

				if (table != null)
				{
					table.Parent = this;
				}
			}
		}

		object ICloneable.Clone()
		{
			return Clone();
		}

		/// <summary>
		/// When overridden in a derived class, accepts the specified visitor.
		/// </summary>
		/// <param name="visitor">A visitor to perform work on this object.</param>
		public override void Accept(DbObjectVisitor visitor)
		{
			if (visitor == null)
			{
				throw Error.ArgumentNull("visitor");
			}

			if (visitor.PreVisit(this))
			{
				// Table may be null, and in that case only this node is visited.
				if (Table != null)
				{
					Table.Accept(visitor);
				}

				visitor.Visit(this);
			}
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>
		/// A new object that is a copy of this instance.
		/// </returns>
		public DbFunctionTableResult Clone()
		{
			DbFunctionTableResult result = new DbFunctionTableResult();

			// Table must not be null here; this rebuilds the table's columns and constraints
			// rather than copying the instance itself.
			DbTable table = new DbTable(Table.Name);
			foreach (DbTableColumn column in Table.Columns)
			{
				table.Columns.Add(column.Clone());
			}

			// Only unique, default and check constraints are copied; any other constraint kind is
			// left out of the clone.
			foreach (DbTableConstraint constraint in Table.Constraints)
			{
				DbTableUniqueConstraint uniqueConstraint = constraint as DbTableUniqueConstraint;
				if (uniqueConstraint != null)
				{
					table.Constraints.Add(uniqueConstraint.Clone());
				}

				DbTableDefaultConstraint defaultConstraint = constraint as DbTableDefaultConstraint;
				if (defaultConstraint != null)
				{
					table.Constraints.Add(defaultConstraint.Clone());
				}

				DbTableCheckConstraint checkConstraint = constraint as DbTableCheckConstraint;
				if (checkConstraint != null)
				{
					table.Constraints.Add(checkConstraint.Clone());
				}
			}

			// Assigning through the property sets the new table's parent to result.
			result.Table = table;
			return result;
		}
	}
}
