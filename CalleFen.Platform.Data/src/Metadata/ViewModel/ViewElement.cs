using System;

using SchemaViewElement = CalleFen.Platform.Xml.Schemas.ViewRequestElement;
using SchemaComputedField = CalleFen.Platform.Xml.Schemas.ComputedField;
using SchemaConditionGroup = CalleFen.Platform.Xml.Schemas.ConditionGroup;
using SchemaJoinDef = CalleFen.Platform.Xml.Schemas.JoinDef;
using SchemaSectionField = CalleFen.Platform.Xml.Schemas.SectionField;

namespace CalleFen.Platform.Data.Metadata.ViewModel
{
    /// <summary>
    /// Represents document view element's object model.
    /// </summary>
    public sealed class ViewElement : ViewObject
    {
        private readonly ViewObjectCollection<SectionFieldRef> sectionFields;
        private readonly ViewObjectCollection<ComputedField> computedFields;
        private readonly ViewObjectCollection<JoinDef> joinDefs;

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewElement"/> class.
        /// </summary>
        public ViewElement()
        {
            this.sectionFields = new ViewObjectCollection<SectionFieldRef>(this);
            this.computedFields = new ViewObjectCollection<ComputedField>(this);
            this.joinDefs = new ViewObjectCollection<JoinDef>(this);
        }

        /// <summary>
        /// Gets a collection of correspondences to result view and source view fields.
        /// </summary>
        public ViewObjectCollection<SectionFieldRef> SectionFields
        {
            get { return this.sectionFields; }
        }

        /// <summary>
        /// Gets a collection of computed columns for result view.
        /// </summary>
        public ViewObjectCollection<ComputedField> ComputedFields
        {
            get { return this.computedFields; }
        }

        /// <summary>
        /// Gets a collection of external connections.
        /// </summary>
        public ViewObjectCollection<JoinDef> JoinDefs
        {
            get { return this.joinDefs; }
        }

        /// <summary>
        /// Gets or sets a grouping of conditions.
        /// </summary>
        public DataConditionGroup ConditionGroup { get; set; }

        /// <summary>
        /// Gets or sets a section type's identifier.
        /// </summary>
        public Guid SectionTypeId { get; set; }

        /// <summary>
        /// Gets or sets whether current element will return entire instance set or not.
        /// </summary>
        /// <remarks>
        /// <para>If property has a <strong>false</strong> value, you will receive some ordered subset of an entire instance set depending on an existing restriction.</para>
        /// <para>If property has a <strong>true</strong> value, you may receive every instance from the set.</para>
        /// <para>
        /// Such a restriction is dealt with management security settings and cannot be bypassed by any other way.
        /// Stay against it especially when you open a document or its images in a non-standard way.
        /// </para>
        /// </remarks>
        public bool SkipInstanceLimit { get; set; }

        /// <inheritdoc/>
        public override void Accept(ViewObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            if (visitor.PreVisit(this))
            {
                // Children are visited in a fixed order (section fields, computed fields, joins,
                // then the optional condition group) before the element's own Visit.
                this.sectionFields.Accept(visitor);
                this.computedFields.Accept(visitor);
                this.joinDefs.Accept(visitor);
                if (this.ConditionGroup != null)
                    this.ConditionGroup.Accept(visitor);

                visitor.Visit(this);
            }
        }

        /// <summary>
        /// Loads this instance from the schema object.
        /// </summary>
        /// <param name="viewElementDef">The destination schema object.</param>
        internal void LoadSchema(SchemaViewElement viewElementDef)
        {
            // computeFileds
            if (viewElementDef.ComputedFields != null)
            {
                foreach (SchemaComputedField schemaCField in viewElementDef.ComputedFields)
                {
                    ComputedField cField = new ComputedField();
                    cField.LoadSchema(schemaCField);
                    this.computedFields.Add(cField);
                }
            }

            // conditionGrop
            if (viewElementDef.ConditionGroup != null)
            {
                this.ConditionGroup = new DataConditionGroup();
                this.ConditionGroup.LoadSchema(viewElementDef.ConditionGroup);
            }

            // joinDefs
            if (viewElementDef.JoinDefs != null)
            {
                foreach (SchemaJoinDef schemaJoinDef in viewElementDef.JoinDefs)
                {
                    JoinDef joinDef = new JoinDef();
                    joinDef.LoadSchema(schemaJoinDef);
                    this.joinDefs.Add(joinDef);
                }
            }

            // sectionFietds
            if (viewElementDef.SectionFields != null)
            {
                foreach (SchemaSectionField schemaSField in viewElementDef.SectionFields)
                {
                    SectionFieldRef sField = new SectionFieldRef();
                    sField.LoadSchema(schemaSField);
                    this.sectionFields.Add(sField);
                }
            }

            // A null or empty SectionTypeID leaves SectionTypeId unchanged. A malformed string
            // makes the Guid constructor throw FormatException part-way through the load, after
            // the collections have been filled.
            if (!String.IsNullOrEmpty(viewElementDef.SectionTypeID))
                this.SectionTypeId = new Guid(viewElementDef.SectionTypeID);

            // SkipInstanceLimit is set only when specified, so an absent attribute keeps its
            // current value, which defaults to false.
            if (viewElementDef.SkipInstanceLimitSpecified)
                this.SkipInstanceLimit = viewElementDef.SkipInstanceLimit;
        }

        /// <summary>
        /// Saves current instance to the schema object.
        /// </summary>
        /// <returns>The destination schema object.</returns>
        internal SchemaViewElement SaveSchema()
        {
            SchemaViewElement schemaViewElement = new SchemaViewElement();

            // computedFields
            if (this.computedFields.Count > 0)
            {
                schemaViewElement.ComputedFields = new SchemaComputedField[this.computedFields.Count];
                for (int i = 0; i < this.computedFields.Count; i++)
                {
                    schemaViewElement.ComputedFields[i] = this.computedFields[i].SaveSchema();
                }
            }

            // conditionGroup
            if (this.ConditionGroup != null)
                schemaViewElement.ConditionGroup = this.ConditionGroup.SaveSchema();

            // joinDefs
            if (this.joinDefs.Count > 0)
            {
                schemaViewElement.JoinDefs = new SchemaJoinDef[this.joinDefs.Count];
                for (int i = 0; i < this.joinDefs.Count; i++)
                {
                    schemaViewElement.JoinDefs[i] = this.joinDefs[i].SaveSchema();
                }
            }

            // sectionFields
            if (this.sectionFields.Count > 0)
            {
                schemaViewElement.SectionFields = new SchemaSectionField[this.sectionFields.Count];
                for (int i = 0; i < this.sectionFields.Count; i++)
                {
                    schemaViewElement.SectionFields[i] = this.sectionFields[i].SaveSchema();
                }
            }

            // The identifier is always written, even when it is Guid.Empty, which is unlike
            // Condition's handling of ParameterId.
            schemaViewElement.SectionTypeID = SchemaHelper.GetGuid(this.SectionTypeId);
            // Specified follows the value, so false is omitted from the XML and true is written.
            // This round-trips with LoadSchema, where an absent value stays false.
            schemaViewElement.SkipInstanceLimit = schemaViewElement.SkipInstanceLimitSpecified = this.SkipInstanceLimit;

            return schemaViewElement;
        }
    }
}
