using System;

using SchemaCondition = CalleFen.Platform.Xml.Schemas.ConditionType;
using SchemaConditionValue = CalleFen.Platform.Xml.Schemas.ConditionTypeValue;

namespace CalleFen.Platform.Data.Metadata.SearchModel
{
    /// <summary>
    /// A search condition on a field, optionally aggregated, with string values and optional
    /// parameter binding. It converts to and from the schema ConditionType.
    /// </summary>
    public sealed class Condition : SearchObject
    {
        public Condition()
        {
        }

        /// <summary>
        /// Gets or sets the condition operation.
        /// </summary>
        public ConditionOperation Operation { get; set; }

        /// <summary>
        /// Gets or sets the condition field.
        /// </summary>
        public ConditionField ConditionField { get; set; }

        /// <summary>
        /// Gets or sets the undergoing aggregation.
        /// </summary>
        public ConditionAggregate ConditionAggregate { get; set; }

        /// <summary>
        /// Gets or sets the values.
        /// </summary>
        public string[] Value { get; set; }

        /// <summary>
        /// Gets or sets the name of the section, whose field is used in a condition.
        /// The property makes sense only when used in relation to some of the next fields: <see cref="Section"/>, <see cref="IsSystemField"/>.
        /// </summary>
        public string SectionName { get; set; }

        /// <summary>
        /// Gets or sets whether current field is a system one.
        /// The property has no sense if <see cref="SectionName"/> has a null value.
        /// </summary>
        public bool IsSystemField { get; set; }

        /// <summary>
        /// Gets or sets whether current field is a parameter one.
        /// The property has no sense if <see cref="SectionName"/> has a null value.
        /// </summary>
        public bool IsParameter { get; set; }
        
        /// <summary>
        /// Gets or sets parameter identifier.
        /// </summary>
        public Guid ParameterId { get; set; }
        
        /// <summary>
        /// Gets or sets parameter name.
        /// </summary>
        public string ParameterName { get; set; }

        /// <summary>
        /// Gets or sets parameter display name.
        /// </summary>
        public string ParameterDisplayName { get; set; }

        /// <inheritdoc/>
        public override void Accept(SearchObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            if (visitor.PreVisit(this))
            {
                // ConditionField is always set after LoadSchema, but a condition built in code may
                // still have it null. ConditionAggregate is null unless the schema supplied one.
                if (this.ConditionField != null)
                    this.ConditionField.Accept(visitor);
                if (this.ConditionAggregate != null)
                    this.ConditionAggregate.Accept(visitor);

                visitor.Visit(this);
            }
        }

        /// <summary>
		/// Loads this instance from the schema object.
		/// </summary>
		/// <param name="condition">The destination schema object.</param>
        internal void LoadSchema(SchemaCondition condition)
        {
            // ParameterAlias is copied even when the condition is not a parameter, and it is saved
            // back unconditionally.
            this.ParameterName = condition.ParameterAlias;

            // Parameter fields are read only when the flag is both specified and true. Otherwise
            // IsParameter, ParameterDisplayName and ParameterId keep their current values.
            if (condition.ParameterSpecified && condition.Parameter)
            {
                this.IsParameter = condition.Parameter;
                this.ParameterDisplayName = condition.ParameterName;
                this.ParameterId = SchemaHelper.GetGuid(condition.ParameterID);
            }

            if (condition.SystemFieldSpecified)
            {
                this.IsSystemField = condition.SystemField;
            }
            this.SectionName = condition.SectionAlias;

            // An empty ConditionField is created even when the schema has no Field. On save it
            // will therefore be written as a Field element.
            this.ConditionField = new ConditionField();
            if (condition.Field != null)
                this.ConditionField.LoadSchema(condition.Field);
            this.Operation = SchemaHelper.ConvertConditionOperation(condition.Op);
            
            // A null schema Value leaves Value untouched. It is not cleared to null or empty.
            if (condition.Value != null)
            {
                this.Value = new String[condition.Value.Length];
                for (int i = 0; i < condition.Value.Length; i++)
                {
                    this.Value[i] = condition.Value[i].Value;
                }
            }
            if (condition.Aggregate != null)
            {
                this.ConditionAggregate = new ConditionAggregate();
                this.ConditionAggregate.LoadSchema(condition.Aggregate);
            }
        }

        /// <summary>
		/// Saves current instance to the schema object.
		/// </summary>
		/// <returns>The destination schema object.</returns>
        internal SchemaCondition SaveSchema()
        {
            SchemaCondition schemaType = new SchemaCondition();

            schemaType.ParameterAlias = this.ParameterName;
            // Only a true flag is written, and a false IsParameter leaves ParameterSpecified
            // false. ParameterName and ParameterID are written only for parameters.
            if (this.IsParameter)
            {
                schemaType.ParameterSpecified = schemaType.Parameter = true;
                schemaType.ParameterName = this.ParameterDisplayName;

                // An empty Guid is treated as "no identifier" and the ParameterID is omitted.
                if (this.ParameterId != Guid.Empty)
                {
                    schemaType.ParameterID = SchemaHelper.GetGuid(this.ParameterId);
                }
            }

            // As with the parameter flag, a false IsSystemField is omitted instead of being
            // written as false.
            if (this.IsSystemField)
            {
                schemaType.SystemFieldSpecified = schemaType.SystemField = true;
            }
            schemaType.SectionAlias = this.SectionName;

            if (this.ConditionField != null)
                schemaType.Field = this.ConditionField.SaveSchema();
            schemaType.Op = SchemaHelper.ConvertConditionOperation(this.Operation);

            // An empty Value array is saved the same as null: no Value elements are written.
            if (this.Value != null && this.Value.Length > 0)
            {
                schemaType.Value = new SchemaConditionValue[this.Value.Length];

                for (int i = 0; i < this.Value.Length; i++)
                {
                    SchemaConditionValue schemaValue = new SchemaConditionValue();
                    schemaValue.Value = this.Value[i];

                    schemaType.Value[i] = schemaValue;
                }
            }
            if (this.ConditionAggregate != null)
            {
                schemaType.Aggregate = this.ConditionAggregate.SaveSchema();
            }

            return schemaType;
        }
    }
}
