using System;

using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Data.Metadata.CardModel
{
	/// <summary>
	/// Represents string description of one single section sort field
	/// </summary>
	public sealed class SectionSortField : CardObject, System.ICloneable
	{
		/// <summary>
		/// Cretes string new instance of section sort field.
		/// </summary>
		public SectionSortField()
		{
		}

		/// <summary>
		/// Specifies section field name.
		/// </summary>
		public String FieldName { get; set; }

		/// <summary>
		/// Identifies whether sort is descending or otherwise
		/// </summary>
		public Boolean IsDescending { get; set; }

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
		/// Returns clone of current object.
		/// </summary>
		/// <returns>Clone of current object.</returns>
		public new SectionSortField Clone()
		{
			// Same detaching as in other clones: no user data and no parent.
			SectionSortField target = (SectionSortField)this.MemberwiseClone();

			target.UserData = null;
			target.Parent = null;
			return target;
		}
		/// <summary>
		/// Loads information from schema.
		/// </summary>
		/// <param name="sortInfo">Schema object.</param>
		internal void LoadSchema(SectionTypeField sortInfo)
		{
			// The field name is copied even when null.
			this.FieldName = sortInfo.Value;

			// field is sorted descending
			if (sortInfo.DescendingSpecified)
				this.IsDescending = sortInfo.Descending;
		}

		/// <summary>
		/// Saves information to schema.
		/// </summary>
		/// <returns>Schema object.</returns>
		internal SectionTypeField SaveSchema()
		{
			SectionTypeField sortInfo = new SectionTypeField();

			sortInfo.Value = this.FieldName;
			// Descending is written only when true; false stays unspecified and loads back as the
			// default false.
			sortInfo.Descending = sortInfo.DescendingSpecified = this.IsDescending;

			return sortInfo;
		}
		#region ICloneable Members

		object System.ICloneable.Clone()
		{
			return this.Clone();
		}

		#endregion

	}
}
