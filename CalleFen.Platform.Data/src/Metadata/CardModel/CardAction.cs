using System;

using CalleFen.Platform.Data.Metadata.ViewModel;
using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Data.Metadata.CardModel
{
	/// <summary>
	/// Represents a not persistent card object action.
	/// </summary>
	public sealed class CardAction : CardNamedObject, ICloneable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CardAction"/> class.
		/// </summary>
		public CardAction()
		{ }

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
        /// Creates a clone of this action.
        /// </summary>
        /// <returns>The copy of this action.</returns>
        public CardAction Clone()
        {
            // MemberwiseClone copies every field shallowly, so any reference field not reset below
            // stays shared with the source.
            CardAction clone = (CardAction)this.MemberwiseClone();
            // The clone must not carry the source's user data or stay attached to its parent; it
            // starts detached until it is added elsewhere.
            clone.UserData = null;
            clone.Parent = null;
            if (this.DisplayName != null)
            {
                // The display name is copied separately so that editing the clone's localized text
                // leaves the source unchanged.
                clone.DisplayName = this.DisplayName.Clone();
            }

            return clone;
        }

		internal void LoadSchema(CardDefinitionAction cardActionDef)
		{
			// The schema type exposes ID and Name only through the ActionType base, hence the
			// casts on both load and save.
			Id = SchemaHelper.GetGuid(((ActionType)cardActionDef).ID);
			Name = cardActionDef.Alias;
			DisplayName = SchemaHelper.GetLocalizedString(((ActionType)cardActionDef).Name);
		}

		/// <summary>
		/// Only the id, alias and display name are written; this mirrors LoadSchema, so any new
		/// property must be added to both.
		/// </summary>
		internal CardDefinitionAction SaveSchema()
		{
			CardDefinitionAction cardActionDef = new CardDefinitionAction();
			((ActionType)cardActionDef).ID = SchemaHelper.GetGuid(Id);
			cardActionDef.Alias = Name;
			((ActionType)cardActionDef).Name = SchemaHelper.GetLocalizedString(DisplayName);

            return cardActionDef; 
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
