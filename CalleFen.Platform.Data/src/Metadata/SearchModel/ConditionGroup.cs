/*
 * Models a tree of search conditions, where a group holds conditions and nested groups joined by
 * one And/Or operation. LoadSchema and SaveSchema recurse through nested groups to map the tree to
 * and from ConditionGroupType, and Accept walks it depth first. For example, an Or group with two
 * conditions and one nested group saves as a Condition array of length 2 and a ConditionGroup
 * array of length 1.
 */
using System;
using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Data.Metadata.SearchModel
{
    public sealed class ConditionGroup : SearchObject
    {
        #region fields

        private readonly SearchObjectCollection<Condition> conditions;
        private readonly SearchObjectCollection<ConditionGroup> conditionGroups;

        #endregion

        #region constructors

        public ConditionGroup()
        {
            conditions = new SearchObjectCollection<Condition>(this);
            conditionGroups = new SearchObjectCollection<ConditionGroup>(this);
        }

        #endregion

        #region properties

        public SearchObjectCollection<ConditionGroup> ConditionGroups
        {
            get { return conditionGroups; }
        }

        public SearchObjectCollection<Condition> Conditions
        {
            get { return conditions; }
        }

        public ConditionGroupOperation Operation { get; set; }

        #endregion

        #region SearchObject overrides

        /// <summary>
        /// The walk visits this group's conditions, then each nested group in full, then
        /// Visit(this), so a visitor finishes inner groups before their parent. A false PreVisit
        /// prunes the whole subtree.
        /// </summary>
        public override void Accept(SearchObjectVisitor visitor)
        {
            if (visitor == null)
                throw new ArgumentNullException(nameof(visitor));

            if (visitor.PreVisit(this))
            {
                Conditions.Accept(visitor);
                ConditionGroups.Accept(visitor);
                visitor.Visit(this);
            }
        }

        #endregion

        #region private members

        internal void LoadSchema(ConditionGroupType conditionGroup)
        {
            if (conditionGroup.Condition != null)
            {
                foreach (ConditionType conditionDef in conditionGroup.Condition)
                {
                    var condition = new Condition();
                    condition.LoadSchema(conditionDef);
                    Conditions.Add(condition);
                }
            }

            // Each nested definition gets its own ConditionGroup, whose LoadSchema recurses to any
            // depth the schema holds.
            if (conditionGroup.ConditionGroup != null)
            {
                foreach (ConditionGroupType groupDef in conditionGroup.ConditionGroup)
                {
                    var group = new ConditionGroup();
                    group.LoadSchema(groupDef);
                    ConditionGroups.Add(group);
                }
            }

            // The schema's operation value is converted by SchemaHelper, the same helper
            // SaveSchema uses for the reverse direction.
            Operation = SchemaHelper.ConvertConditionGroupOperation(conditionGroup.Operation);
        }

        internal ConditionGroupType SaveSchema()
        {
            var conditionGroup = new ConditionGroupType();

            // Empty collections leave their arrays null, so nothing is written for them.
            // LoadSchema treats null as empty.
            if (ConditionGroups.Count > 0)
            {
                conditionGroup.ConditionGroup = new ConditionGroupType[ConditionGroups.Count];
                for (int i = 0; i < ConditionGroups.Count; i++)
                {
                    conditionGroup.ConditionGroup[i] = ConditionGroups[i].SaveSchema();
                }
            }

            if (Conditions.Count > 0)
            {
                conditionGroup.Condition = new ConditionType[Conditions.Count];
                for (int i = 0; i < Conditions.Count; i++)
                {
                    conditionGroup.Condition[i] = Conditions[i].SaveSchema();
                }
            }

            conditionGroup.Operation = SchemaHelper.ConvertConditionGroupOperation(Operation);

            return conditionGroup;
        }

        #endregion
    }
}
