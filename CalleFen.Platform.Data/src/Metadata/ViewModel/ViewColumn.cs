using System;

using CardType = CalleFen.Platform.Data.Metadata.CardModel.DataType;
using SchemaType = CalleFen.Platform.Xml.Schemas.ViewRequestColumn;

namespace CalleFen.Platform.Data.Metadata.ViewModel
{
    /// <summary>
    /// Represents result object model for view column definition.
    /// </summary>
    public sealed class ViewColumn : ViewObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewColumn"/> class.
        /// </summary>
        public ViewColumn()
        {
        }

        /// <summary>
        /// Gets or sets the column alias.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the column type.
        /// </summary>
        public CardType Type { get; set; }

        /// <inheritdoc/>
        public override void Accept(ViewObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            // Only when PreVisit agrees is the column visited. A false return suppresses Visit for
            // this leaf.
            if (visitor.PreVisit(this))
                visitor.Visit(this);
        }

        /// <summary>
        /// Loads this instance from the schema object.
        /// </summary>
        /// <param name="viewColumnDef">The destination schema object.</param>
        internal void LoadSchema(SchemaType viewColumnDef)
        {
            // In the schema, Name holds the display name and Alias holds the model Name. The two
            // are swapped on save to keep the round trip symmetric.
            this.DisplayName = viewColumnDef.Name;
            this.Name = viewColumnDef.Alias;
            this.Type = SchemaHelper.ConvertTypeInfo(viewColumnDef.Type);
        }

        /// <summary>
        /// Saves current instance to the schema object.
        /// </summary>
        /// <returns>The destination schema object.</returns>
        internal SchemaType SaveSchema()
        {
            return new SchemaType
            {
                Alias = this.Name,
                Name = this.DisplayName,
                Type = SchemaHelper.ConvertTypeInfo(this.Type),
            };
        }
    }
}
