using System;

using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Data.Metadata.DatabaseModel
{
	/// <summary>
	/// Used to describe table check constraint.
	/// </summary>
	public sealed class DbTableCheckConstraint : DbTableConstraint, System.ICloneable
	{
		/// <summary>
		/// Creates new check constraint.
		/// </summary>
		/// <param name="name">Constraint name.</param>
		public DbTableCheckConstraint(String name) : base(name) { }
		/// <summary>
		/// The expression is taken as given, null included.
		/// </summary>
		internal DbTableCheckConstraint(String name, CalleFen.Platform.Xml.Schemas.DbTableCheckConstraint constraintInfo) : this(name)
		{
			this.Expression = constraintInfo.Expression;
		}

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
		public DbTableCheckConstraint Clone()
		{
			// The copy keeps only Name and Expression.
			return new DbTableCheckConstraint(Name)
			{
				Expression = Expression,
			};
		}
	}
}
