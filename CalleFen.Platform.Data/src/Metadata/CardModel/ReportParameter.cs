using System;

using SchemaType = CalleFen.Platform.Xml.Schemas.ReportTypeParameter;

namespace CalleFen.Platform.Data.Metadata.CardModel
{
    /// <summary>
    /// Represents business report parameter's object model.
    /// </summary>
    public sealed class ReportParameter : CardObject, ICloneable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReportParameter"/> class.
        /// </summary>
        public ReportParameter()
        {
        }

        /// <summary>
        /// Gets or sets the parameter name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the parameter type.
        /// </summary>
        public ReportParameterType Type { get; set; }

        /// <summary>
        /// A leaf node: the only visitor call is Visit, and it is made when PreVisit returns true.
        /// </summary>
        public override void Accept(CardObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            if (visitor.PreVisit(this))
                visitor.Visit(this);
        }

        /// <summary>
        /// Creates the copy of current instance.
        /// </summary>
        /// <returns>The copy of current instance.</returns>
        public ReportParameter Clone()
        {
            // The clone is shallow, and Name and Type are shared. Detaching UserData and Parent
            // lets the clone be added to another collection, which rejects items that already have
            // a parent.
            ReportParameter clone = (ReportParameter)MemberwiseClone();

            clone.UserData = null;
            clone.Parent = null;

            return clone;
        }

        /// <summary>
        /// Loads this instance from the schema object.
        /// </summary>
        /// <param name="reportParameterDef">The destination schema object.</param>
        internal void LoadSchema(SchemaType reportParameterDef)
        {
            this.Name = reportParameterDef.Name;
            // The model and the schema list the parameter types in the same order.
            this.Type = (ReportParameterType)reportParameterDef.Type;
        }

        /// <summary>
        /// Saves current instance to the schema object.
        /// </summary>
        /// <returns>The destination schema object.</returns>
        internal SchemaType SaveSchema()
        {
            return new SchemaType
            {
                Name = this.Name,
                Type = (Xml.Schemas.ReportTypeParameterType)this.Type
            };
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }
    }
}
