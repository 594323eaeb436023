using System;
using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Data.Metadata.CardModel
{
	/// <summary>
	/// Represents string description of one single section constraint
	/// </summary>
	public sealed class SectionConstraint : CardObject, System.ICloneable
	{
		/// <summary>
		/// Creates string new instance of section constraint.
		/// </summary>
		public SectionConstraint()
		{
		}

		/// <summary>
		/// Identifies constraint type.
		/// </summary>
		public SectionConstraintType ConstraintType { get; set; }

		/// <summary>
		/// Fields that are consumed by the constraint.
		/// </summary>
		public string[] Fields { get; set; }

		/// <summary>
		/// Identifies whether null value is allowed for checked fields.
		/// </summary>
		public bool AllowNulls { get; set; }

		/// <summary>
		/// When overriden in derived class, accepts visitor.
		/// </summary>
		/// <param name="visitor">Visitor object</param>
		public override void Accept(CardObjectVisitor visitor)
		{
			if (visitor == null)
				throw Error.ArgumentNull("visitor");

			// call before visiting child nodes
			if (visitor.PreVisit(this))
				// let visitor decide how to process this particular field
				visitor.Visit(this);
		}

		/// <summary>
		/// Returns clone of current instance without parent.
		/// </summary>
		/// <returns>Section constraint object.</returns>
		public new SectionConstraint Clone()
		{
			// MemberwiseClone copies every field, so reference fields start shared with this
			// instance and are replaced below where they must not be.
			SectionConstraint target = (SectionConstraint)this.MemberwiseClone();

			// The clone is detached: it carries no user data and no parent, so it can be added to
			// another section without pointing back to this one.
			target.UserData = null;
			target.Parent = null;

			// clone fields
			if (this.Fields != null)
			{
				// A fresh array is made so edits to the clone's field list never show up in the
				// original.
				target.Fields = new string[this.Fields.Length];
				Array.Copy(this.Fields, target.Fields, this.Fields.Length);
			}

			return target;
		}

		/// <summary>
		/// Loads information from schema.
		/// </summary>
		/// <param name="constraintDef">Schema object.</param>
		internal void LoadSchema(ConstraintType constraintDef)
		{
			// constraint fields, if one is specified
			if (constraintDef.ConstraintField != null)
				this.Fields = (string[])constraintDef.ConstraintField.Clone();

			// allow nulls flag
			if (constraintDef.AllowNullsSpecified)
				this.AllowNulls = constraintDef.AllowNulls;

			// constraint type
			if (constraintDef.TypeSpecified)
				this.ConstraintType = (SectionConstraintType)constraintDef.Type;
		}

		/// <summary>
		/// Saves information to schema.
		/// </summary>
		/// <returns>Schema object.</returns>
		internal ConstraintType SaveSchema()
		{
			// Every flag on the schema object starts unspecified, so only values set below are
			// written out.
			ConstraintType constraintDef = new ConstraintType();

			// constraint fields, if specified
			if (this.Fields != null)
				constraintDef.ConstraintField = (string[])this.Fields.Clone();

			// allow nulls
			if (this.AllowNulls)
			{
				// AllowNulls is written only when true; a false value is left unspecified, and
				// loading that back leaves the default false.
				constraintDef.AllowNulls = true;
				constraintDef.AllowNullsSpecified = true;
			}

			// constraint type
			constraintDef.Type = (ConstraintTypeType)this.ConstraintType;
			// The type is always marked specified, so a load after a save always restores
			// ConstraintType.
			constraintDef.TypeSpecified = true;

			return constraintDef;
		}

		#region ICloneable Members

		/// <summary>
		/// Returns clone of current instance.
		/// </summary>
		/// <returns>Clone of current instance.</returns>
		object System.ICloneable.Clone()
		{
			return this.Clone();
		}

		#endregion
	}
}
