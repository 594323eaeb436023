using System;
using System.Xml;
using System.Xml.Serialization;
using CalleFen.Platform.IO;

namespace CalleFen.Platform.Data.Metadata.CardModel
{
    /// <summary>
    /// The card work mode.
    /// </summary>
    public sealed class CardMode : CardNamedObject, ICloneable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CardMode"/> class.
        /// </summary>
        public CardMode()
        { }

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
        public CardMode Clone()
        {
            // DisplayName is cloned so the copy's localized strings can change without touching
            // the original.
            CardMode result = (CardMode)MemberwiseClone();

            result.UserData = null;
            result.Parent = null;
            if (DisplayName != null)
            {
                result.DisplayName = DisplayName.Clone();
            }
            return result;
        }


        internal void LoadSchema(Xml.Schemas.CardDefinitionMode cardModeDef)
        {
            // ID, Alias and Name in the XML map to Id, Name and DisplayName respectively.
            this.Id = SchemaHelper.GetGuid(cardModeDef.ID);
            this.Name = cardModeDef.Alias;
            this.DisplayName = SchemaHelper.GetLocalizedString(cardModeDef.Name);
        }

        internal Xml.Schemas.CardDefinitionMode SaveSchema()
        {
            Xml.Schemas.CardDefinitionMode cardModeDef = new Xml.Schemas.CardDefinitionMode();
            cardModeDef.ID = SchemaHelper.GetGuid(this.Id);
            cardModeDef.Alias = this.Name;
            cardModeDef.Name = SchemaHelper.GetLocalizedString(this.DisplayName);
            return cardModeDef;
        }

        #region ICloneable Members

        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion
    }
}
