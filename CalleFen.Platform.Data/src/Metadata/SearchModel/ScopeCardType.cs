using System;
using System.Linq;
using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Data.Metadata.SearchModel
{
	/// <summary>
	/// Represents a card type for limiting a full-text search query.
	/// </summary>
	public sealed class ScopeCardType : SearchObject
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ScopeCardType"/> class.
		/// </summary>
		public ScopeCardType()
		{}

        /// <summary>
        /// Gets or sets the identifier of a card type from searching area.
        /// </summary>
        public Guid CardTypeId { get; set; }

		/// <summary>
		/// Accepts the specified visitor.
		/// </summary>
		/// <param name="visitor">The visitor to accept.</param>
		/// <exception cref="ArgumentNullException"><c>visitor</c> is a null reference.</exception>
		public override void Accept(SearchObjectVisitor visitor)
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

		internal void LoadSchema(CardTypeType cardType)
		{
			// The card type id is the only state; it is converted between the schema
			// representation and a Guid in both directions.
			CardTypeId = SchemaHelper.GetGuid(cardType.Value);
		}

		internal CardTypeType SaveSchema()
		{
			// Saving writes only the id, so save and load form an exact round trip of CardTypeId.
			CardTypeType cardTypeType = new CardTypeType();
            cardTypeType.Value = SchemaHelper.GetGuid(CardTypeId);

			return cardTypeType;
		}
	}
}
