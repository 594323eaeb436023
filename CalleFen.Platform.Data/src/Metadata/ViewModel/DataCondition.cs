/*
 * Represents a query condition: a list of condition items combined by one operation. LoadSchema
 * and SaveSchema map it to and from Xml.Schemas.Condition. Accept hands the items to the visitor
 * before the condition itself.
 */
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.Data.Metadata.ViewModel
{
    /// <summary>
    /// Query condition.
    /// </summary>
    public sealed class DataCondition : ViewObject
    {
        private readonly ViewObjectCollection<DataConditionItem> conditionItems;

        /// <summary>
        /// Constructor.
        /// </summary>
        public DataCondition()
        {
            conditionItems = new ViewObjectCollection<DataConditionItem>(this);
        }

        /// <summary>
        /// The collection of the query condition items.
        /// </summary>
        public ViewObjectCollection<DataConditionItem> ConditionItems
        {
            get { return conditionItems; }
        }

        /// <summary>
        /// Condition operation.
        /// </summary>
        public DataConditionOperation Operation { get; set; }

        /// <inheritdoc/>
        public override void Accept(ViewObjectVisitor visitor)
        {
            if (visitor == null)
            {
                throw Error.ArgumentNull("visitor");
            }

            // If PreVisit returns false, neither the items nor the condition are visited.
            if (visitor.PreVisit(this))
            {
                conditionItems.Accept(visitor);
                visitor.Visit(this);
            }
        }

        #region Schema loading

        internal void LoadSchema(Xml.Schemas.Condition conditionDef)
        {
            // A null items array leaves the collection as it is. Items are appended in definition
            // order, which SaveSchema keeps.
            if (conditionDef.ConditionItems != null)
            {
                foreach (var itemInfo in conditionDef.ConditionItems)
                {
                    var item = new DataConditionItem();
                    item.LoadSchema(itemInfo);
                    conditionItems.Add(item);
                }
            }

            // Operation is always converted, even when there are no items.
            Operation = SchemaHelper.ConvertConditionOperation(conditionDef.Operation);
        }

        internal Xml.Schemas.Condition SaveSchema()
        {
            Xml.Schemas.Condition conditionDef = new Xml.Schemas.Condition();

            // An empty collection writes no array, which LoadSchema reads back as no items.
            if (conditionItems.Count > 0)
            {
                conditionDef.ConditionItems = new Xml.Schemas.ConditionConditionItem[conditionItems.Count];
                for (int i = 0; i < conditionItems.Count; i++)
                {
                    conditionDef.ConditionItems[i] = conditionItems[i].SaveSchema();
                }
            }

            conditionDef.Operation = SchemaHelper.ConvertConditionOperation(Operation);

            return conditionDef;
        }

        #endregion
    }
}
