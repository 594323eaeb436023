using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CalleFen.Platform.Data.Metadata.CardModel
{
	/// <summary>
	/// Holds the fields shown for a section together with the format string used to combine them.
	/// </summary>
	public sealed class SectionDisplayFields : CardObject, ICloneable
	{
		private Collection<string> displayFields = new Collection<string>();

		/// <summary>
		/// Initializes a new instance of the <see cref="SectionDisplayFields"/> class.
		/// </summary>
		public SectionDisplayFields()
		{
		}

		/// <summary>
		/// Gets a collection of the section's display fields.
		/// </summary>
		/// <value>The collection of a section's display fields.</value>
		public Collection<string> DisplayFields
		{
			get { return displayFields; }
		}

		/// <summary>
		/// Gets or sets the format string.
		/// </summary>
		/// <value>The format string.</value>
		public string FormatString
		{
			get;
			set;
		}

		/// <summary>
		/// When overridden in a derived class, accepts the specified visitor.
		/// </summary>
		/// <param name="visitor">The visitor to accept.</param>
		public override void Accept(CardObjectVisitor visitor)
		{
			if (visitor == null)
			{
				throw Error.ArgumentNull("visitor");
			}

			if (visitor.PreVisit(this))
			{
				visitor.Visit(this);
			}
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>Duplicate of this instance.</returns>
		public SectionDisplayFields Clone()
		{
			// MemberwiseClone would share the list with the original, so a new collection is
			// filled in below; the tree links are cleared so the copy starts detached.
			SectionDisplayFields result = (SectionDisplayFields)MemberwiseClone();

			result.UserData = null;
			result.Parent = null;
			result.displayFields = new Collection<string>();
			foreach (string displayField in DisplayFields)
			{
				result.DisplayFields.Add(displayField);
			}
			return result;
		}


		internal void LoadSchema(Xml.Schemas.SectionTypeDisplayFields displayFieldDef)
        {
			// Cleared first so that loading again replaces the previous fields rather than adding
			// to them.
			displayFields.Clear();
			if (displayFieldDef.DisplayField != null)
			{
				foreach (string displayField in displayFieldDef.DisplayField)
				{
					displayFields.Add(displayField);
				}
			}
			FormatString = displayFieldDef.FormatString;
		}

		internal Xml.Schemas.SectionTypeDisplayFields SaveSchema()
        {
			Xml.Schemas.SectionTypeDisplayFields result = new Xml.Schemas.SectionTypeDisplayFields();
			// An empty collection is written as an empty array, never as null.
			result.DisplayField = new string[displayFields.Count];
			displayFields.CopyTo(result.DisplayField, 0);
			result.FormatString = FormatString;
			return result;
		}

		#region ICloneable Members

		object ICloneable.Clone()
		{
			return Clone();
		}

		#endregion
	}
}
