using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Data.Metadata.CardModel
{
	/// <summary>
	/// Represents string description of one single enumeration value
	/// </summary>
	public sealed class FieldEnumValue : CardObject, System.ICloneable
	{
		/// <summary>
		/// Creates string new instance of enumeration value.
		/// </summary>
		public FieldEnumValue()
		{
		}

		/// <summary>
		/// Specifies enumeration value internal name.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Specifies enumeration value display name.
		/// </summary>
		public LocalizedString DisplayName { get; set; }

		/// <summary>
		/// Numeric value that corresponds to string enumeration value.
		/// </summary>
		public int Value { get; set; }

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
		/// <returns>Enumeration value object.</returns>
		public new FieldEnumValue Clone()
		{
			// The display name is a reference, so it is cloned below. Name and Value are a string
			// and an int and can be shared.
			FieldEnumValue target = (FieldEnumValue)this.MemberwiseClone();

			target.UserData = null;
			target.Parent = null;
			// clone display name also
			if (this.DisplayName != null)
				target.DisplayName = this.DisplayName.Clone();

			return target;
		}

		/// <summary>
		/// Loads information from schema.
		/// </summary>
		/// <param name="enumDef">Schema object.</param>
		internal void LoadSchema(FieldTypeEnum enumDef)
		{
			// All three values are taken as they are, with no Specified flags; Value is always
			// present in the schema.
			this.Name = enumDef.Alias;
			this.DisplayName = SchemaHelper.GetLocalizedString(enumDef.Name);
			this.Value = enumDef.Value;
		}

		/// <summary>
		/// Saves information to schema.
		/// </summary>
		/// <returns>Schema object.</returns>
		internal FieldTypeEnum SaveSchema()
		{
			// Value is always written, 0 included.
			return new FieldTypeEnum()
			{
				Alias = this.Name,
				Name = SchemaHelper.GetLocalizedString(this.DisplayName),
				Value = this.Value
			};
		}
		#region ICloneable Members

		object System.ICloneable.Clone()
		{
			return this.Clone();
		}

		#endregion

	}

}
