/*
 * Converts a nested group of view conditions to and from its XML schema form. LoadSchema rebuilds
 * child groups recursively, then conditions, then the operation. SaveSchema writes them back in
 * the same order. Accept walks conditions, then subgroups, calling Visit on this group after its
 * children. Both collections take this group as the parent of each item added.
 */
using SchemaGroup = CalleFen.Platform.Xml.Schemas.ConditionGroup;
using SchemaCondition = CalleFen.Platform.Xml.Schemas.Condition;

namespace CalleFen.Platform.Data.Metadata.ViewModel
{
    /// <summary>
    /// Represents action object model for condition group.
    /// </summary>
    public sealed class DataConditionGroup : ViewObject
    {
        /// <summary>
        /// Created once in the constructor with this group as parent, so each condition added here
        /// gets this group as its Parent; adding an item that already has a parent throws.
        /// </summary>
        private readonly ViewObjectCollection<DataCondition> conditions;
        private readonly ViewObjectCollection<DataConditionGroup> conditionGroups;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataConditionGroup"/> class.
        /// </summary>
        public DataConditionGroup()
        {
            this.conditions = new ViewObjectCollection<DataCondition>(this);
            this.conditionGroups = new ViewObjectCollection<DataConditionGroup>(this);
        }

        /// <summary>
        /// Gets condition collection.
        /// </summary>
        public ViewObjectCollection<DataCondition> Conditions
        {
            get { return this.conditions; }
        }

        /// <summary>
        /// Gets group collection.
        /// </summary>
        public ViewObjectCollection<DataConditionGroup> ConditionGroups
        {
            get { return this.conditionGroups; }
        }

        /// <summary>
        /// Gets or sets the condition group operation.
        /// </summary>
        public DataConditionGroupOperation Operation { get; set; }

        /// <inheritdoc/>
        public override void Accept(ViewObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            // When PreVisit returns false, the whole subtree is skipped, including Visit for this
            // group.
            if (visitor.PreVisit(this))
            {
                // Children are visited before this group's own Visit, so a visitor sees nested
                // groups in post-order.
                this.conditions.Accept(visitor);
                this.conditionGroups.Accept(visitor);
                visitor.Visit(this);
            }
        }

        /// <summary>
        /// Loads this instance from the schema object.
        /// </summary>
        /// <param name="conditionGroupDef">The destination schema object.</param>
        internal void LoadSchema(SchemaGroup conditionGroupDef)
        {
            // conditionGroups
            if (conditionGroupDef.ConditionGroups != null)
            {
                // Each nested schema group recurses through LoadSchema, so the model keeps the
                // schema's nesting depth; a new group has no parent, so Add accepts it.
                foreach (SchemaGroup schemaGroup in conditionGroupDef.ConditionGroups)
                {
                    DataConditionGroup conditionGroup = new DataConditionGroup();
                    conditionGroup.LoadSchema(schemaGroup);
                    this.conditionGroups.Add(conditionGroup);
                }
            }

            // conditions
            if (conditionGroupDef.Conditions != null)
            {
                foreach (SchemaCondition schemaCondition in conditionGroupDef.Conditions)
                {
                    DataCondition condition = new DataCondition();
                    condition.LoadSchema(schemaCondition);
                    this.conditions.Add(condition);
                }
            }

            // The operation is converted even when both lists are absent, so an empty group still
            // keeps its operation.
            this.Operation = SchemaHelper.ConvertConditionGroupOperation(conditionGroupDef.Operation);
        }

        /// <summary>
        /// Saves current instance to the schema object.
        /// </summary>
        /// <returns>The destination schema object.</returns>
        internal SchemaGroup SaveSchema()
        {
            SchemaGroup schemaGroup = new SchemaGroup();

            // conditionGroups
            if (this.conditionGroups.Count > 0)
            {
                // Arrays are allocated only for non-empty collections, so an empty group saves
                // with null arrays, which LoadSchema's null checks turn back into empty
                // collections.
                schemaGroup.ConditionGroups = new SchemaGroup[this.conditionGroups.Count];
                for (int i = 0; i < this.conditionGroups.Count; i++)
                {
                    schemaGroup.ConditionGroups[i] = this.conditionGroups[i].SaveSchema();
                }
            }

            // conditions
            if (this.conditions.Count > 0)
            {
                schemaGroup.Conditions = new SchemaCondition[this.conditions.Count];
                for (int i = 0; i < this.conditions.Count; i++)
                {
                    schemaGroup.Conditions[i] = this.conditions[i].SaveSchema();
                }
            }

            // Saved after the children, mirroring the order used by LoadSchema.
            schemaGroup.Operation = SchemaHelper.ConvertConditionGroupOperation(this.Operation);

            return schemaGroup;
        }
    }
}
