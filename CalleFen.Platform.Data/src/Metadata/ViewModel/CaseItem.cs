using System;
using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Data.Metadata.ViewModel
{
	/// <summary>
	/// Represents a case item object of the data provider model.
	/// </summary>
    public sealed class CaseItem : ViewObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CaseItem"/> class.
        /// </summary>
        public CaseItem()
        {
        }
        
        ///<summary>
        /// Gets or sets the data item of the case.
        ///</summary>
        public DataItem DataItem { get; set; }

        ///<summary>
        /// Gets or sets the condition group of the case.
        ///</summary>
        public DataConditionGroup ConditionGroup { get; set; }

        ///<summary>
        /// Gets or sets the value to check.
        ///</summary>
        public string CheckValue { get; set; }

         ///<summary>
        /// Gets or sets a value indicating whether the case is the else branch.
        ///</summary>
        public bool Else { get; set; }

        
        /// <summary>
        /// Gets or sets the execution order of the case list.
        /// </summary>
        public int Order { get; set; }
        
        /// <summary>
        /// Accepts the specified visitor.
        /// </summary>
        /// <param name="visitor">The visitor to accept.</param>
        /// <exception cref="ArgumentNullException"><c>visitor</c> is a null reference.</exception>
        public override void Accept(ViewObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            if (visitor.PreVisit(this))
            {
                // Both children are optional, and each present one is visited before the case
                // itself.
                if (this.DataItem != null)
                {
                    this.DataItem.Accept(visitor);
                }
                if (this.ConditionGroup != null)
                {
                    this.ConditionGroup.Accept(visitor);
                }

                visitor.Visit(this);
            }
        }

        internal void LoadSchema(Xml.Schemas.CaseItem caseItemDef)
		{
			CheckValue = caseItemDef.CheckValue;

            if (caseItemDef.ConditionGroup != null)
            {
                // On load, the condition group and data item are replaced only when the schema has
                // them; otherwise any existing values are kept.
                ConditionGroup = new DataConditionGroup();
                ConditionGroup.LoadSchema(caseItemDef.ConditionGroup);
            }

            if (caseItemDef.DataItem != null)
            {
                DataItem = new DataItem();
                DataItem.LoadSchema(caseItemDef.DataItem);
            }

            // Else and Order stay at their current values unless the schema marks them as
            // specified.
            if (caseItemDef.ElseSpecified)
                Else = caseItemDef.Else;

            if (caseItemDef.OrderSpecified)
                Order = caseItemDef.Order;
		}

		internal Xml.Schemas.CaseItem SaveSchema()
		{
			Xml.Schemas.CaseItem caseItemDef = new Xml.Schemas.CaseItem();

			caseItemDef.CheckValue = CheckValue;

            // условие не обязательно
            if (this.ConditionGroup != null)
                caseItemDef.ConditionGroup = this.ConditionGroup.SaveSchema();

            if (this.DataItem != null)
                caseItemDef.DataItem = this.DataItem.SaveSchema();

            // Else is written as specified only when it is true, so a false value is omitted from
            // the XML.
            caseItemDef.Else = caseItemDef.ElseSpecified = Else;

            // An order of zero is left unspecified, and loading it back gives the default of zero,
            // so the round trip keeps the value.
            if (Order != 0)
                caseItemDef.OrderSpecified = true;

            // Order is always assigned, but the serializer emits it only when OrderSpecified is
            // set.
            caseItemDef.Order = Order;

            return caseItemDef;
		}
    }
}
