using System;

using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Data.Metadata.DatabaseModel
{
	/// <summary>
	/// Used to describe column default constraint.
	/// </summary>
	public sealed class DbTableDefaultConstraint : DbTableConstraint, System.ICloneable
	{
		/// <summary>
		/// Creates new default constraint.
		/// </summary>
		/// <param name="name">Constraint name.</param>
		public DbTableDefaultConstraint(String name) : base(name) { }

		/// <summary>
		/// Column and Expression are taken as they are, null included.
		/// </summary>
		internal DbTableDefaultConstraint(String name, CalleFen.Platform.Xml.Schemas.DbTableDefaultConstraint constraintInfo) : this(name)
		{
			this.Column = constraintInfo.Column;
			this.Expression = constraintInfo.Expression;
		}

		/// <summary>
		/// Constrained column name.
		/// </summary>
		public String Column { get; set; }

		public String Expression { get; set; }

		#region ICloneable Members

		object System.ICloneable.Clone()
		{
			return this.Clone();
		}

		#endregion
		public override void Accept(DbObjectVisitor visitor)
		{
			if (visitor == null)
				throw Error.ArgumentNull("visitor");

			if (visitor.PreVisit(this))
				visitor.Visit(this);
		}

		/// <summary>
		/// Creates copy of the current constraint object.
		/// </summary>
		public DbTableDefaultConstraint Clone()
		{
			// The copy keeps Name, Column and Expression and starts with no other state.
			return new DbTableDefaultConstraint(this.Name)
			{
				Column = Column,
				Expression = Expression
			};
		}
	}
}
