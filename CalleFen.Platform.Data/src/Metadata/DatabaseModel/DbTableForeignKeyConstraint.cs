/*
 * Describes a foreign key constraint that links a source column to a qualified target column and
 * carries delete and update actions. The internal constructor fills it from a schema object, and
 * Accept hands it to a visitor only when PreVisit agrees.
 */
using System;

using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Data.Metadata.DatabaseModel
{
	/// <summary>
	/// Used to describe foreign key constraint.
	/// </summary>
	public sealed class DbTableForeignKeyConstraint : DbTableConstraint
	{
		/// <summary>
		/// Creates new foreign key constraint.
		/// </summary>
		/// <param name="name">Constraint name.</param>
		public DbTableForeignKeyConstraint(String name) : base(name) { }

		internal DbTableForeignKeyConstraint(String name, CalleFen.Platform.Xml.Schemas.DbTableForeignKeyConstraint constraintInfo) : this(name)
		{
			// Columns are copied only when present, and actions only when their Specified flag is
			// set; anything else keeps the property's default.
			if (constraintInfo.SourceColumn != null)
				this.SourceColumn = constraintInfo.SourceColumn;

			// The schema's target string is turned into a DbQualifiedName.
			if (constraintInfo.TargetColumn != null)
				this.TargetColumn = new DbQualifiedName(constraintInfo.TargetColumn);

			if (constraintInfo.OnDeleteActionSpecified)
				this.OnDeleteAction = SchemaHelper.GetTableForeignKeyAction(constraintInfo.OnDeleteAction);

			if (constraintInfo.OnUpdateActionSpecified)
				this.OnUpdateAction = SchemaHelper.GetTableForeignKeyAction(constraintInfo.OnUpdateAction);
		}

		/// <summary>
		/// Source column name.
		/// </summary>
		public String SourceColumn { get; set; }

		/// <summary>
		/// Target qualified column name.
		/// </summary>
		public DbQualifiedName TargetColumn { get; set; }

		public DbTableForeignKeyAction OnDeleteAction { get; set; }

		public DbTableForeignKeyAction OnUpdateAction { get; set; }

		public override void Accept(DbObjectVisitor visitor)
		{
			if (visitor == null)
				throw Error.ArgumentNull("visitor");

			if (visitor.PreVisit(this))
				visitor.Visit(this);
		}
	}
}
