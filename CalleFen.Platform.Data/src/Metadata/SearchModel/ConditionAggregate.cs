/*
 * Models an aggregate over search conditions: a function name, a distinct flag and an optional
 * condition group, converted to and from the AggregateType schema type.
 */
using System;
using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Data.Metadata.SearchModel
{
    public sealed class ConditionAggregate : SearchObject
    {
        #region constructors

        public ConditionAggregate()
        {
        }

        #endregion

        #region properties

        public ConditionGroup ConditionGroup { get; set; }

        public string Function { get; set; }

        public bool Distinct { get; set; }

        #endregion

        #region SearchObject overrides

        public override void Accept(SearchObjectVisitor visitor)
        {
            if (visitor == null)
                throw new ArgumentNullException(nameof(visitor));

            if (visitor.PreVisit(this))
            {
                visitor.Visit(this);
            }
        }

        #endregion

        #region private members

        internal void LoadSchema(AggregateType aggregate)
        {
            Function = aggregate.Function;

            // Distinct changes only when the schema marks it as given. Otherwise the current value
            // stays, which is false on a new object.
            if (aggregate.DistinctSpecified)
                Distinct = aggregate.Distinct;

            if (aggregate.ConditionGroup != null)
            {
                ConditionGroup = new ConditionGroup();
                ConditionGroup.LoadSchema(aggregate.ConditionGroup);
            }
        }

        internal AggregateType SaveSchema()
        {
            var aggregate = new AggregateType();

            aggregate.Function = Function;
            // DistinctSpecified takes the value of Distinct, so true is written and false is left
            // out. LoadSchema reads an omitted flag back as false on a new object.
            aggregate.DistinctSpecified = aggregate.Distinct = Distinct;

            if (ConditionGroup != null)
                aggregate.ConditionGroup = ConditionGroup.SaveSchema();

            return aggregate;
        }

        #endregion
    }
}
