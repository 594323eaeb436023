using System;
using CalleFen.Platform.Data.Metadata.ViewModel;
using CalleFen.Platform.Xml.Schemas;

using System.Xml;
using System.IO;
using System.Text;

namespace CalleFen.Platform.Data.Metadata.CardModel
{
    using VirtualField = CalleFen.Platform.Data.Metadata.ViewModel.VirtualField;

    /// <summary>
    /// Represents a card object virtual field.
    /// </summary>
    public sealed class CardVirtualField : CardNamedObject, ICloneable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CardVirtualField"/> class.
        /// </summary>
        public CardVirtualField()
        {
        }

        /// <summary>
        /// Gets or sets additional XML-serialized data.
        /// </summary>
        /// <remarks>Note. XML data should be non-indent to correctly deserialize by <see cref="GetVirtualField"/> method.</remarks>
        public string Data { get; set; }

        /// <summary>
        /// Accepts the specified visitor.
        /// </summary>
        /// <param name="visitor">The visitor to accept.</param>
        /// <exception cref="ArgumentNullException"><c>visitor</c> is a null reference.</exception>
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
        /// Retrieves <see cref="VirtualField"/> content from additional data of the virtual field.
        /// </summary>
        /// <returns>The initialized template for a new virtual field.</returns>
        public VirtualField GetVirtualField()
        {
            // Null data means no virtual field is stored, and the method returns null in that
            // case.
            if (this.Data != null)
            {
                VirtualField result = new VirtualField();
                
                // Data must hold a complete serialized VirtualField document, or Load fails while
                // it reads.
                using (StringReader stringReader = new StringReader(this.Data))
                    result.Load(XmlReader.Create(stringReader));

                return result;
            }
            
            return null;
        }

        /// <summary>
        /// Updates additional data with object from <see cref="VirtualField"/> type.
        /// </summary>
        /// <param name="virtualField">The virtual field.</param>
        public void SetVirtualField(VirtualField virtualField)
        {
            if (virtualField != null)
            {
                // XmlWriter.Create with default settings writes without indentation, which is the
                // form the Data remarks require for GetVirtualField.
                StringBuilder stringBuilder = new StringBuilder();
                
                // Disposing the writer flushes it, so the builder holds the complete XML only
                // after the using block ends.
                using (XmlWriter xmlWriter = XmlWriter.Create(stringBuilder))
                    virtualField.Save(xmlWriter);

                this.Data = stringBuilder.ToString();
            }
            else
                this.Data = null;
        }

        /// <summary>
        /// Creates a clone of this virtual field.
        /// </summary>
        /// <returns>The copy of this virtual field.</returns>
        public CardVirtualField Clone()
        {
            // Shallow copy first; the shared user data and parent are then reset, and the display
            // name is copied separately.
            CardVirtualField clone = (CardVirtualField)this.MemberwiseClone();
            clone.UserData = null;
            clone.Parent = null;
            if (this.DisplayName != null)
            {
                clone.DisplayName = this.DisplayName.Clone();
            }
            // Strings are immutable, so sharing the data string between source and clone is enough
            // for an independent copy.
            clone.Data = this.Data;

            return clone;
        }

        internal void LoadSchema(VirtualFieldType virtualFieldDef)
        {
            Id = SchemaHelper.GetGuid(virtualFieldDef.ID);
            Name = virtualFieldDef.Alias;
            DisplayName = SchemaHelper.GetLocalizedString(virtualFieldDef.Name);

            // Data is taken as is, with no check that it parses as a virtual field; a malformed
            // value only fails later in GetVirtualField.
            this.Data = virtualFieldDef.Data;
        }

        internal VirtualFieldType SaveSchema()
        {
            VirtualFieldType virtualFieldDef = new VirtualFieldType();
            virtualFieldDef.ID = SchemaHelper.GetGuid(Id);
            virtualFieldDef.Alias = Name;
            virtualFieldDef.Name = SchemaHelper.GetLocalizedString(DisplayName);

            // Null data leaves the schema element out, so saving and loading again keeps it null.
            if (this.Data != null)
            {
                virtualFieldDef.Data = this.Data;
            }

            return virtualFieldDef;
        }
        /// <summary>
        /// Deep copy of item.
        /// </summary>
        /// <returns>Cloned item.</returns>
        object ICloneable.Clone()
        {
            return this.Clone();
        }
    }
}
