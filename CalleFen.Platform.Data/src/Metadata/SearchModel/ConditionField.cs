/*
 * Describes one field of a search condition and copies it to and from the ConditionTypeField
 * schema object. LoadSchema fills the properties from the schema, SaveSchema builds a new schema
 * object from the properties, and Accept hands the field to a visitor.
 */
namespace CalleFen.Platform.Data.Metadata.SearchModel
{
	using System;
    using CalleFen.Platform.Data.Metadata.CardModel;
	using CalleFen.Platform.Xml.Schemas;

    public sealed class ConditionField : SearchObject
    {
        public ConditionField()
            : base()
        {
        }

        public CardModel.FieldType FieldType { get; set; }

        public FieldSubtype SubType { get; set; }

        public Guid SubTypeId { get; set; }

        public string Name { get; set; }

        public override void Accept(SearchObjectVisitor visitor)
        {
            if (visitor == null)
            {
                throw Error.ArgumentNull("visitor");
            }

            // Visit runs only when PreVisit returns true, so a visitor can skip this field.
            if (visitor.PreVisit(this))
            {
                visitor.Visit(this);
            }
        }

        internal void LoadSchema(ConditionTypeField conditionField)
        {
            // A missing field type falls back to Unistring, so after a load and save the schema
            // object gets the converted Unistring value where the source had none.
            if (conditionField.FieldType != null)
            {
                this.FieldType = SchemaHelper.ConvertFieldType(conditionField.FieldType);
            }
            else
            {
                this.FieldType = CardModel.FieldType.Unistring;
            }

            this.SubType = SchemaHelper.ConvertSubType(conditionField.SubType);
            this.Name = conditionField.Value;
            this.SubTypeId = SchemaHelper.GetGuid(conditionField.SubTypeID);
		}

		internal ConditionTypeField SaveSchema()
		{
			var res = new ConditionTypeField
			{
				FieldType = SchemaHelper.ConvertFieldType(this.FieldType),
				SubType = SchemaHelper.ConvertSubType(this.SubType),
				Value = this.Name,
                SubTypeID = SchemaHelper.GetGuid(this.SubTypeId)
			};

			return res;
		}
	}
}
