/*
 * Holds the id of one card in a search scope. LoadSchema and SaveSchema move the value to and from
 * an Xml.Schemas.CardType, with SchemaHelper converting it from and to a Guid.
 */
using System;
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.Data.Metadata.SearchModel
{
    public sealed class ScopeCard : SearchObject
    {
        public ScopeCard()
        {
        }

        #region Properties

        public Guid CardId
        {
            get;
            set;
        }

        #endregion

        public override void Accept(SearchObjectVisitor visitor)
        {
            if (visitor == null)
            {
                throw Error.ArgumentNull("visitor");
            }

            // If PreVisit returns false, Visit is not called.
            if (visitor.PreVisit(this))
            {
                visitor.Visit(this);
            }
        }

        #region Schema loading

        internal void LoadSchema(Xml.Schemas.CardType cardDef)
        {
            this.CardId = SchemaHelper.GetGuid(cardDef.Value);
        }

        internal Xml.Schemas.CardType SaveSchema()
        {
            return new Xml.Schemas.CardType()
            {
                Value = SchemaHelper.GetGuid(CardId)
            };
        }

        #endregion
    }
}
